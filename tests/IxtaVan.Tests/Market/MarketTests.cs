/*
 * Runs the component market view models against a local API host with a signed-in user. SignedIn
 * places four things in the shared service container: a fresh memory storage holding the user's
 * token, a recording event bus, the environment service and a notice collector. Because the
 * container is shared, the tests sit in the Ioc.Default collection and run one at a time. Most
 * market work runs in the background, so tests poll with Until and check results through bus
 * events, notices, installed files and compconfig.xml.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ComponentEnvironment;
using Dorlatra.CyteLor.API;
using Dorlatra.CyteLor.Dto.Plugins;
using Dorlatra.CyteLor.Vo.Plugins;
using IxtaVan.ComponentMarket.Events;
using IxtaVan.ComponentMarket.ViewModels;
using IxtaVan.Core.Services;
using IxtaVan.InstallCore.Shared;
using IxtaVan.MEFComponent;
using IxtaVan.SharedEventBus;
using IxtaVan.Storage;
using IxtaVan.Storage.Models;
using IxtaVan.Tests.Pay;
using Xunit;

namespace IxtaVan.Tests.Market
{
    // The component market's jobs against the API stand-in, with GarroRio's environment service:
    // browse and search the gallery, get a component (acquire, download, install, enable), switch it
    // on and off from My Components, the core-version check, and the failures that install nothing.
    [Collection("Ioc.Default")]
    public class MarketTests
    {
        // The run's own %AppData% (TestAppData): comps/ and compconfig.xml live there.
        static readonly string AppData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
        static string ConfigPath => Path.Combine(AppData, "DORLATRA", "compconfig.xml");

        /// <summary>
        /// Polls up to 100 times, 50 ms apart (about five seconds), then asserts, so a timeout
        /// fails on the final state instead of hanging.
        /// </summary>
        static async Task Until(Func<bool> done)
        {
            for (var i = 0; i < 100 && !done(); i++)
            {
                await Task.Delay(50);
            }
            Assert.True(done());
        }

        static async Task<(RecordingBus bus, Notices notices)> SignedIn()
        {
            // Only the token of the signed-in user is kept; everything else is fresh for each
            // test.
            var (_, token) = await StandInHost.SignedInUser();
            var storage = new MemoryStorage();
            storage.Upsert(new UserInfo { Token = token });
            var bus = new RecordingBus();
            var notices = new Notices();
            TestServices.Set<IStorageService>(storage);
            TestServices.Set<IEventBus>(bus);
            TestServices.Set<IComponentEnvService>(new ComponentEnvService());
            TestServices.Set<INoticeService>(notices);
            return (bus, notices);
        }

        /// <summary>
        /// Fetches a component's info from the API by id, for building view models.
        /// </summary>
        static async Task<ComponentInfo> Info(int id) => (await API.GetPluginById(new GetPluginByIdRequestVo(id))).Info;

        /// <summary>
        /// The content of every market event published on the bus, in order.
        /// </summary>
        static string[] MarketNotices(RecordingBus bus) => bus.Of<ComponentMarketEventArgs>().Select(a => a.Content).ToArray();

        /// <summary>
        /// The saved entry for an id in compconfig.xml, or null when the file or the entry is
        /// missing; SingleOrDefault throws if the id appears twice.
        /// </summary>
        static LocalComponentInfo Saved(int id) =>
            File.Exists(ConfigPath) ? LocalComponentInfoList.Load(ConfigPath).Items.SingleOrDefault(i => i.Id == id) : null;

        [Fact]
        public async Task GalleryBrowsesByGroupAndSearches()
        {
            var (bus, _) = await SignedIn();
            var gallery = new ComponentGalleryViewModel();
            // The gallery loads by itself after construction, so the test waits for a selected
            // group and a result with items.
            await Until(() => gallery.SelectedGroupType != null && gallery.CurrentSearchResult?.Total > 0);
            var all = gallery.CurrentSearchResult;
            // Items arrive after the total is known, so the test waits until all of them are
            // loaded.
            await Until(() => all.ComponentsInGallery.Count == all.Total);
            Assert.Equal("全部", gallery.SelectedGroupType.Name);
            Assert.Contains(gallery.GroupTypes, g => g.Id == 3 && g.Name == "图形");
            // PRESET_FUNCTION plugins are kept out of the gallery.
            Assert.DoesNotContain(all.ComponentsInGallery, c => c.PluginType == "PRESET_FUNCTION");
            Assert.False(all.HasMoreComponentsInGallery);
            // Every item is announced to My Components, which marks the owned ones.
            Assert.Equal(all.Total, bus.Of<ComponentViewModelEditedEventArgs>().Count(e => e.Type == ComponentViewModelEditedEventArgs.ArgsType.AddNewComponent));

            gallery.SelectedGroupType = gallery.GroupTypes.Single(g => g.Id == 3);
            // Changing the group starts a new search, which replaces the result object.
            await Until(() => gallery.CurrentSearchResult != all && gallery.CurrentSearchResult.Total >= 0);
            Assert.Equal("3", gallery.CurrentSearchResult.GroupType);
            await Until(() => gallery.CurrentSearchResult.ComponentsInGallery.Count == gallery.CurrentSearchResult.Total);
            var ids = gallery.CurrentSearchResult.ComponentsInGallery.Select(c => c.Id).ToArray();
            Assert.Contains(103, ids);
            Assert.Contains(104, ids);
            Assert.DoesNotContain(101, ids); // group 2

            gallery.SelectedGroupType = gallery.GroupTypes[0];
            Assert.Same(all, gallery.CurrentSearchResult); // a search already made is taken from the cache
            // The keyword 拆分 matches only component 101, named 文字拆分.
            gallery.SearchKeyword = "拆分";
            gallery.Search();
            await Until(() => gallery.CurrentSearchResult.ComponentsInGallery.Count == 1);
            Assert.Equal(101, gallery.CurrentSearchResult.ComponentsInGallery.Single().Id);
        }

        [Fact]
        public async Task GettingAComponentInstallsEnablesAndRecordsIt()
        {
            var (bus, _) = await SignedIn();
            // Removes any copy left by an earlier test so the install is seen from scratch.
            CompHelper.UninstallKey("101");
            var vm = new ComponentViewModel(await Info(101));
            Assert.True(vm.IsSupportCurrentVersion);

            // PayCommand runs in the background; the 已设置为可用 notice is waited for before anything
            // is checked.
            vm.PayCommand.Execute(null);
            await Until(() => MarketNotices(bus).Contains("已设置为可用"));

            Assert.True(vm.IsOwned && vm.IsLocalEnable);
            Assert.True(File.Exists(Path.Combine(CompHelper.GetLocalInstallCompDir("101"), "readme.txt")));
            Assert.True(Saved(101).IsEnable);
            Assert.Equal("文字拆分", Saved(101).Name);
            // My Components learns of the purchase through a Payed event that carries this view
            // model.
            Assert.Contains(bus.Of<ComponentViewModelEditedEventArgs>(), e => e.Type == ComponentViewModelEditedEventArgs.ArgsType.Payed && e.PayedComponent == vm);
            // The server also lists 101 among the user's plugins afterwards.
            var owned = await API.GetUserPlugins(new GetUserPluginsRequestVo(UserToken()));
            Assert.Contains(owned.Rows, r => r.PluginId == 101);
            await Until(() => MarketNotices(bus).Contains("组件 文字拆分 获取成功"));
        }

        /// <summary>
        /// Reads the token that SignedIn stored in the shared container.
        /// </summary>
        static string UserToken() => CommunityToolkit.Mvvm.DependencyInjection.Ioc.Default.GetService<IStorageService>().Get<UserInfo>().Token;

        [Fact]
        public async Task MyComponentsSwitchesAComponentOffAndOn()
        {
            await SignedIn();
            CompHelper.UninstallKey("101");
            // Owned but not on this computer (e.g. after a reinstall): switching it on downloads it.
            var vm = new LocalComponentViewModel(await Info(101));
            Assert.False(vm.IsLocalEnable);
            // Switching on waits here because the package has to be fetched and installed first.
            vm.SwitchEnableCommand.Execute(null);
            await Until(() => vm.IsLocalEnable);
            Assert.True(CompHelper.HasInstalled("101"));

            // Switching off takes effect at once: the disable mark is set, the saved entry is off
            // and the exported info agrees.
            vm.SwitchEnableCommand.Execute(null);
            Assert.False(vm.IsLocalEnable);
            Assert.True(CompHelper.GetDisable("101"));
            Assert.False(Saved(101).IsEnable);
            Assert.False(vm.ExportLocalComponentInfo().IsEnable);

            // SetEnableCommand turns it back on at once; the install folder survived the
            // switch-off.
            vm.SetEnableCommand.Execute(null);
            Assert.True(vm.IsLocalEnable);
            Assert.True(Saved(101).IsEnable);
            Assert.True(Directory.Exists(CompHelper.GetLocalInstallCompDir("101")));
        }

        [Fact]
        public async Task OnlyAListedCoreVersionIsSupported()
        {
            await SignedIn();
            var env = new ComponentEnvService();
            // Support needs an exact listed string: a lowercase v or a missing build suffix is
            // rejected.
            Assert.True(env.CheckSupportVersion("V0.6.0.24060601"));
            Assert.True(env.CheckSupportVersion("V0.5.1.24032804"));
            Assert.False(env.CheckSupportVersion("v0.6.0.24060601"));
            Assert.False(env.CheckSupportVersion("V0.6.0"));

            var info = await Info(105);
            var vm = new ComponentViewModel(info);
            // Component 105 does not support this core, and the message names both its latest
            // plugin version and the current core version.
            Assert.False(vm.IsSupportCurrentVersion);
            Assert.Contains(info.LastPluginVersion, vm.UnsupportInformation);
            Assert.Contains("V0.6.0.24060601", vm.UnsupportInformation);
        }

        [Fact]
        public async Task FailedAcquireOrDownloadInstallsNothing()
        {
            var (bus, notices) = await SignedIn();
            // A snapshot of the config, to show afterwards that neither failure rewrote it.
            var before = File.Exists(ConfigPath) ? File.ReadAllText(ConfigPath) : null;

            // The server refuses a component the user can't pay for.
            var paid = new ComponentViewModel(await Info(102));
            paid.PayCommand.Execute(null);
            await Until(() => bus.Of<ComponentMarketEventArgs>().Any(a => a.Title == "获得组件失败"));
            Assert.False(paid.IsOwned);

            // Acquired, but its package can't be downloaded.
            var broken = new ComponentViewModel(await Info(106));
            broken.PayCommand.Execute(null);
            await Until(() => notices.Sent.Contains("该组件信息获得成功但未激活。"));
            Assert.False(broken.IsLocalEnable);
            Assert.False(CompHelper.HasInstalled("106"));
            Assert.False(CompHelper.HasCache("106"));
            Assert.Equal(before, File.Exists(ConfigPath) ? File.ReadAllText(ConfigPath) : null);
            Assert.False(CompHelper.HasInstalled("102"));
        }

        /// <summary>
        /// Records the content of every notice whatever its level, in a thread-safe queue, since
        /// the test reads it while market work runs in the background.
        /// </summary>
        sealed class Notices : INoticeService
        {
            public readonly System.Collections.Concurrent.ConcurrentQueue<string> Sent = new System.Collections.Concurrent.ConcurrentQueue<string>();
            public void SendError(string title, string content) => Sent.Enqueue(content);
            public void SendInfo(string title, string content) => Sent.Enqueue(content);
            public void SendNotice(string title, string content) => Sent.Enqueue(content);
            public void SendWarn(string title, string content) => Sent.Enqueue(content);
        }
    }
}
