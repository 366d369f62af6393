/*
 * Exposes the web service as static methods, each of which sends one request object to one
 * relative endpoint path and returns the service's response object. Every call goes through the
 * single shared HttpClient field, so that client and its base address serve all concurrent
 * requests alike. The awaitable methods pass the request object to the GetAsync, PostAsync and
 * UploadAsync extensions, which send it and parse the reply into the response type named by the
 * generic argument. The few Sync methods build the query string themselves, block until the reply
 * arrives, and return a failure response object instead of throwing.
 */
using Dorlatra.CyteLor.Common;
using Dorlatra.CyteLor.Dto;
using Dorlatra.CyteLor.Vo;
using System;
using System.ComponentModel;
using System.Net.Http;
using System.Threading.Tasks;
using Dorlatra.CyteLor.Dto.Account;
using Dorlatra.CyteLor.Dto.Draw;
using Dorlatra.CyteLor.Dto.Pay;
using Dorlatra.CyteLor.Dto.Plugins;
using Dorlatra.CyteLor.Dto.Sys;
using Dorlatra.CyteLor.Dto.Test;
using Dorlatra.CyteLor.Dto.User;
using Dorlatra.CyteLor.Dto.VIP;
using Dorlatra.CyteLor.Dto.Wx;
using Dorlatra.CyteLor.Vo.Account;
using Dorlatra.CyteLor.Vo.Draw;
using Dorlatra.CyteLor.Vo.Pay;
using Dorlatra.CyteLor.Vo.Plugins;
using Dorlatra.CyteLor.Vo.Sys;
using Dorlatra.CyteLor.Vo.Test;
using Dorlatra.CyteLor.Vo.User;
using Dorlatra.CyteLor.Vo.VIP;
using Dorlatra.CyteLor.Vo.Wx;
using Dorlatra.CyteLor.Extensions;

namespace Dorlatra.CyteLor.API
{
    [Description("你知道吗，有些东西我们是用DEBUG来做的，所以永远也无法编译进元数据里面去。")]
    public static partial class API
    {
        /// <summary>
        /// Shared by every method in the class. Each method dereferences it without a null check,
        /// so it must be set before the first call. Because every endpoint path here is relative,
        /// it also needs a BaseAddress.
        /// </summary>
        private static HttpClient Client;

        #region Account

        public static async Task<GetAccountCoinResponseDto> GetAccountCoin(GetAccountCoinRequestVo vo)
        {
            // The request object goes to the PostAsync extension, and the generic argument picks
            // the type the reply is parsed into. There is no catch here, so anything the extension
            // throws reaches the caller unchanged.
            var result = await Client.PostAsync<GetAccountCoinResponseDto>("api/account/getAccountCoin", vo);
            return result;
        }

        #endregion


        #region Draw

        public static async Task<BuyDrawPackageResponseDto> BuyDrawPackage(BuyDrawPackageRequestVo vo)
        {
            var result = await Client.PostAsync<BuyDrawPackageResponseDto>("api/draw/buyDrawPackage", vo);
            return result;
        }

        public static async Task<GetDrawPackageListResponseDto> GetDrawPackageList(GetDrawPackageListRequestVo vo)
        {
            // Package lists are fetched with GetAsync, which is handed the whole request object to
            // encode.
            var result = await Client.GetAsync<GetDrawPackageListResponseDto>("api/draw/getDrawPackageList", vo);
            return result;
        }

        public static async Task<GetUserTotalResponseDto> DrawGetUserTotal(GetUserTotalRequestVo vo)
        {
            var result = await Client.GetAsync<GetUserTotalResponseDto>("api/draw/getUserTotal", vo);
            return result;
        }

        public static async Task<QueryTaskResponseDto> DrawQueryTask(QueryTaskRequestVo vo)
        {
            // Polling a draw task uses POST like the other draw actions, so the request object
            // travels through PostAsync rather than GetAsync.
            var result = await Client.PostAsync<QueryTaskResponseDto>("api/draw/queryTask", vo);
            return result;
        }

