/*
 * Backs the account page. The constructor copies a fetched user profile into bindable properties,
 * creates the relay commands and registers with the shared event bus for payment notices. It then
 * starts loading the membership list, membership term and coin balance from the API. Every API
 * call reads the token afresh from the stored UserInfo record. Edits that succeed on the server,
 * and logout, are written back to that record and announced on the event bus. Messages for the
 * user and the close request are raised as AccountInfoEventArgs on one shared key, and Dispose
 * must be called to undo the bus registration.
 */
using IxtaVan.AccountCenter.Events;
using IxtaVan.AccountCenter.Helpers;
using IxtaVan.Core;
using IxtaVan.Core.Model;
using IxtaVan.Core.Services;
using IxtaVan.Pay.Enums;
using IxtaVan.Pro.Events;
using IxtaVan.SharedEventBus;
using IxtaVan.Storage;
using IxtaVan.Storage.Models;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Dorlatra.CyteLor.API;
using Dorlatra.CyteLor.Vo.Account;
using Dorlatra.CyteLor.Vo.User;
using Dorlatra.CyteLor.Vo.VIP;
using Microsoft.Win32;
using ServiceLocation;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Dorlatra.CyteLor.Dto.VIP;
using Dorlatra.CyteLor.Dto.Account;
using Dorlatra.CyteLor.Dto.User;

namespace IxtaVan.AccountCenter.ViewModels
{
    public class AccountInfoViewModel : ObservableObject, IRecipient<ProductPayedEventArgs>
    {
        /// <summary>
        /// Set while a payment-triggered reload is running, so that a second payment notice
        /// arriving meanwhile is ignored instead of starting an overlapping reload.
        /// </summary>
        bool _isRefreshingUserInfo;

        private string _userName;
        private string _introduce;
        private string _uid;
        private Uri _avatarUri;
        private bool _isMember;
        private bool _passwordIsNull;
        private string _phoneNumber;
        private string _weixinName;
        private DateTime _createTime;
        private string _helloText;
        private string _vipName;
        private DateTime _vipOutdateTime;
        private decimal _coinCount;
        private ObservableCollection<BadgeViewModel> _badgeList;

        public string UserName
        {
            get => _userName;
            set => SetProperty(ref _userName, value);
        }

        public string Introduce
        {
            get => _introduce;
            set => SetProperty(ref _introduce, value);
        }

        public string UID
        {
            get => _uid;
            set => SetProperty(ref _uid, value);
        }

        public Uri AvatarUri
        {
            get => _avatarUri;
            set => SetProperty(ref _avatarUri, value);
        }

        public bool IsMember
        {
            get => _isMember;
            set => SetProperty(ref _isMember, value);
        }

        public bool PasswordIsNull
        {
            get => _passwordIsNull;
            set => SetProperty(ref _passwordIsNull, value);
        }

        public string PhoneNumber
        {
            get => _phoneNumber;
            set => SetProperty(ref _phoneNumber, value);
        }

        public string WeixinName
        {
            get => _weixinName;
            set => SetProperty(ref _weixinName, value);
        }

        public DateTime CreateTime
        {
            get => _createTime;
            set => SetProperty(ref _createTime, value);
        }

        public string HelloText
        {
            get => _helloText;
            set => SetProperty(ref _helloText, value);
        }

        /// <summary>
        /// Created once in the constructor and refilled in place by InitVIPInfoList, so bindings to
        /// this collection instance stay valid across reloads.
        /// </summary>
        public ObservableCollection<VIPInfoViewModel> VIPInfoList { get; }

        public string VIPName
        {
            get => _vipName;
            set => SetProperty(ref _vipName, value);
        }

        public DateTime VIPOutdateTime
        {
            get => _vipOutdateTime;
            set => SetProperty(ref _vipOutdateTime, value);
        }

        public decimal CoinCount
        {
            get => _coinCount;
            set => SetProperty(ref _coinCount, value);
        }

        /// <summary>
        /// Replaced with a new collection on every reload rather than edited, so the setter's
        /// change notification makes the view rebind to the new badges.
        /// </summary>
        public ObservableCollection<BadgeViewModel> BadgeList
        {
            get => _badgeList;
            set => SetProperty(ref _badgeList, value);
        }

