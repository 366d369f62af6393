/*
 * Drives a WPF login window that signs a user in by password, by SMS code, by registration, or by
 * scanning a WeChat QR code. The constructor fetches a QR code and starts a background loop that
 * polls the server every 300 ms until the scan is resolved or a two-minute cancellation source
 * fires. That source lives in one shared field: refresh and WeChat registration cancel it and
 * replace it, and each waiting flow compares the source it captured with the field to learn
 * whether a newer flow has taken over. Every successful path writes the token and channel into the
 * stored UserInfo, then calls LoginSuccessEventActivate, which stops polling and, on the UI
 * thread, closes the window and raises LoginSuccess. SMS sending and QR refresh are throttled by
 * per-action timestamps.
 */
using IxtaVan.AccountCenter.Enums;
using IxtaVan.AccountCenter.Helpers;
using IxtaVan.Core;
using IxtaVan.Core.Services;
using IxtaVan.Storage;
using IxtaVan.Storage.Models;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Dorlatra.CyteLor.API;
using Dorlatra.CyteLor.Common;
using Dorlatra.CyteLor.Vo.User;
using Dorlatra.CyteLor.Vo.Wx;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows;
using Dorlatra.CyteLor.Dto.Wx;
using IxtaVan.AccountCenter.Events;
using DisplayNames;
using ServiceLocation;

