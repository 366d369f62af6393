using System.Threading.Tasks;
using AnImV.Helpers;
using IxtaVan.Storage;
using IxtaVan.Storage.Models;
using IxtaVan.Tests.Pay;
using Xunit;

namespace IxtaVan.Tests.AnImV
{
    // The add-in's licence check (CommandHelper.IsEnable, asked by the ribbon's OnAction before any
    // command runs) against the API stand-in, which grants no plugin.
    [Collection("Ioc.Default")]
    public class LicenceTests
    {
        [Fact]
        public async Task LicenceCheckRefusesSignedOutAndSignedInUsers()
        {
            var storage = new MemoryStorage();
            TestServices.Set<IStorageService>(storage);

            storage.Upsert(new UserInfo());
            Assert.Equal(AuthorizeEnum.NoAuthorized, await CommandHelper.IsEnable("101"));

            storage.Upsert(new UserInfo { Token = (await StandInHost.SignedInUser()).token });
            Assert.Equal(AuthorizeEnum.NoOwnned, await CommandHelper.IsEnable("101"));
        }
    }
}
