/*
 * Declares a static UserService class that has no members.
 */
namespace IxtaVan.Desktop.Services
{
    public static class UserService
    {
    }
}