        public static async Task<SubmitActionResponseDto> DrawSubmitAction(SubmitActionRequestVo vo)
        {
            // Submits an action on an existing draw task; the reply type is separate from the one
            // DrawSubmitImagine uses.
            var result = await Client.PostAsync<SubmitActionResponseDto>("api/draw/submitAction", vo);
            return result;
        }

        public static async Task<SubmitImagineResponseDto> DrawSubmitImagine(SubmitImagineRequestVo vo)
        {
            var result = await Client.PostAsync<SubmitImagineResponseDto>("api/draw/submitImagine", vo);
            return result;
        }

        #endregion

        #region Pay

        public static async Task<CreateCoinPayOrderResponseDto> CreateCoinPayOrder(CreateCoinPayOrderRequestVo vo)
        {
            // Creating an order goes by POST; the order's state is read back later through
            // GetPayOrderState.
            var result = await Client.PostAsync<CreateCoinPayOrderResponseDto>("api/pay/createCoinPayOrder", vo);
            return result;
        }

        public static async Task<CreateMemberPayOrderResponseDto> CreateMemberPayOrder(CreateMemberPayOrderRequestVo vo)
        {
            var result = await Client.PostAsync<CreateMemberPayOrderResponseDto>("api/pay/createMemberPayOrder", vo);
            return result;
        }

        public static async Task<GetPayOrderStateResponseDto> GetPayOrderState(GetPayOrderStateRequestVo vo)
        {
            // Order state is read with GET, so it can be polled by sending the same request object
            // again.
            var result = await Client.GetAsync<GetPayOrderStateResponseDto>("api/pay/getPayOrderState", vo);
            return result;
        }

        public static async Task<GetUserOrderStateResponseDto> GetUserOrderState(GetUserOrderStateRequestVo vo)
        {
            var result = await Client.GetAsync<GetUserOrderStateResponseDto>("api/pay/getUserOrderState", vo);
            return result;
        }

        #endregion

        #region Plugins

        public static async Task<GetCommonPluginsResponseDto> AddPlugin(GetCommonPluginsRequestVo vo)
        {
            // Reuses the common-plugins request and response types with a GET, so its result has
            // the same shape as GetCommonPlugins.
            var result = await Client.GetAsync<GetCommonPluginsResponseDto>("api/plugins/addPlugin", vo);
            return result;
        }

        public static async Task<AddSoftwareResponseDto> AddSoftware(AddSoftwareRequestVo vo)
        {
            // Software records are sent by POST, while the package file itself goes through
            // UploadSoftwarePackage.
            var result = await Client.PostAsync<AddSoftwareResponseDto>("api/plugins/addSoftware", vo);
            return result;
        }

        public static async Task<GetChannelLatestVersionResponseDto> GetChannelLatestVersion(
            GetChannelLatestVersionRequestVo vo)
        {
            var result =
                await Client.GetAsync<GetChannelLatestVersionResponseDto>("api/plugins/getChannelLatestVersion", vo);
            return result;
        }
        public static async Task<GetChannelPluginsResponseDto> GetChannelPlugins(GetChannelPluginsRequestVo vo)
        {
            var result = await Client.GetAsync<GetChannelPluginsResponseDto>("api/plugins/getChannelPlugins", vo);
            return result;
        }

        /// <summary>
        /// Blocking counterpart of GetChannelPlugins for callers that cannot await. It sends
        /// ChannelCode as the only query parameter. It never throws: on any failure it returns a
        /// response object with Success false, Code FAILURE and the exception text in Message.
        /// </summary>
        public static GetChannelPluginsResponseDto GetChannelPluginsSync(GetChannelPluginsRequestVo vo)
        {
            try
            {
                // ChannelCode is inserted as its string form, unescaped. A null value becomes an
                // empty string in the interpolation, giving a query that ends in channelCode= with
                // nothing after it.
                string uri = $"api/plugins/getChannelPlugins?channelCode={vo.ChannelCode}";
                using (var request = new HttpRequestMessage(HttpMethod.Get, uri))

                // GetAwaiter().GetResult() blocks the calling thread until the reply arrives. It
                // rethrows the original exception rather than wrapping it in an
                // AggregateException, so the catch below sees the real cause.
                using (var response = Client.SendAsync(request).GetAwaiter().GetResult())
                {
                    // A non-2xx status throws HttpRequestException here, so an error body is never
                    // parsed as the response type; that case also ends in the catch.
                    response.EnsureSuccessStatusCode();
                    string buffer = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    // ToPojo turns the body text into the response type; if it throws, the catch
                    // converts that into a failure result as well.
                    return buffer.ToPojo<GetChannelPluginsResponseDto>();
                }
            }
            catch (Exception e)
            {
                // e.ToString() includes the exception type and stack trace, not just the message,
                // so Message carries the full cause.
                return new GetChannelPluginsResponseDto() { Message = e.ToString(), Success = false, Code = ResultCode.FAILURE };
            }
        }


