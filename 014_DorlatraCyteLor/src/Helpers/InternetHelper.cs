/*
 * Declares an empty helper class with no members.
 */
namespace Dorlatra.CyteLor.Helpers
{
    public class InternetHelper
    {
    }
}
