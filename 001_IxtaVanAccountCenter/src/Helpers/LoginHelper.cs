/*
 * The password and SMS-code sign-in steps of LoginViewModel, moved here so that they touch no WPF
 * type: check the input, ask the API, and on success store the token, phone number and channel in
 * the stored UserInfo. Messages for the login view go out as LoginUserEventArgs on its token. Each
 * returns true once the user is signed in; LoginViewModel then closes the login window.
 */
using Dorlatra.CyteLor.API;
using Dorlatra.CyteLor.Dto;
using Dorlatra.CyteLor.Vo.User;
using IxtaVan.AccountCenter.Events;
using IxtaVan.Storage.Models;
using ServiceLocation;
using System.Threading.Tasks;

namespace IxtaVan.AccountCenter.Helpers
{
    public static class LoginHelper
    {
        public static async Task<bool> LoginWithPassword(string phoneNumber, string password)
        {
            if (!PhoneNumberHelper.IsPhoneNumberValid(phoneNumber))
            {
                SetLoginMessage("请输入正确格式的手机号");
                return false;
            }
            if (!LoginInputHelper.IsCheckCodeValid(password))
            {
                SetLoginMessage("请输入密码");
                return false;
            }

            var componentEnvService = ServiceLocator.GetComponentEnvService();
            var channel = componentEnvService.GetCurrentChannel();
            var resultResponse = await API.Login(new LoginRequestVo(phoneNumber, password, channel));
            return StoreLogin(resultResponse, resultResponse.Token, phoneNumber, channel);
        }

        public static async Task<bool> LoginWithCheckCode(string phoneNumber, string checkCode)
        {
            if (!PhoneNumberHelper.IsPhoneNumberValid(phoneNumber))
            {
                SetLoginMessage("请输入正确格式的手机号");
                return false;
            }
            if (!LoginInputHelper.IsCheckCodeValid(checkCode))
            {
                SetLoginMessage("请输入验证码");
                return false;
            }

            var componentEnvService = ServiceLocator.GetComponentEnvService();
            var channel = componentEnvService.GetCurrentChannel();
            var resultResponse = await API.PhoneNumberLogin(new PhoneNumberLoginRequestVo(phoneNumber, checkCode, channel));
            return StoreLogin(resultResponse, resultResponse.Token, phoneNumber, channel);
        }

        private static bool StoreLogin(BaseResponseDto resultResponse, string token, string phoneNumber, string channel)
        {
            if (resultResponse.Success)
            {
                var storageService = ServiceLocator.GetStorageService();
                var userInfo = storageService.Get<UserInfo>();
                userInfo.Token = token;
                userInfo.PhoneNumber = phoneNumber;
                userInfo.LastLoginChannel = channel;
                storageService.Upsert(userInfo);

                SetLoginMessage("登录成功");
                return true;
            }
            else
            {
                var uiresponse = BaseResponseDtoHelper.CreateLoginUserEventArgs(resultResponse);
                uiresponse.Raise(Utils.ViewDefines.LoginView);
                return false;
            }
        }

        internal static void SetLoginMessage(string message)
        {
            LoginUserEventArgs loginUserEventArgs = new()
            {
                Type = LoginUserEventArgs.ArgType.Info,
                Content = message,
                Title = "消息",
            };
            loginUserEventArgs.Raise(Utils.ViewDefines.LoginView);
        }
    }
}