        public static async Task<GetCommonPluginsResponseDto> GetCommonPlugins(GetCommonPluginsRequestVo vo)
        {
            var result = await Client.GetAsync<GetCommonPluginsResponseDto>("api/plugins/getCommonPlugins", vo);
            return result;
        }

        public static async Task<GetComponentsResponseDto> GetComponents(GetComponentsRequestVo vo)
        {
            var result = await Client.GetAsync<GetComponentsResponseDto>("api/plugins/getComponents", vo);
            return result;
        }

        public static async Task<GetComponentsListResponseDto> GetComponentsList(GetComponentsListRequestVo vo)
        {
            var result = await Client.GetAsync<GetComponentsListResponseDto>("api/plugins/getComponentsList", vo);
            return result;
        }

        public static async Task<GetPluginByAliasResponseDto> GetPluginByAlias(GetPluginByAliasRequestVo vo)
        {
            var result = await Client.GetAsync<GetPluginByAliasResponseDto>("api/plugins/getPluginByAlias", vo);
            return result;
        }

        /// <summary>
        /// 同步API：根据插件Id获取插件信息
        /// </summary>
        /// <param name="vo">请求参数</param>
        public static GetPluginByIdResponseDto GetPluginByIdSync(GetPluginByIdRequestVo vo)
        {
            try
            {
                // Same blocking pattern as GetChannelPluginsSync, keyed by PluginId. GetPluginById
                // at the end of the class is the awaitable form of the same endpoint.
                string uri = $"api/plugins/getPluginById?pluginId={vo.PluginId}";
                using (var request = new HttpRequestMessage(HttpMethod.Get, uri))

                using (var response = Client.SendAsync(request).GetAwaiter().GetResult())
                {
                    response.EnsureSuccessStatusCode();
                    string buffer = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    return buffer.ToPojo<GetPluginByIdResponseDto>();
                }
            }
            catch (Exception e)
            {
                return new GetPluginByIdResponseDto() { Code = ResultCode.FAILURE, Success = false, Message = e.ToString() };
            }
        }

        public static async Task<GetProPluginsListResponseDto> GetProPluginsList(GetProPluginsListRequestVo vo)
        {
            var result = await Client.GetAsync<GetProPluginsListResponseDto>("api/plugins/getProPluginsList", vo);
            return result;
        }

        public static async Task<GetUserAvailablePluginsResponseDto> GetUserAvailablePlugins(
            GetUserAvailablePluginsRequestVo vo)
        {
            var result = await Client.GetAsync<GetUserAvailablePluginsResponseDto>
                ("api/plugins/getUserAvailablePlugins", vo);
            return result;
        }

        public static async Task<GetUserPluginsResponseDto> GetUserPlugins(GetUserPluginsRequestVo vo)
        {
            var result = await Client.GetAsync<GetUserPluginsResponseDto>("api/plugins/getUserPlugins", vo);
            return result;
        }

        public static async Task<UploadIconResponseDto> UploadIcon(UploadIconRequestVo vo)
        {
            string uri = "api/plugins/uploadIcon";
            // Only vo.File is handed to UploadAsync; any other property of the request object is
            // not sent. The plugin-file and user uploads below work the same way.
            var result = await Client.UploadAsync<UploadIconResponseDto>(uri, vo.File);
            return result;
        }

        public static async Task<UploadPluginFileResponseDto> UploadPluginFile(UploadPluginFileRequestVo vo)
        {
            string uri = "api/plugins/uploadPluginFile";
            var result = await Client.UploadAsync<UploadPluginFileResponseDto>(uri, vo.File);
            return result;
        }