namespace IxtaVan.AccountCenter.ViewModels
{
    public class LoginViewModel : ObservableObject
    {
        /// <summary>
        /// Lifetime given to every polling cancellation source: after two minutes the source
        /// cancels itself, the poll returns null, and the waiter shows the Outdate state.
        /// </summary>
        private static readonly TimeSpan _cancelWeixinLoginWaitingTime = TimeSpan.FromMinutes(2d);
        private string? _phoneNumber;
        private string? _loginPassword;
        private string? _registerPassword1;
        private string? _registerPassword2;
        private string? _loginCheckCode;
        private string? _registerCheckCode;
        private string? _registerWeixinCheckCode;
        /// <summary>
        /// UUID of the QR code on screen; the poll loops read this field on every pass rather than
        /// capturing it, so they skip passes while it is blank.
        /// </summary>
        private string? _nowWeixinLoginQrCodeUUId;
        /// <summary>
        /// Shared by every poll loop and waiter. It is replaced rather than only cancelled, so a
        /// waiter whose captured reference no longer matches knows it is stale and leaves the
        /// displayed state alone.
        /// </summary>
        private CancellationTokenSource? _cancelWaitWeixinLoginSource;
        /// <summary>
        /// Send times used by the throttle checks; the default value counts as long ago, so the
        /// first send is always allowed, and a failed send resets the time to default so the user
        /// can retry at once.
        /// </summary>
        private DateTime _registerLastSendSmsDate;
        private DateTime _loginLastSendSmsDate;
        private DateTime _refreshQrCodeLastDate;
        private IStorageService _storageService;
        /// <summary>
        /// Filled by the login poll when the server reports an unregistered user, and read later by
        /// the WeChat register command.
        /// </summary>
        public string? WeixinOpenId { get; set; }
        public event EventHandler<EventArgs> LoginSuccess;
        public string? PhoneNumber
        {
            get => _phoneNumber;
            set => SetProperty(ref _phoneNumber, value);
        }
        public string? LoginPassword
        {
            get => _loginPassword;
            set => SetProperty(ref _loginPassword, value);
        }
        public string? RegisterPassword1
        {
            get => _registerPassword1;
            set => SetProperty(ref _registerPassword1, value);
        }
        public string? RegisterPassword2
        {
            get => _registerPassword2;
            set => SetProperty(ref _registerPassword2, value);
        }
        public string? LoginCheckCode
        {
            get => _loginCheckCode;
            set => SetProperty(ref _loginCheckCode, value);
        }
        public string? RegisterCheckCode
        {
            get => _registerCheckCode;
            set => SetProperty(ref _registerCheckCode, value);
        }
        public string? RegisterWeixinCheckCode
        {
            get => _registerWeixinCheckCode;
            set => SetProperty(ref _registerWeixinCheckCode, value);
        }
        private Uri? _weixinLoginQrCodeUri;
        public Uri? WeixinLoginQrCodeUri
        {
            get => _weixinLoginQrCodeUri;
            set => SetProperty(ref _weixinLoginQrCodeUri, value);
        }
        private WeixinLoginState _loginState;
        /// <summary>
        /// The setter goes through SetLoginState so the icon, the state and the message always
        /// change together.
        /// </summary>
        public WeixinLoginState LoginState
        {
            get => _loginState;
            set => SetLoginState(value);
        }
        private string _loginMessage;
        public string LoginMessage
        {
            get => _loginMessage;
            set => SetProperty(ref _loginMessage, value);
        }
        private Uri? _loginIcon;
        public Uri? LoginIcon
        {
            get { return _loginIcon; }
            set { SetProperty(ref _loginIcon, value); }
        }
        private Visibility _refreshQrCodeVisibility;
        public Visibility RefreshQrCodeVisibility
        {
            get { return _refreshQrCodeVisibility; }
            set { SetProperty(ref _refreshQrCodeVisibility, value); }
        }
        public ICommand TestCommand { get; private set; }
        public ICommand LoginCommand { get; private set; }
        public ICommand SendLoginSmsCommand { get; private set; }
        public ICommand SendRegisterSmsCommand { get; private set; }
        public ICommand LoginWithPasswordCommand { get; private set; }
        public ICommand LoginWithCheckCodeCommand { get; private set; }
        public ICommand RefreshQrCodeCommand { get; private set; }
        public ICommand RegisterCommand { get; private set; }
        public ICommand WeixinRegisterAndAutoLoginCommand { get; private set; }
        public LoginViewModel()
        {

            // Created before polling starts, because the poll loop dereferences this field without
            // a null check.
            _cancelWaitWeixinLoginSource = new CancellationTokenSource(_cancelWeixinLoginWaitingTime);
            _loginMessage = "使用微信扫码二维码，登录账户";
            _storageService = ServiceLocator.GetStorageService();

            // Goes through the property and so through SetLoginState, which also sets the initial
            // icon and message.
            LoginState = WeixinLoginState.BeforeScan;


            TestCommand = new RelayCommand(TestCommand_Implement);
            SendLoginSmsCommand = new RelayCommand(SendLoginSmsCommand_Implement);
            SendRegisterSmsCommand = new RelayCommand(SendRegisterSmsCommand_Implement);
            LoginWithPasswordCommand = new RelayCommand(LoginWithPasswordCommand_Implement);
            LoginWithCheckCodeCommand = new RelayCommand(LoginWithCheckCodeCommand_Implement);
            RefreshQrCodeCommand = new RelayCommand(RefreshQrCodeCommand_Implement);
            RegisterCommand = new RelayCommand(RegisterCommand_Implement);
            WeixinRegisterAndAutoLoginCommand = new RelayCommand(WeixinRegisterAndAutoLoginCommand_Implement);


            // 尝试获取电话号码
            PhoneNumber = ServiceLocator.GetStorageService().Get<UserInfo>().PhoneNumber;

            // Fire-and-forget async call: the constructor returns before the QR code arrives, and
            // the polling continues in the background.
            StartLoopWechatOpenIdLoginSuccess();
        }

        /// <summary>
        /// 启动微信登录成功的轮询
        /// </summary>
        private async void StartLoopWechatOpenIdLoginSuccess()
        {
            // Null when the request fails or returns a blank CodeUrl; then no polling starts and
            // the state stays BeforeScan until the user refreshes.
            var qrCodeDto = await GetNewQrCode();

            if (qrCodeDto != null)
            {
                WeixinLoginQrCodeUri = new Uri(qrCodeDto.CodeUrl!);
                _nowWeixinLoginQrCodeUUId = qrCodeDto.UUID;
                Logger.Trace($"LoginViewModel.Init: qrCodeDto {qrCodeDto}");

                // Captured before the await: if a refresh replaces the source meanwhile, this flow
                // returns without touching the state, leaving the display to the newer flow.
                var loopSource = _cancelWaitWeixinLoginSource;
                var loginResult = await StartLoopWechatOpenIdLoginSuccessTask();
                if (loopSource != _cancelWaitWeixinLoginSource)
                {
                    return;
                }

                // Null means the loop saw its token cancelled, normally by the two-minute timeout;
                // any non-null response, whether a success or an unregistered user, shows the Ok
                // state.
                if (loginResult == null)
                {
                    SetLoginState(WeixinLoginState.Outdate);
                }
                else
                {
                    SetLoginState(WeixinLoginState.Ok);
                }


            }
        }