        /// <summary>
        /// Assigned only in InitializeCommands, which the constructor calls, so none of these is
        /// null once construction finishes.
        /// </summary>
        public ICommand ModifyAvatarCommand { get; private set; }
        public ICommand LogoutCommand { get; private set; }
        public ICommand RenameCommand { get; private set; }
        public ICommand ResetPasswordCommand { get; private set; }
        public ICommand CopyUIDCommand { get; private set; }
        public ICommand RedeemCommand { get; private set; }
        public ICommand OpenPayProConsoleCommand { get; private set; }
        public ICommand MoreDetailAboutProCommand { get; private set; }
        public ICommand GetCoinCommand { get; private set; }
        /// <summary>
        /// The caller supplies an already fetched profile. The three loaders at the end are started
        /// but not awaited, so the membership list, membership name and coin balance arrive after
        /// the constructor returns. Until then VIPName keeps the default set here and CoinCount
        /// stays 0.
        /// </summary>
        public AccountInfoViewModel(GetUserInfoResponseDto userInfo)
        {
            VIPInfoList = new ObservableCollection<VIPInfoViewModel>();
            VIPName = "PRO会员";
            UserName = userInfo.UserName;
            Introduce = userInfo.Introduce;
            UID = userInfo.UID;
            AvatarUri = userInfo.Avatar;
            IsMember = userInfo.IsMember;
            PasswordIsNull = userInfo.PasswordIsNull;
            PhoneNumber = userInfo.PhoneNumber;
            WeixinName = userInfo.WechatName;
            CreateTime = userInfo.CreateTime;
            // Badges are wrapped one-to-one in BadgeViewModel. userInfo.Badges must be non-null
            // for Select to run.
            BadgeList = new ObservableCollection<BadgeViewModel>(userInfo.Badges.Select(i => new BadgeViewModel(i)));
            InitializeCommands();
            InitializeHelloText();
            InitVIPInfoList();
            InitMemberInfo();
            UpdateCoinCount();
        }

        /// <summary>
        /// For a view opened without a fetched profile: the profile, plans, membership and coin
        /// balance all load from the API with the stored token.
        /// </summary>
        public AccountInfoViewModel()
        {
            VIPInfoList = new ObservableCollection<VIPInfoViewModel>();
            VIPName = "PRO会员";
            BadgeList = new ObservableCollection<BadgeViewModel>();
            InitializeCommands();
            InitializeHelloText();
            UpdateUserInfo();
        }

        /// <summary>
        /// Called from Receive. The flag is cleared only after UpdateUserInfo has finished all its
        /// awaits, so several payment notices arriving together produce one reload.
        /// </summary>
        private async Task OnReceivedProductPayedEventAsync()
        {
            if (_isRefreshingUserInfo) return;

            _isRefreshingUserInfo = true;

            await UpdateUserInfo();

            _isRefreshingUserInfo = false;
        }

        /// <summary>
        /// Picks a greeting from the local hour. Hours 6–10 get the morning text, 11–12 the noon
        /// text and 13–18 the afternoon text. Every other hour, 19–23 and 0–5, falls to the evening
        /// text. For example, at 12:59 the hour is 12, which gives the noon text, and at 05:30 the
        /// hour is 5, which gives the evening text. The greeting is set once at construction and is
        /// not refreshed later.
        /// </summary>
        private void InitializeHelloText()
        {
            var now = DateTime.Now;
            var hour = now.Hour;
            if (hour >= 6 && hour < 11)
                HelloText = "早上好！一起感受阳光吧。";
            else if (hour >= 11 && hour < 13)
                HelloText = "中午好！寻找些休息的间隙吧。";
            else if (hour >= 13 && hour < 19)
                HelloText = "下午好！打工人在线奋斗。";
            else
                HelloText = "晚上好！愿月光常伴你左右。";
        }