        public static async Task<UploadSoftwarePackageResponseDto> UploadSoftwarePackage(
            UploadSoftwarePackageRequestVo vo)
        {
            // Unlike the icon and plugin-file uploads, the software package is sent through
            // PostAsync with the whole request object, not through UploadAsync.
            var result = await Client.PostAsync<UploadSoftwarePackageResponseDto>
                ("api/plugins/uploadSoftwarePackage", vo);
            return result;
        }

        #endregion

        #region Sys

        public static async Task<AddInstallInfoResponseDto> AddInstallInfo(AddInstallInfoRequestVo vo)
        {
            var result = await Client.GetAsync<AddInstallInfoResponseDto>("api/sys/addInstallInfo", vo);
            return result;
        }

        /// <summary>
        /// Blocking twin of AddInstallInfo, with the same catch-all failure result as the other
        /// Sync methods.
        /// </summary>
        public static AddInstallInfoResponseDto AddInstallInfoSync(AddInstallInfoRequestVo vo)
        {
            try
            {
                // The macAddress parameter is filled from DeviceCode, and all three values are
                // inserted as they stand. For example, DeviceCode A1, ChannelCode c and Version 2
                // give api/sys/addInstallInfo?macAddress=A1&channelCode=c&version=2.
                string uri =
                    $"api/sys/addInstallInfo?macAddress={vo.DeviceCode}&channelCode={vo.ChannelCode}&version={vo.Version}";
                using (var request = new HttpRequestMessage(HttpMethod.Get, uri))
                using (var response = Client.SendAsync(request).GetAwaiter().GetResult())
                {
                    response.EnsureSuccessStatusCode();
                    string buffer = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    return buffer.ToPojo<AddInstallInfoResponseDto>();
                }
            }
            catch (Exception e)
            {
                return new AddInstallInfoResponseDto() { Message = e.ToString(), Success = false, Code = ResultCode.FAILURE };
            }
        }

        #endregion

        #region Test

        public static async Task<FooResponseDto> GetUserInfo(FooRequestVo vo)
        {
            // Shares its endpoint with the GetUserInfo overload further down. The compiler picks
            // between them by request type, FooRequestVo here, and each parses the reply into its
            // own response type.
            var result = await Client.GetAsync<FooResponseDto>("api/user/getUserInfo", vo);
            return result;
        }

        #endregion

        #region User

        public static async Task<ModifyAvatarResponseDto> ModifyAvatar(ModifyAvatarRequestVo vo)
        {
            // Profile changes such as the avatar and user name go through GetAsync, not
            // PostAsync; the password change below is posted, so the passwords stay out of the URL.
            var result = await Client.GetAsync<ModifyAvatarResponseDto>("api/user/modifyAvatar", vo);
            return result;
        }

        public static async Task<ModifyPasswordRequestDto> ModifyPassword(ModifyPasswordRequestVo vo)
        {
            var result = await Client.PostAsync<ModifyPasswordRequestDto>("api/user/modifyPassword", vo);
            return result;
        }

        public static async Task<ModifyUserNameResponseDto> ModifyUserName(ModifyUserNameRequestVo vo)
        {
            var result = await Client.GetAsync<ModifyUserNameResponseDto>("api/user/modifyUserName", vo);
            return result;
        }

        public static async Task<PhoneNumberLoginRequestDto> PhoneNumberLogin(PhoneNumberLoginRequestVo vo)
        {
            var result = await Client.GetAsync<PhoneNumberLoginRequestDto>("api/user/phoneNumberLogin", vo);
            return result;
        }

        public static async Task<RegisterResponseDto> Register(RegisterRequestVo vo)
        {
            // Registration is sent by POST, unlike the login and profile calls around it.
            var result = await Client.PostAsync<RegisterResponseDto>("api/user/register", vo);
            return result;
        }

        public static async Task<UploadResponseDto> Upload(UploadRequestVo vo)
        {
            string uri = "api/user/upload";
            // As with the plugin uploads, only the File property reaches the server.
            var result = await Client.UploadAsync<UploadResponseDto>(uri, vo.File);
            return result;
        }