        /// <summary>
        /// 启动登录扫码的轮询
        /// </summary>
        /// <returns></returns>
        private async Task<WechatOpenIdLoginResponseDto?> StartLoopWechatOpenIdLoginSuccessTask()
        {
            // The token is taken once, so the loop keeps watching the source that was current when
            // it started, even after the field is replaced.
            var cancelToken = _cancelWaitWeixinLoginSource!.Token;
            return await Task.Run(async () =>
            {
                var componentEnvService = ServiceLocator.GetComponentEnvService();
                var channel = componentEnvService.GetCurrentChannel();
                while (true)
                {
                    // Blocking sleep on a pool thread between requests; at most about 120 s / 0.3
                    // s = 400 passes before the timeout ends the loop, fewer once request time is
                    // counted.
                    Thread.Sleep(300);

                    if (cancelToken.IsCancellationRequested)
                    {
                        return null;
                    }

                    if (string.IsNullOrWhiteSpace(_nowWeixinLoginQrCodeUUId))
                    {
                        continue;
                    }

                    var resultTask = await API.WechatOpenIdLogin(new WechatOpenIdLoginRequestVo(_nowWeixinLoginQrCodeUUId, channel));
                    if (resultTask == null)
                    {
                        // A null response is treated as transient, and the next pass asks again.
                        continue;
                    }

                    // The handler sets this flag only for an unregistered user or a successful
                    // login; any other response, such as a code not yet scanned, keeps the loop
                    // polling.
                    bool cancelSign = false;
                    WechatOpenIdLoginResponseSuccess(resultTask, channel, ref cancelSign);
                    if (!cancelSign)
                    {
                        continue;
                    }

                    return resultTask;
                }
            }, cancelToken);
        }

        /// <summary>
        /// Runs on the polling thread. The two checks are independent: an unregistered user keeps
        /// the OpenId and navigates the login view to the post-scan view, while a success stores
        /// the token and channel and starts the success flow, which stops polling.
        /// </summary>
        private void WechatOpenIdLoginResponseSuccess(WechatOpenIdLoginResponseDto resultResponse, string? channel, ref bool cancelStopSign)
        {
            if (_cancelWaitWeixinLoginSource == null)
            {
                return;
            }


            if (resultResponse.Code == ResultCode.USER_NOTREGISTER)
            {
                WeixinOpenId = resultResponse.OpenId;
                var navArgs = new LoginUserEventArgs()
                {
                    Content = $"pack://application:,,,/IxtaVan.AccountCenter;component/Views/Login/AfterWeixinScanView.xaml",
                    Type = LoginUserEventArgs.ArgType.Nav
                };
                // The navigation event carries the pack URI of the view the login window should
                // switch to.
                navArgs.Raise(Utils.ViewDefines.LoginView);

                cancelStopSign = true;
            }

            if (resultResponse.Success)
            {
                var userInfo = _storageService.Get<UserInfo>();
                userInfo.Token = resultResponse.Token;
                userInfo.LastLoginChannel = channel;
                // Upsert writes the token back so it persists after this view model is gone.
                _storageService.Upsert(userInfo);

                cancelStopSign = true;
                LoginSuccessEventActivate();
            }
        }

