/*
 * Reports whether the stored user is a current member, asking the backend once per token and
 * caching the answer in a static dictionary for the life of the process. A blank token means not a
 * member. A failed request caches false, and a cached true stays even after the expiry date
 * passes.
 */
using IxtaVan.Storage.Models;
using ServiceLocation;
using Dorlatra.CyteLor.API;
using Dorlatra.CyteLor.Vo.VIP;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace IxtaVan.AccountCenter.Helpers
{
    public static class UserHelper
    {
        private static Dictionary<string, bool> s_memberRecord = new Dictionary<string, bool>();

        public static async Task<bool> IsMember()
        {
            var storageService = ServiceLocator.GetStorageService();

            var userInfo = storageService.Get<UserInfo>();
            string token = userInfo.Token;
            if (string.IsNullOrWhiteSpace(token))
            {
                return false;
            }

            bool isMember;
            // Only a token missing from the dictionary causes a backend call; any later call with
            // the same token returns the stored answer.
            if (!s_memberRecord.TryGetValue(token, out isMember))
            {
                isMember = await GetIsMember(token);
                s_memberRecord[token] = isMember;
            }
            return isMember;
        }

        static async Task<bool> GetIsMember(string token)
        {
            var response = await API.GetMemberInfo(new GetMemberInfoRequestVo(token));
            if (response.Success)
            {
                // Membership holds while the local current time is at or before ExpiredDate.
                return DateTime.Now <= response.ExpiredDate;
            }
            else
            {
                return false;
            }
        }
    }
}