        private void InitializeCommands()
        {
            ResetPasswordCommand = new RelayCommand(ResetPassword);
            ModifyAvatarCommand = new RelayCommand(ModifyAvatar);
            LogoutCommand = new RelayCommand(Logout);
            RenameCommand = new RelayCommand(Rename);
            CopyUIDCommand = new RelayCommand(CopyUID);
            RedeemCommand = new RelayCommand(Redeem);
            OpenPayProConsoleCommand = new RelayCommand(OpenPayProConsole);
            MoreDetailAboutProCommand = new RelayCommand(ShowMoreDetailAboutPro);
            GetCoinCommand = new RelayCommand(GetCoin);
            // Registers this instance as recipient of ProductPayedEventArgs under this key.
            // Dispose removes the registration with the identical key, so both strings must change
            // together.
            ServiceLocator.GetEventBus().Register<ProductPayedEventArgs>(this, "ProMemberPayed46843534941sss");
        }

        /// <summary>
        /// 获取会员信息列表
        /// </summary>
        public async Task InitVIPInfoList()
        {
            // The token comes from the stored UserInfo at call time, so a logout that cleared it
            // will be reflected in this request.
            var result = await API.GetVIPList(new GetVIPListRequestVo(ServiceLocator.GetStorageService().Get<UserInfo>().Token));
            if (!result.Success)
            {
                ShowError(result.Message);
                Logger.Error($"{nameof(AccountInfoViewModel)}.{nameof(InitVIPInfoList)}: {result.Message}");
                return;
            }
            // The list is cleared only after a successful response, so a failed call leaves the
            // previously shown entries in place.
            VIPInfoList.Clear();
            foreach (var item in result.VIPInfos)
            {
                VIPInfoList.Add(new VIPInfoViewModel(item));
            }
        }

        /// <summary>
        /// 获取会员期限
        /// </summary>
        public async Task InitMemberInfo()
        {
            var userInfo = ServiceLocator.GetStorageService().Get<UserInfo>();
            // On failure nothing is changed or reported: VIPName keeps its default or last value
            // and VIPOutdateTime keeps default(DateTime) or its last value.
            var response = await API.GetMemberInfo(new GetMemberInfoRequestVo(userInfo.Token));
            if (response.Success)
            {
                VIPName = response.MemberName;
                VIPOutdateTime = response.ExpiredDate;
            }
            else
            {
                return;
            }
        }

        /// <summary>
        /// 资源释放
        /// </summary>
        public void Dispose()
        {
            // Undoes the registration made in InitializeCommands using the same key. Without this
            // call the bus keeps delivering payment notices to this instance.
            ServiceLocator.GetEventBus().Remove<ProductPayedEventArgs>(this, "ProMemberPayed46843534941sss");
        }

        /// <summary>
        /// 更改头像
        /// </summary>
        private async void ModifyAvatar()
        {
            // The filter limits selection to jpg, jpeg, png and webp files.
            var openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "图片文件|*.jpg;*.jpeg;*.png;*.webp";
            if (openFileDialog.ShowDialog() == true)
            {
                var file = openFileDialog.FileName;
                if (File.Exists(file))
                {
                    var fileInfo = new FileInfo(file);
                    var fileSize = fileInfo.Length;
                    // The limit is 1024 * 1024 * 2 = 2,097,152 bytes. A 2,097,153-byte file is
                    // rejected here, and the rejection is only logged, with no message shown to
                    // the user.
                    if (fileSize > 1024 * 1024 * 2)
                    {
                        Logger.Info($"文件过大，图片文件过大 {fileSize} bytes");
                        return;
                    }
                    var storageService = ServiceLocator.GetStorageService();
                    var dbUserInfo = storageService.Get<UserInfo>();
                    var token = dbUserInfo.Token;
                    // The avatar is changed in two server steps: upload the file to get a URL,
                    // then set that URL as the avatar. Local state is touched only if both
                    // succeed.
                    var uploadRsp = await API.Upload(new UploadRequestVo(file, token));
                    if (uploadRsp.Success)
                    {
                        ShowInfo("文件上传成功");
                        var rsp = await API.ModifyAvatar(new ModifyAvatarRequestVo()
                        {
                            AvatarUrl = uploadRsp.Url,
                            Token = token
                        });
                        if (rsp.Success)
                        {
                            // The displayed avatar, the stored UserInfo.ImageUrl and the bus
                            // notice are all updated only after the server accepted the new URL,
                            // so local and server state never disagree on a partial failure.
                            AvatarUri = new Uri(uploadRsp.Url);
                            ShowInfo("修改头像成功");
                            dbUserInfo.ImageUrl = AvatarUri;
                            storageService.Upsert(dbUserInfo);
                            // Sends the same "Rename" message that Rename sends, so a listener on
                            // that channel picks up the avatar change through its existing
                            // handler.
                            ServiceLocator.GetEventBus().Send("Rename", "xmlribbon");
                        }
                        else
                        {
                            ShowError(rsp.Message);
                        }
                    }
                    else
                    {
                        ShowError(uploadRsp.Message);
                    }
                }
            }
            else
            {
                Logger.Info("文件已取消。");
            }
        }