        /// <summary>
        /// Poll used after WeChat registration. It follows the same loop shape, but its handler
        /// looks only for Success and cancels the source itself. Any exception, including the
        /// cancellation thrown when the token is already cancelled before Task.Run starts, is
        /// logged and turned into null.
        /// </summary>
        private async Task<WechatOpenIdLoginResponseDto?> TaskLoopWechatOpenIdLoginSuccess()
        {
            var cancelToken = _cancelWaitWeixinLoginSource!.Token;
            try
            {
                var task = Task.Run(async () =>
                {
                    var componentEnvService = ServiceLocator.GetComponentEnvService();
                    var channel = componentEnvService.GetCurrentChannel();

                    while (true)
                    {
                        Thread.Sleep(300);

                        if (cancelToken.IsCancellationRequested)
                        {
                            return null;
                        }

                        if (string.IsNullOrWhiteSpace(_nowWeixinLoginQrCodeUUId))
                        {
                            continue;
                        }

                        var result = await API.WechatOpenIdLogin(new WechatOpenIdLoginRequestVo(_nowWeixinLoginQrCodeUUId, channel));
                        if (result == null)
                        {
                            continue;
                        }

                        bool cancelSign = false;
                        // Unlike the login handler, this one neither stores the token nor
                        // navigates; the caller does that with the returned response.
                        WechatOpenIdRegisterResponseSuccess(result, ref cancelSign);
                        if (!cancelSign)
                        {
                            continue;
                        }

                        return result;
                    }
                }, cancelToken);

                var result = await task;
                return result;
            }
            catch (Exception ex)
            {
                Logger.Error($"LoginViewModelStartLoopWechatOpenIdLoginSuccess: {ex}");
                return null;
            }

        }

        private void WechatOpenIdRegisterResponseSuccess(WechatOpenIdLoginResponseDto resultResponse, ref bool cancelStopSign)
        {
            if (_cancelWaitWeixinLoginSource == null)
            {
                return;
            }

            if (resultResponse.Success)
            {
                // Cancelling here ends the loop's wait window at once; the loop still returns this
                // response because the flag is set.
                _cancelWaitWeixinLoginSource.Cancel();
                cancelStopSign = true;
            }
        }

        private async Task<GetLoginQrCodeResponseDto?> GetNewQrCode()
        {
            // A null request argument is passed as it stands; only a successful reply with a
            // non-blank CodeUrl is returned to the caller.
            var qrCodeResult = await API.GetLoginQrCode(null);
            if (!qrCodeResult.Success)
            {
                return null;
            }

            if (string.IsNullOrWhiteSpace(qrCodeResult.CodeUrl))
            {
                return null;
            }

            return qrCodeResult;
        }

        /// <summary>
        /// Maps each of the four states to an icon and a message, and throws for any other value
        /// before anything is changed, so an unknown state leaves the old display intact.
        /// </summary>
        private void SetLoginState(WeixinLoginState state)
        {
            var loginInfo = "使用微信扫码二维码，登录账户";
            if (state == WeixinLoginState.BeforeScan)
            {
                LoginIcon = new Uri($"pack://application:,,,/IxtaVan.AccountCenter;component/Resources/WeixinStateBeforeScan.png");
                loginInfo = "使用微信扫码二维码，登录账户";
            }
            else if (state == WeixinLoginState.Ok)
            {
                LoginIcon = new Uri($"pack://application:,,,/IxtaVan.AccountCenter;component/Resources/WeixinStateOk.png");
                loginInfo = "扫描成功，请在手机端确认";
            }
            else if (state == WeixinLoginState.Outdate)
            {
                LoginIcon = new Uri($"pack://application:,,,/IxtaVan.AccountCenter;component/Resources/WeixinStateOutdate.png");
                loginInfo = "二维码已过期，请刷新";
            }
            else if (state == WeixinLoginState.Failed)
            {
                LoginIcon = new Uri($"pack://application:,,,/IxtaVan.AccountCenter;component/Resources/WeixinStateFailed.png");
                loginInfo = "登录失败，请刷新二维码";
            }
            else
            {
                throw new Exception($"LoginViewModel.SetLoginState: WeixinLoginState 出现意外的枚举值 {state}");
            }
            // Writes the backing field and raises the notification by hand, because assigning the
            // LoginState property would call this method again without end.
            _loginState = state;
            OnPropertyChanged(nameof(LoginState));
            LoginMessage = loginInfo;
        }

        private void SetLoginMessage(string message)
        {
            // These messages go through LoginHelper instead of the LoginMessage property, so
            // SetLoginState's text is not set here.
            LoginHelper.SetLoginMessage(message);
        }

