/*
 * Holds role name constants; Normal is the lowercase string normal.
 */
namespace Dorlatra.CyteLor.Enums
{
    public static class UserRoles
    {
        public const string Normal = "normal";
    }
}
