/*
 * Opens the account-area dialogs and keeps the stored UserInfo in step with the online account
 * service. The account-info paths read the stored profile and ask API.GetUserInfo whether its
 * token still works. Then, on the UI dispatcher, they either copy name, UID and avatar back into
 * storage, announce the login on the event bus and show AccountInfoView, or fall back to an error
 * event or a LoginView. Every LoginView opened here gets a callback into OpenAccountInfoWindow, so
 * a finished login leads straight to the account panel. Window, storage and event-bus services all
 * come from ServiceLocator.
 */
using IxtaVan.Core;
using IxtaVan.AccountCenter.Events;
using IxtaVan.AccountCenter.ViewModels;
using System;
using System.Windows;
using System.Windows.Threading;
using IxtaVan.Core.Services;
using IxtaVan.AccountCenter.Views;
using IxtaVan.Storage;
using IxtaVan.Storage.Models;
using ServiceLocation;
using Dorlatra.CyteLor.API;
using Dorlatra.CyteLor.Vo.User;

namespace IxtaVan.AccountCenter.Helpers

{
    /// <summary>
    /// 窗体助手类
    /// </summary>
    public class WindowHelper
    {
        /// <summary>
        /// 异步打开账户信息窗口
        /// </summary>
        async internal static void OpenAccountInfoWindow()
        {
            var windowService = ServiceLocator.GetWindowService();
            var storageService = ServiceLocator.GetStorageService();
            // The token checked below comes from this stored profile, so a new login only counts
            // here once it has been stored.
            var model = storageService.Get<UserInfo>();
            //验证有没有过期
            var response=await API.GetUserInfo(new GetUserInfoRequestVo(model.Token));
            // WPF views must be created on the dispatcher thread. Invoke runs the whole block
            // there synchronously, whichever thread the await resumed on.
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (response.Success)
                {
                    model.Name = response.UserName;
                    model.UID = response.UID;
                    model.ImageUrl = response.Avatar;
                    // The profile is stored before the Login message and the dialog, so anything
                    // that reads it afterwards sees the refreshed name, UID and avatar.
                    storageService.Upsert(model);//更新本地缓存                                    
                    //将信息推送到登录消息队列里面。
                    ServiceLocator.GetEventBus().Send<string>("Login", "xmlribbon");
                    //打开账户信息面板
                    var v = new AccountInfoView(new AccountInfoViewModel(response));
                    windowService.CreateDialog(v);
                }
                else
                {
                    // On failure no dialog opens. The error, with the service's message appended,
                    // is raised as an AccountInfoEventArgs on a fixed token, and only listeners
                    // registered with that same string receive it.
                    AccountInfoEventArgs eventArgs = new AccountInfoEventArgs();
                    eventArgs.Content = $"打开用户信息面板出现了错误 {response.Message}";
                    eventArgs.Title = "打开遇到了错误";
                    eventArgs.Type = AccountInfoEventArgs.ArgType.Error;
                    eventArgs.Raise(Utils.ViewDefines.LoginView);
                }
            }
           );

        }
        /// <summary>
        /// 打开登录窗口
        /// </summary>
        async public static void OpenLoginWindow()
        {
            // Nothing is awaited here, so the method runs to completion synchronously.
            Application.Current.Dispatcher.Invoke(() =>
            {
                var windowService = ServiceLocator.GetWindowService();
                var v = new LoginView(() => { OpenAccountInfoWindow(); });

                windowService.CreateDialog(v);
            }
          );
        }
        /// <summary>
        /// 使用本地令牌打开账户信息窗体
        /// </summary>
        async public static void OpenAccountInfoWindowWithToken(string initPage=null)
        {
            try
            {
                IWindowService windowService = ServiceLocator.GetWindowService();
                IStorageService storageService = ServiceLocator.GetStorageService();
                IComponentEnvService componentEnvService = ServiceLocator.GetComponentEnvService();
                //查看本地用户信息是否存在
                var model = storageService.Get<UserInfo>();
                var token = model.Token;
                //这里需要做登陆渠道比较，如果登陆的时候和现在打开的渠道不一样，就需要微信重新登陆,这里需要正式，因为涉及到微信的渠道问题
                var cchannel = componentEnvService.GetCurrentChannel();
                // The match ignores case, so "Web" and "web" count as the same channel, and two
                // nulls also match. Any mismatch opens LoginView at once and skips the token
                // check.
                if (!string.Equals(model.LastLoginChannel,cchannel,StringComparison.OrdinalIgnoreCase))
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        var v = new LoginView(() => { OpenAccountInfoWindow(); });
                        windowService.CreateDialog(v);
                    });
                    return;
                }
                //验证有没有过期
                var response = await API.GetUserInfo(new GetUserInfoRequestVo(token));
                //这里要更新数据库里的用户信息,因为userinfo窗体有用本地数据库数据信息。
                Application.Current.Dispatcher.Invoke(() =>
                {
                    if (response.Success)
                    {
                        model.Name = response.UserName;
                        model.UID = response.UID;
                        model.ImageUrl = response.Avatar;
                       
                        storageService.Upsert(model);//更新本地缓存
                        //将信息推送到登录消息队列里面。
                        ServiceLocator.GetEventBus().Send<string>("Login", "xmlribbon");
                        var v = new AccountInfoView(new AccountInfoViewModel(response));
                        //看具体跳转页面
                        if (!string.IsNullOrWhiteSpace(initPage))
                        {                           
                            v.PART_ShellView.SetContent(initPage);
                        }
                        //打开账户信息面板
                        windowService.CreateDialog(v);                       
                    }
                    else
                    {//都没有登陆成功，还是要打开登陆窗口
                        var v = new LoginView(() => { OpenAccountInfoWindow(); });

                        windowService.CreateDialog(v);                      
                    }
                }

               );

            }
            catch (Exception ex)
            {
                // The try also covers the awaited call and the Invoke block, because Invoke
                // rethrows on the caller. If the stored profile is null, for example, reading
                // Token ends here as a logged exception.
                Logger.Error(ex.ToString());
            }        
           
          

        }
        /// <summary>
        /// 打开兑换窗体
        /// </summary>
        public static void OpenRedeemWindow()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                var redeemWindow = new IxtaVan.AccountCenter.Windows.PayProWindow();
                // Show opens the window modeless and returns at once. It bypasses the window
                // service that the other dialogs go through.
                redeemWindow.Show();

            }
             );
        }
        //打开找回密码窗口
        internal static void OpenForgotPasswordWindow()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                var windowService = ServiceLocator.GetWindowService();
                var storageService = ServiceLocator.GetStorageService();
                var model = storageService.Get<UserInfo>();
                IxtaVan.AccountCenter.Views.Login.ForgotPassword.ShellView forgotPasswordPage = new IxtaVan.AccountCenter.Views.Login.ForgotPassword.ShellView  ();
                // The phone number is prefilled from the stored profile, and the view model is
                // attached before CreateDialog, so the page opens already bound.
                forgotPasswordPage.DataContext = new ForgotPasswordViewModel2 {
                    PhoneNumber = model.PhoneNumber,
                }; 

                windowService.CreateDialog(forgotPasswordPage); 

            }
          );
        }

    }
}