        /// <summary>
        /// 关闭所有正在执行的动作
        /// </summary>
        public void StopAll()
        {
            // Cancels only the current source; a loop using it notices at its next 300 ms check
            // and returns null.
            _cancelWaitWeixinLoginSource!.Cancel();
        }

        private void CloseAccountCenterWindow()
        {
            var navArgs = new LoginUserEventArgs()
            {

                Type = LoginUserEventArgs.ArgType.CloseWindow,

            };
            navArgs.Raise(Utils.ViewDefines.LoginView);
        }

        /// <summary>
        /// 登录成功后：1.停止对应动作，2.关闭对应窗口，3.发生登录成功的对应事件
        /// </summary>
        private void LoginSuccessEventActivate()
        {
            StopAll();
            Application.Current.Dispatcher.Invoke(() =>
            {
                // 关闭所有登录控件
                CloseAccountCenterWindow();
                LoginSuccess?.Invoke(this, EventArgs.Empty);
            });
        }

        /// <summary>
        /// 测试所用命令
        /// </summary>
        private void TestCommand_Implement()
        {

        }

        /// <summary>
        /// 验证验证码是否足够用
        /// </summary>
        /// <param name="oldTime">旧时间</param>
        /// <param name="btnWaitTime">验证码更新时长/按钮按压时长，默认30秒</param>
        /// <returns>结果</returns>
        private bool IsCheckCodeRanout(DateTime oldTime, double btnWaitTime = 30.0d)
        {
            if (oldTime + TimeSpan.FromSeconds(btnWaitTime) > DateTime.Now)
            {
                // 在等待期间
                return false;
            }
            // 过了等待期间
            return true;
        }

        /// <summary>
        /// 验证验证码是否过期/倒计时为0
        /// </summary>
        /// <param name="oldTime">旧时间</param>
        /// <param name="btnWaitTime">验证码更新时长/按钮按压时长，默认30秒</param>
        /// <returns></returns>
        private bool IsCheckCodeOutdate(DateTime oldTime, double btnWaitTime = 30.0d)
        {
            return !IsCheckCodeRanout(oldTime, btnWaitTime);
        }

        /// <summary>
        /// Validates the phone number, applies the 30 s throttle, and stamps the time before the
        /// await so a second click during the request is refused. Server failures are shown by
        /// raising an event built from the response.
        /// </summary>
        private async void SendLoginSmsCommand_Implement()
        {
            if (!PhoneNumberHelper.IsPhoneNumberValid(_phoneNumber))
            {
                SetLoginMessage("请输入正确格式的手机号");
                return;
            }
            // 验证码倒计时为过时
            if(IsCheckCodeOutdate(_loginLastSendSmsDate))
            {
                SetLoginMessage("请等一段时间再试发送验证码吧");
                return;
            }
            _loginLastSendSmsDate=DateTime.Now;
            var smsResult = await API.SendSms(new SendSmsRequestVo(PhoneNumber!, "login"));
            if (!smsResult.Success)
            {
                _loginLastSendSmsDate = default;
                BaseResponseDtoHelper.CreateLoginUserEventArgs(smsResult).Raise(Utils.ViewDefines.LoginView);
                return;
            }

            SetLoginMessage("已发送登录验证码");
        }
        
        /// <summary>
        /// Same flow as the login SMS, with the "register" purpose and its own timestamp, so the
        /// two throttles run separately.
        /// </summary>
        private async void SendRegisterSmsCommand_Implement()
        {
            if (!PhoneNumberHelper.IsPhoneNumberValid(_phoneNumber))
            {
                SetLoginMessage("请输入正确格式的手机号");
                return;
            }
            if (IsCheckCodeOutdate(_registerLastSendSmsDate))
            {
                SetLoginMessage("请等一段时间再试发送验证码吧");
                return;
            }
            _registerLastSendSmsDate = DateTime.Now;
            var smsResult = await API.SendSms(new SendSmsRequestVo(PhoneNumber!, "register"));
            if (!smsResult.Success)
            {
                _registerLastSendSmsDate = default;
                BaseResponseDtoHelper.CreateLoginUserEventArgs(smsResult).Raise(Utils.ViewDefines.LoginView);
                return;
            }

            SetLoginMessage("已发送验证码");
        }

