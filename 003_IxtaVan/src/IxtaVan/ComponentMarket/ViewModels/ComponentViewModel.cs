/*
 * Models one marketplace component card: the ComponentInfo constructor fills its bindable fields,
 * checks the runtime version against the host, picks a card tag and price, and wires the commands.
 * Pay asks the server to grant the component using the stored user token, then calls SetEnable.
 * SetEnableCore enables an installed copy, installs from the local cache, or downloads and
 * installs. It then reads the disable flag back into IsLocalEnable and marks IsOwned. Redownload
 * calls UninstallKey before the same routine, and ToDetail and Back raise navigation events on a
 * shared channel name.
 */
using IxtaVan.ComponentMarket.Controls;
using IxtaVan.ComponentMarket.Events;
using IxtaVan.Core;
using IxtaVan.Core.Services;
using IxtaVan.Core.Utils;
using IxtaVan.MEFComponent;
using IxtaVan.SharedEventBus;
using IxtaVan.Storage.Models;
using IxtaVan.Theme.Controls;
using IxtaVan.Theme.Helper;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Dorlatra.CyteLor.API;
using Dorlatra.CyteLor.Dto.Plugins;
using Dorlatra.CyteLor.Dto;
using Dorlatra.CyteLor.Helpers;
using Dorlatra.CyteLor.Vo.Plugins;
using Dorlatra.CyteLor.Vo;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Media;
using System.Diagnostics;

namespace IxtaVan.ComponentMarket.ViewModels
{
    public class ComponentViewModel : ObservableObject
    {
        private string name;
        private string intro;
        private string description;
        private Uri icon;
        private double starsCoin;
        private double starsStone;
        private string pluginType;
        private string uri;
        private Uri videoUrl;
        private Uri coverImageUrl;
        private Uri coverImgLink;
        private string version;
        private string runtimeVersion;
        private bool isSupportCurrentVersion;
        private string unsupportInformation;
        private ImageBrush imageBrush;
        private CardTagEnum cardTagEnum;
        private double price;
        private bool isLocalEnable;
        private bool isOwned;

        public int Id { get; set; }
        public string Name { get => name; set => SetProperty(ref name, value); }

        public string Intro { get => intro; set => SetProperty(ref intro, value); }

        public string Description { get => description; set => SetProperty(ref description, value); }

        /// <summary>
        /// The setter goes through IconHandle, which writes the field directly, so unlike the other
        /// properties no change notification is raised when Icon is assigned.
        /// </summary>
        public Uri Icon { get => icon; set => IconHandle(value); }
        public double StarsCoin { get => starsCoin; set => SetProperty(ref starsCoin, value); }

        public double StarsStone { get => starsStone; set => SetProperty(ref starsStone, value); }

        public string PluginType { get => pluginType; set => SetProperty(ref pluginType, value); }

        public string Uri { get => uri; set => SetProperty(ref uri, value); }

        public Uri VideoUrl { get => videoUrl; set => SetProperty(ref videoUrl, value); }

        public Uri CoverImageUrl { get => coverImageUrl; set => SetProperty(ref coverImageUrl, value); }
        public Uri CoverImageLink { get => coverImgLink; set => SetProperty(ref coverImgLink, value); }

        public string Version { get => version; set => SetProperty(ref version, value); }

        public string RuntimeVersion { get => runtimeVersion; set => SetProperty(ref runtimeVersion, value); }

        public bool IsSupportCurrentVersion { get => isSupportCurrentVersion; set => SetProperty(ref isSupportCurrentVersion, value); }

        public string UnsupportInformation { get => unsupportInformation; set => SetProperty(ref unsupportInformation, value); }

        public ImageBrush ImageBrush { get => imageBrush; protected set => SetProperty(ref imageBrush, value); }

        public CardTagEnum CardTagEnum { get => cardTagEnum; set => SetProperty(ref cardTagEnum, value); }

        public double Price { get => price; set => SetProperty(ref price, value); }


