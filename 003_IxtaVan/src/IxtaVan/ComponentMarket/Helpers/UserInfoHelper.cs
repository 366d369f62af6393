/*
 * Reads the signed-in user's token from the storage service on each call, with no caching, for
 * request objects such as the component list query.
 */
using ServiceLocator;

namespace IxtaVan.ComponentMarket.Helpers
{
    public class UserInfoHelper
    {
        public static string GetToken()
        {
            var token = IocHelper.GetStorageService().Get<Storage.Models.UserInfo>().Token;
            return token;
        }
    }
}