        /// <summary>
        /// 重命名用户名
        /// </summary>
        private async void Rename()
        {
            var dialogService = ServiceLocator.GetDialogService();
            var noticeService = ServiceLocator.GetNoticeService();
            var storageService = ServiceLocator.GetStorageService();
            // Starting from the current name, and keeping each rejected entry in newName, lets the
            // re-shown input box display what the user last typed.
            string newName = UserName;
            // The loop repeats until a valid name is entered or the box is cancelled. Cancel
            // returns without any server call.
            while (true)
            {
                InputTextResult textResult = dialogService.ShowInputBox("修改用户名", "修改用户名，最大长度不能超过12个字符", newName);
                if (!textResult.IsOK) return;

                newName = textResult.Content;
                // The accepted length is 2 to 12 characters. For example, "A" (length 1) is
                // rejected as too short, a 13-character name is rejected as too long, and "Li"
                // (length 2) passes.
                if (textResult.Content.Length <= 1)
                {
                    noticeService.SendError("用户名太短", "用户名太短");
                    continue;
                }

                if (textResult.Content.Length > 12)
                {
                    noticeService.SendError("用户名过长", "用户名不能超过12个字符");
                    continue;
                }

                break;
            }
            // UserName, the stored record and the bus notice change only when the server reports
            // success. ModifyUserName has already shown the error otherwise.
            var result = await ModifyUserName(newName);
            if (result)
            {
                UserName = newName;
                var userInfo = storageService.Get<UserInfo>();
                userInfo.Name = newName;
                storageService.Upsert(userInfo);
                ServiceLocator.GetEventBus().Send("Rename", "xmlribbon");
            }
        }

        /// <summary>
        /// 修改昵称
        /// </summary>
        private async Task<bool> ModifyUserName(string newName)
        {
            // Returns the server's success flag and shows the server message when the call fails.
            var userInfo = ServiceLocator.GetStorageService().Get<UserInfo>();
            var token = userInfo.Token;
            var response = await API.ModifyUserName(new ModifyUserNameRequestVo(newName, token));
            if (!response.Success)
                ShowError(response.Message);
            return response.Success;
        }

        /// <summary>
        /// 复制UID到剪贴板
        /// </summary>
        private void CopyUID()
        {
            Clipboard.SetText(UID);
        }

        /// <summary>
        /// 登出账户帮助方法
        /// </summary>
        private void Logout()
        {
            // The stored UserInfo record is kept and only its token and identity fields are
            // nulled. Later token reads in this class therefore get null rather than a missing
            // record.
            var storageService = ServiceLocator.GetStorageService();
            var userInfo = storageService.Get<UserInfo>();
            userInfo.Token = null;
            userInfo.Name = null;
            userInfo.ImageUrl = null;
            userInfo.UID = null;
            storageService.Upsert(userInfo);
            var ae = new AccountInfoEventArgs();
            ae.Type = AccountInfoEventArgs.ArgType.CloseWindow;
            // The logout notice goes out on the bus before the close request is raised, so
            // listeners learn of the logout before this page's window is asked to close.
            ServiceLocator.GetEventBus().Send("logout", "xmlribbon");
            ae.Raise(Utils.ViewDefines.AccountInfoView);
        }