        #endregion

        #region VIP

        /// <summary>
        /// 获取算力充值套餐列表
        /// </summary>
        public static async Task<GetCoinPackageListResponseDto> GetCoinPackageList(GetCoinPackageListRequestVo vo)
        {
            // Plan lists and member details in this region are read-only GETs; only RedeemVip
            // below uses POST.
            var result = await Client.GetAsync<GetCoinPackageListResponseDto>("api/vip/getCoinPackageList", vo);
            return result;
        }

        /// <summary>
        /// 获取会员详情
        /// </summary>
        public static async Task<GetMemberInfoResponseDto> GetMemberInfo(GetMemberInfoRequestVo vo)
        {
            var result = await Client.GetAsync<GetMemberInfoResponseDto>("api/vip/getMemberInfo", vo);
            return result;
        }

        /// <summary>
        /// 获取VIP会员信息列表
        /// </summary>
        public static async Task<GetVIPListResponseDto> GetVIPList(GetVIPListRequestVo vo)
        {
            var result = await Client.GetAsync<GetVIPListResponseDto>("api/vip/getVIPList", vo);
            return result;
        }

        /// <summary>
        /// 会员兑换码兑换
        /// </summary>
        public static async Task<RedeemVipResponseDto> RedeemVip(RedeemVipRequestVo vo)
        {
            // Redemption posts the request object, so the code it carries travels through
            // PostAsync.
            var result = await Client.PostAsync<RedeemVipResponseDto>("api/vip/redeemVip", vo);
            return result;
        }

        #endregion

        #region Wx

        /// <summary>
        /// 获取微信登录二维码图片链接
        /// </summary>
        public static async Task<GetLoginQrCodeResponseDto> GetLoginQrCode(GetLoginQrCodeRequestVo vo = null)
        {
            // vo may be left out, in which case null is passed to GetAsync as the request object.
            var result = await Client.GetAsync<GetLoginQrCodeResponseDto>("api/wx/getLoginQrCode", vo);
            return result;
        }

        /// <summary>
        /// 用户关注微信公众号时根据token获取openId，或用户使用微信扫码登录时根据获取信息获取openId
        /// </summary>
        public static async Task<WechatOpenIdLoginResponseDto> WechatOpenIdLogin(WechatOpenIdLoginRequestVo vo)
        {
            // The reply type carries the login result tied to the WeChat openId, reached through
            // the same GetAsync path as the QR-code request.
            var result = await Client.GetAsync<WechatOpenIdLoginResponseDto>("api/wx/wechatOpenIdLogin", vo);
            return result;
        }

        public static async Task<SendSmsRequestDto> SendSms(SendSmsRequestVo vo)
        {
            // Sits in the Wx region but calls the user route api/user/sendSms by POST.
            var result = await Client.PostAsync<SendSmsRequestDto>("api/user/sendSms", vo);
            return result;
        }

        public static async Task<GetUserInfoResponseDto> GetUserInfo(GetUserInfoRequestVo vo)
        {
            // Overload of GetUserInfo chosen when a GetUserInfoRequestVo is passed. It hits the
            // same path as the FooRequestVo version but parses the reply into
            // GetUserInfoResponseDto.
            var result = await Client.GetAsync<GetUserInfoResponseDto>("api/user/getUserInfo", vo);
            return result;
        }

        public static async Task<LoginResponseDto> Login(LoginRequestVo vo)
        {
            // Password login uses PostAsync, so the password stays out of the URL, while the
            // phone-number variant is PhoneNumberLogin above.
            var result = await Client.PostAsync<LoginResponseDto>("api/user/login", vo);
            return result;
        }
        
        public static async Task<GetPluginByIdResponseDto> GetPluginById(GetPluginByIdRequestVo vo)
        {
            // Awaitable form of GetPluginByIdSync. Unlike that method it has no catch, so anything
            // the GetAsync extension throws reaches the caller.
            var result = await Client.GetAsync<GetPluginByIdResponseDto>("api/plugins/getPluginById", vo);
            return result;
        }
        #endregion
    }
}