        public bool IsLocalEnable { get => isLocalEnable; set => SetProperty(ref isLocalEnable, value); }

        public bool IsOwned { get => isOwned; set => SetProperty(ref isOwned, value); }

        public ICommand GetCommand { get; private set; }

        public ICommand BackCommand { get; private set; }

        public ICommand PayCommand { get; private set; }

        public ICommand RedownloadCommand { get; private set; }

        /// <summary>
        /// 跳转到视频教程链接
        /// </summary>
        public ICommand GotoLinkCommand { get; private set; }


        public ComponentViewModel() : this("空", null)
        {
        }

        /// <summary>
        /// Sets only name, uri, a fixed description and four commands, with no version check.
        /// IsSupportCurrentVersion keeps its default false, so Pay on such an instance stops at the
        /// unsupported-version notice.
        /// </summary>
        public ComponentViewModel(string name, string uri)
        {
            Name = name;
            Uri = uri;
            Description = "daidaidaidaidaisuki";
            GetCommand = new RelayCommand(ToDetail);
            BackCommand = new RelayCommand(Back);
            PayCommand = new RelayCommand(Pay);
            RedownloadCommand = new RelayCommand(Redownload);
        }


        /// <summary>
        /// UriHelper.GetUri turns the server strings into Uri values. Its result is checked for
        /// null in DownloadAndInstallThenSetEnabled, so any of these Uri properties may end up
        /// null.
        /// </summary>
        public ComponentViewModel(ComponentInfo info)
        {
            Id = info.PluginId;
            Name = info.PluginName;
            Intro = info.Intro;
            Description = info.Description;
            Icon = UriHelper.GetUri(info.Icon);
            StarsCoin = info.StarsCoin;
            StarsStone = info.StarsStone;
            PluginType = info.PluginType;
            Uri = info.Url;
            Version = info.Version;
            RuntimeVersion = info.LastPluginVersion;
            VideoUrl = UriHelper.GetUri(info.ShowVideo);
            CoverImageUrl = UriHelper.GetUri(info.CoverImgUrl);
            CoverImageLink = UriHelper.GetUri(info.CoverImgLink);

            IComponentEnvService componentEnvService = ServiceLocator.IocHelper.GetComponentEnvService();
            // The warning text is only built when the check fails, so UnsupportInformation stays
            // null for compatible components; Pay shows it when blocking a purchase.
            IsSupportCurrentVersion = componentEnvService.CheckSupportVersion(RuntimeVersion);
            if (!IsSupportCurrentVersion)
            {
                UnsupportInformation = $"组件运行时最低 {RuntimeVersion}，不兼容插件版本 {componentEnvService.GetCurrentHostPublishVersion()}，插件无法解析";
            }
            // Price is only assigned for the two paid tags; Pro and Free leave it at 0. For
            // example, StarsCoin 0 and StarsStone 5 give OnlyPoint, so Price is 5.
            CardTagEnum = CheckCardTagEnum(info);
            // 价格
            switch (CardTagEnum)
            {
                case CardTagEnum.OnlyPoint: Price = StarsStone; break;
                case CardTagEnum.OnlyCoin: Price = StarsCoin;break;
            }
            

            GetCommand = new RelayCommand(ToDetail);
            BackCommand = new RelayCommand(Back);
            PayCommand = new RelayCommand(Pay);
            RedownloadCommand = new RelayCommand(Redownload);

            GotoLinkCommand = new RelayCommand(GotoLink);
        }

        /// <summary>
        /// 点击跳转到超链接
        /// </summary>
        private void GotoLink()
        {
            // Shell execute hands the link text to whatever the system has registered for it.
            // OriginalString passes the text as it was given rather than a normalized form.
            if (CoverImageLink != null)
            {
                Process.Start(new ProcessStartInfo(CoverImageLink.OriginalString) { UseShellExecute = true });
            }
            else
            {
                NoticeHelper.Show("教程制作中……", $"{Name}组件暂时还没有视频教程。");
            }
        }