        /// <summary>
        /// Info and error messages are raised on the same key as Logout's close request, so one
        /// subscriber handles all three kinds by their Type.
        /// </summary>
        private void ShowInfo(string msg)
        {
            var ev = new AccountInfoEventArgs();
            ev.Content = msg;
            ev.Title = "信息";
            ev.Type = AccountInfoEventArgs.ArgType.Info;
            ev.Raise(Utils.ViewDefines.AccountInfoView);
        }

        private void ShowError(string err)
        {
            var ev = new AccountInfoEventArgs();
            ev.Content = err;
            ev.Title = "错误";
            ev.Type = AccountInfoEventArgs.ArgType.Error;
            ev.Raise(Utils.ViewDefines.AccountInfoView);
        }

        /// <summary>
        /// 修改密码
        /// </summary>
        private void ResetPassword()
        {
            WindowHelper.OpenForgotPasswordWindow();
        }

        /// <summary>
        /// 收到PRO会员购买成功消息后自动启动更新用户信息
        /// </summary>
        public async void Receive(ProductPayedEventArgs message)
        {
            await OnReceivedProductPayedEventAsync();
        }

        /// <summary>
        /// 转到赎码窗口
        /// </summary>
        private void Redeem()
        {
            WindowHelper.OpenRedeemWindow();
        }

        /// <summary>
        /// 打开会员付款控制台
        /// </summary>
        private void OpenPayProConsole()
        {
            Pay.Helpers.WindowHelper.OpenProPayWindow();
        }

        /// <summary>
        /// 打开关于Pro会员文档
        /// </summary>
        private void ShowMoreDetailAboutPro()
        {
            Process.Start(new ProcessStartInfo("https://docs.example/wiki/pro-membership") { UseShellExecute = true });
        }

        /// <summary>
        /// 转到购买QC
        /// </summary>
        private async void GetCoin()
        {
            // Opens the pay window on the coin charge page. The final argument 1 is passed through
            // to that window as given.
            Pay.Helpers.WindowHelper.OpenProPayWindow(PayViewEnum.CoinPay, 1);
        }

        /// <summary>
        /// 更新账户七记币
        /// </summary>
        private async Task UpdateCoinCount()
        {
            var rsp = await API.GetAccountCoin(new GetAccountCoinRequestVo(ServiceLocator.GetStorageService().Get<UserInfo>().Token));
            // The balance changes only on success. On failure the previous value, 0 before the
            // first success, stays shown and nothing is reported.
            if (rsp.Success) CoinCount = rsp.CoinCount;
        }

        /// <summary>
        /// 更新账户信息
        /// </summary>
        private async Task UpdateUserInfo()
        {
            // Reloads the whole profile with the stored token. On failure the error is shown and
            // logged, and every property keeps its old value.
            var result = await API.GetUserInfo(new GetUserInfoRequestVo(ServiceLocator.GetStorageService().Get<UserInfo>().Token));
            if (!result.Success)
            {
                ShowError(result.Message);
                Logger.Error($"{nameof(AccountInfoViewModel)}.{nameof(UpdateUserInfo)}: {result.Message}");
                return;
            }
            UserName = result.UserName;
            Introduce = result.Introduce;
            UID = result.UID;
            AvatarUri = result.Avatar;
            IsMember = result.IsMember;
            PasswordIsNull = result.PasswordIsNull;
            PhoneNumber = result.PhoneNumber;
            WeixinName = result.WechatName;
            CreateTime = result.CreateTime;
            BadgeList = new ObservableCollection<BadgeViewModel>(result.Badges.Select(i => new BadgeViewModel(i)));
            // The three follow-up loads run one after another, each awaited, so the payment guard
            // in OnReceivedProductPayedEventAsync covers the complete reload. Each loader handles
            // its own failure, so a failed membership list still lets the term and coin balance
            // load.
            await InitVIPInfoList();
            await InitMemberInfo();
            await UpdateCoinCount();
        }
    }
}
