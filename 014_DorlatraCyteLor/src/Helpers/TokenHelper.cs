namespace Dorlatra.CyteLor.Helpers
{
    public static class TokenHelper
    {
        /// <summary>
        /// For Request Header
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        public static string AddBearer(string token)
        {
            return token;
        }
    }
}