        /// <summary>
        /// 判断有资源情况
        /// </summary>
        private CardTagEnum CheckCardTagEnum(ComponentInfo c)
        {
            // 专业版
            if (c.PluginType == "PRO_FUNCTION")
            {
                 // This check runs first, so a PRO_FUNCTION component is tagged Pro whatever its
                 // prices are.
                 return CardTagEnum.Pro; 
            }
            // 免费
            if(c.StarsCoin==0 && c.StarsStone == 0)
            {
                return CardTagEnum.Free;
            }
            // 星云币
            if (c.StarsCoin != 0)
            {
                // Coin is tested before stone, so a component priced in both gets OnlyCoin. For
                // example, coin 10 and stone 3 give OnlyCoin, and the constructor sets Price to
                // 10.
                return CardTagEnum.OnlyCoin;
            }
            // 星尘
            if (c.StarsStone != 0)
            {
                return CardTagEnum.OnlyPoint;
            }
            return CardTagEnum.OnlyCoin;
        }

        /// <summary>
        /// Stores the value without SetProperty, so bound views are not told about the change.
        /// </summary>
        private void IconHandle(Uri c)
        {
            icon = c;
        }


        /// <summary>
        /// 下载组件
        /// </summary>
        private async Task DownloadAndInstallThenSetEnabled(string id)
        {
            // Asks the server for the current package URL by id. On failure it only logs, leaving
            // nothing installed; SetEnableCore then decides the outcome from the disable flag it
            // reads afterwards.
            GetPluginByIdResponseDto response = await Dorlatra.CyteLor.API.API.GetPluginById(new GetPluginByIdRequestVo(id));
            if (!response.Success)
            {
                Logger.Error($"LocalComponentViewModel.DownloadAndInstallThenSetEnabled: API.GetPluginById {response}");
                return;
            }
            Uri uri = UriHelper.GetUri(response.Info.Url);
            if (uri == null)
            {
                Logger.Error("LocalComponentViewModel.DownloadAndInstallThenSetEnabled: url 为空");
                // Records that this id has no download address.
                CompHelper.SetHasDownloadUri(id, false);
                return;
            }
            // The install folder must exist before DownloadAsync writes the package file into it.
            FileSystemHelper.CreateFolder(CompHelper.GetLocalInstallCompDir(id));
            string file = CompHelper.GetLocalInstallCompName(id);
            try
            {
                await FileDownloadHelper.DownloadAsync(uri, file);
            }
            catch (Exception e)
            {
                // A failed download leaves the component uninstalled, and no broken package behind
                // to be installed from the cache later; SetEnableCore then reports it.
                Logger.Error($"LocalComponentViewModel.DownloadAndInstallThenSetEnabled: 下载失败 {e.Message}");
                System.IO.File.Delete(file);
                return;
            }
            await Task.Delay(200);// 为了 UI 效果，故意等待
            // Installs from the downloaded file under this card's name and description, then
            // records that the id has a download address.
            CompHelper.Install(file, id, Name, Description);
            CompHelper.SetHasDownloadUri(id, true);
        }


        private async void Pay()
        {
            // Incompatible components never reach the server call.
            if (!IsSupportCurrentVersion)
            {
                NoticeHelper.ShowOk("版本不支持", UnsupportInformation);
                return;
            }
            // The token comes from the UserInfo kept in the storage service and identifies the
            // buyer in GetComponents.
            string token = ServiceLocator.IocHelper.GetStorageService().Get<UserInfo>().Token;
            GetComponentsResponseDto response = await Dorlatra.CyteLor.API.API.GetComponents(new GetComponentsRequestVo(token, Id));
            if (!response.Success)
            {
                Logger.Error("ComponnetViewModel.Pay: " + response.Message);
                ComponentMarketEventArgs.SendNotice("获得组件失败", response.Message);
                return;
            }

            // SetEnable is not awaited, so the edited event and the success notice below are sent
            // while enabling or downloading may still be in progress.
            SetEnable();
            // Other view models listening on this channel receive this instance marked as paid.
            ServiceLocator.IocHelper.GetEventBus().Send(ComponentViewModelEditedEventArgs.CreatePayed(this), "ComponentViewModelEditedEventArgs");

            ComponentMarketEventArgs.SendNotice("消息", $"组件 {Name} 获取成功");

        }