        private async void LoginWithPasswordCommand_Implement()
        {
            // LoginHelper does the validation, the request and any failure message; only a true
            // result starts the success flow here.
            if (await LoginHelper.LoginWithPassword(_phoneNumber, _loginPassword))
            {
                LoginSuccessEventActivate();
            }
        }

        private async void LoginWithCheckCodeCommand_Implement()
        {
            if (await LoginHelper.LoginWithCheckCode(_phoneNumber, _loginCheckCode))
            {
                LoginSuccessEventActivate();
            }
        }

        /// <summary>
        /// Resets the display to BeforeScan even when the refresh is then refused. The 10 s
        /// throttle applies, then the current loop is cancelled and its source replaced, so the old
        /// waiter sees the new reference and returns silently.
        /// </summary>
        private async void RefreshQrCodeCommand_Implement()
        {
            LoginState = WeixinLoginState.BeforeScan;

            // 连续刷新验证码约10秒
            if (IsCheckCodeOutdate(_refreshQrCodeLastDate,10.0d))
            {
                SetLoginMessage("请等一段时间再刷新吧");
                return;
            }
            _refreshQrCodeLastDate=DateTime.Now;

            if (_cancelWaitWeixinLoginSource != null)
            {
                _cancelWaitWeixinLoginSource.Cancel();
                _cancelWaitWeixinLoginSource.Dispose();
                _cancelWaitWeixinLoginSource = new(_cancelWeixinLoginWaitingTime);
            }

            var qrCodeResult = await API.GetLoginQrCode(null);
            if (!qrCodeResult.Success)
            {
                // The source has already been replaced, so no loop runs after this failure until
                // the next refresh.
                BaseResponseDtoHelper.CreateLoginUserEventArgs(qrCodeResult).Raise(Utils.ViewDefines.LoginView);
                return;
            }

            _nowWeixinLoginQrCodeUUId = qrCodeResult.UUID;
            WeixinLoginQrCodeUri = new Uri(qrCodeResult.CodeUrl!);

            SetLoginMessage("验证码刷新成功");
            // Same stale-flow guard and state mapping as the constructor's polling.
            var loopSource = _cancelWaitWeixinLoginSource;
            var loginCode = await StartLoopWechatOpenIdLoginSuccessTask();
            if (loopSource != _cancelWaitWeixinLoginSource)
            {
                return;
            }
            if (loginCode == null)
            {
                SetLoginState(WeixinLoginState.Outdate);
            }
            else
            {
                SetLoginState(WeixinLoginState.Ok);
            }
        }

        /// <summary>
        /// Inputs are checked in order (phone, code, password rules, password match) and the first
        /// failure is shown. A successful registration is followed by a password login whose token
        /// and channel are stored before the success flow.
        /// </summary>
        private async void RegisterCommand_Implement()
        {
            var phoneNumber = _phoneNumber!;
            var checkCode = _registerCheckCode!;
            // Computed before the phone number is validated, then passed as the second
            // RegisterRequestVo argument, while the chosen password goes in Password.
            var salt = DisplayNameFormatter.MaskUserName(_phoneNumber!);
            var componentEnvService = ServiceLocator.GetComponentEnvService();
            var channel = componentEnvService.GetCurrentChannel();
            var password1 = _registerPassword1!;
            var password2 = _registerPassword2!;
            if (!PhoneNumberHelper.IsPhoneNumberValid(phoneNumber))
            {
                SetLoginMessage("请输入正确格式的手机号");
                return;
            }
            if (!LoginInputHelper.IsCheckCodeValid(checkCode))
            {
                SetLoginMessage("请输入验证码");
                return;
            }
            if (!LoginInputHelper.IsPasswordValid(password1, out var passwordFailedMessage))
            {
                SetLoginMessage(passwordFailedMessage);
                return;
            }
            if (!string.Equals(password1, password2))
            {
                SetLoginMessage("请确保密码一致");
                return;
            }
            var registerRequest = new RegisterRequestVo(phoneNumber, salt, checkCode, channel)
            {
                Password = password1,
            };
            var registerResultResponse = await API.Register(registerRequest);
            if (!registerResultResponse.Success)
            {
                SetLoginMessage(registerResultResponse.Message!);
                return;
            }
            // The channel is read again for the login, and this second value is the one stored.
            var channel2 = componentEnvService.GetCurrentChannel();
            var loginResultResponse = await API.Login(new LoginRequestVo(phoneNumber, password1, channel2));
            if (!loginResultResponse.Success)
            {
                SetLoginMessage(loginResultResponse.Message!);
                return;
            }

            var userInfo = _storageService.Get<UserInfo>();
            userInfo.Token = loginResultResponse.Token;
            userInfo.LastLoginChannel = channel2;
            _storageService.Upsert(userInfo);

            LoginSuccessEventActivate();
        }


