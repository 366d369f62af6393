/*
 * AddBearer returns the token unchanged, with no prefix added.
 */
namespace Dorlatra.CyteLor.Helpers
{
    public static class TokenHelper
    {
        public static string AddBearer(string token) => token;
    }
}