        private async void Redownload()
        {
            // IsOwned is set by SetEnableCore, so only cards that have already gone through
            // enabling can be fetched again.
            if (!IsOwned)
            {
                ComponentMarketEventArgs.SendNotice("组件重新获取失败", "未拥有该组件");
                return;
            }
            int id = Id;
            // Removes the local install key first, so SetEnableCore does not simply re-enable the
            // existing install.
            CompHelper.UninstallKey(id.ToString());
            // SetEnableCore returns false whenever the component reads back as disabled, including
            // after a failed download.
            if (!await SetEnableCore())
            {
                ComponentMarketEventArgs.SendNotice("组件重新获取失败", $"组件 {Name} 未能设置为可用");
                return;
            }
            ServiceLocator.IocHelper.GetEventBus().Send(ComponentViewModelEditedEventArgs.CreatePayed(this), "ComponentViewModelEditedEventArgs");
            NoticeHelper.ShowOk("消息", $"组件 {Name} 获取成功");
        }

        private void ToDetail()
        {
            ComponentMarketEventArgs args = new ComponentMarketEventArgs();
            // The detail view receives this same instance, so state changed there, such as
            // IsOwned, also shows on the card.
            args.ExtraData = this;
            args.Type = ComponentMarketEventArgs.ArgType.NavigateTo;
            args.Uri = "pack://application:,,,/IxtaVan.ComponentMarket;component/Views/ComponentDetailView.xaml";
            args.Raise("MarketViewdgxfhtzxrxfgcbnvhfd");
        }

        private void Back()
        {
            ComponentMarketEventArgs args = new ComponentMarketEventArgs();
            args.Type = ComponentMarketEventArgs.ArgType.Back;
            // Back uses the same channel name as ToDetail, with no extra data.
            args.Raise("MarketViewdgxfhtzxrxfgcbnvhfd");
        }

        public async void SetEnable()
        {
            await SetEnableCore();

            // The two outcomes are reported through different routes: the market's own notice for
            // success, and the shared notice service when the component ended up inactive.
            if (IsLocalEnable)
                ComponentMarketEventArgs.SendNotice("消息", "已设置为可用");
            else
                ServiceLocator.IocHelper.GetNoticeService().SendNotice("通知", "该组件信息获得成功但未激活。");
        }

        /// <summary>
        /// Works in three steps in order of cost: enable an existing install, install from a cached
        /// package, or download first. The result is then read back from CompHelper rather than
        /// taken from the branch that ran.
        /// </summary>
        public async Task<bool> SetEnableCore()
        {
            string id = Id.ToString();
            if (CompHelper.HasInstalled(id))
            {
                CompHelper.SetEnable(id);
            }
            else if (CompHelper.HasCache(id))
            {
                CompHelper.Install(CompHelper.GetLocalInstallCompName(id), id, Name, Description);
                CompHelper.SetEnable(id);
            }
            else
            {
                await DownloadAndInstallThenSetEnabled(id);
            }
            // For example, if the download fails, nothing installs, so the disable flag decides
            // IsLocalEnable and the method returns false after logging a warning.
            IsLocalEnable = !CompHelper.GetDisable(id);
            // IsOwned becomes true whatever the enable result, which allows Redownload to be tried
            // afterwards.
            IsOwned = true;

            if (!IsLocalEnable)
            {
                Logger.Warn($"id {id} name {Name} 可能因为某些原因导致设置失败");
                return false;
            }
            else
                return true;
        }
    }
}