        /// <summary>
        /// Registers the scanned WeChat account against a phone number and then waits for the
        /// server to report the pending scan as logged in. It depends on WeixinOpenId, which the
        /// login poll set when the server answered that the user was not registered.
        /// </summary>
        private async void WeixinRegisterAndAutoLoginCommand_Implement()
        {
            var openId = WeixinOpenId!;
            var phoneNumber = _phoneNumber!;
            var checkCode = _registerWeixinCheckCode!;
            var salt = DisplayNameFormatter.MaskUserName(_phoneNumber!);
            var channel = ServiceLocator.GetComponentEnvService().GetCurrentChannel();

            if (!PhoneNumberHelper.IsPhoneNumberValid(phoneNumber))
            {
                SetLoginMessage("请输入正确格式的手机号");
                return;
            }
            if (!LoginInputHelper.IsCheckCodeValid(checkCode))
            {
                SetLoginMessage("请输入验证码");
                return;
            }

            // The second RegisterRequestVo argument here is the masked name with "w" appended.
            var wxPassword = $"{salt}w";
            var request = new RegisterRequestVo(phoneNumber, wxPassword, checkCode, channel)
            {
                OpenId = openId
            };
            var registerResult = await API.Register(request);
            if (!registerResult.Success)
            {
                SetLoginMessage(registerResult.Message!);
                return;
            }
            if (!string.IsNullOrWhiteSpace(registerResult.Message))
            {
                // Even a successful registration may carry a message, which is shown before
                // polling begins.
                SetLoginMessage(registerResult.Message!);
            }

            // Replaces the source to get a fresh two-minute window and to end any running login
            // poll; that poll's waiter sees the changed reference and returns without touching the
            // state.
            _cancelWaitWeixinLoginSource!.Cancel();
            _cancelWaitWeixinLoginSource.Dispose();
            _cancelWaitWeixinLoginSource = new CancellationTokenSource(_cancelWeixinLoginWaitingTime);
            SetLoginMessage("注册登录信息发送中");

            // Null means the window ran out or the poll threw; either way the user is told the
            // WeChat login has expired.
            var result = await TaskLoopWechatOpenIdLoginSuccess();
            if (result == null)
            {
                SetLoginMessage("微信登录已过期");
                return;
            }
            if (!result.Success)
            {
                SetLoginMessage(registerResult.Message!);
                return;
            }
            var userInfo = _storageService.Get<UserInfo>();
            userInfo.Token = result.Token;
            userInfo.LastLoginChannel = channel;
            // The channel read before registration is the one stored with the new token.
            _storageService.Upsert(userInfo);

            LoginSuccessEventActivate();
        }

        /// <summary>
        /// Lists the field values one per line with CRLF separators.
        /// </summary>
        public override string ToString() => $"_phoneNumber {_phoneNumber}\r\n_loginPassword {_loginPassword}\r\n_registerPassword1 {_registerPassword1}\r\n_registerPassword2 {_registerPassword2}\r\n_loginCheckCode {_loginCheckCode}\r\n_registerCheckCode {_registerCheckCode}\r\nWeixinOpenId {WeixinOpenId}\r\n_weixinLoginQrCodeUri {_weixinLoginQrCodeUri}\r\n_loginState {_loginState}";
    }
}
