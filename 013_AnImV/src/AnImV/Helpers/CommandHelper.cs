/*
 * The licence check behind every ribbon command: asks the server which plugins the signed-in user
 * is granted, and answers whether the given plugin (by id or by name) is among them. Not signed in,
 * not granted and a failed request all refuse.
 */
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.DependencyInjection;
using Dorlatra.CyteLor.API;
using Dorlatra.CyteLor.Common;
using Dorlatra.CyteLor.Vo.Plugins;
using IxtaVan.Storage;
using IxtaVan.Storage.Models;

namespace AnImV.Helpers
{
    internal static class CommandHelper
    {
        internal static async Task<AuthorizeEnum> IsEnable(string plugin)
        {
            string token = Ioc.Default.GetService<IStorageService>().Get<UserInfo>().Token;
            if (string.IsNullOrWhiteSpace(token))
                return AuthorizeEnum.NoAuthorized;

            // The ribbon waits for this answer on PowerPoint's thread, so the request runs on the
            // thread pool and doesn't need that thread to finish.
            var response = await Task.Run(() => API.GetUserAvailablePlugins(new GetUserAvailablePluginsRequestVo(token))).ConfigureAwait(false);
            if (!response.Success)
                return response.Code == ResultCode.NO_PERMISSION ? AuthorizeEnum.NoOwnned : AuthorizeEnum.Error;

            return response.Data != null && response.Data.Any(p => p.PluginId.ToString() == plugin || p.PluginName == plugin)
                ? AuthorizeEnum.Authorized
                : AuthorizeEnum.NoOwnned;
        }
    }
}
