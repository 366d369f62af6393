/*
 * Static async wrappers around the service's user, VIP, payment and plugin endpoints, all sending
 * through one shared httpClient that is declared elsewhere in this partial class. Each method
 * builds an HttpRequestMessage for a relative path, adds a JSON body, a multipart form or a Bearer
 * authorization header, and sends it. It then requires a success status and turns the response
 * text into its result type with ToPojo. No method lets an exception escape: every failure,
 * including a non-2xx status, becomes a result object with Code set to FAILURE and Success false.
 * The calls share no state besides the client, so their order is free.
 */
using Dorlatra.CyteLor.Dto.Experts;
using Dorlatra.CyteLor.Dto.FaceToFace;
using Dorlatra.CyteLor.Dto.History;
using Dorlatra.CyteLor.Dto.Pay;
using Dorlatra.CyteLor.Dto.PdfConvert;
using Dorlatra.CyteLor.Dto.Plugins;
using Dorlatra.CyteLor.Dto.Questions;
using Dorlatra.CyteLor.Dto.VIP;
using Dorlatra.CyteLor.Extensions;
using Dorlatra.CyteLor.Helpers;
using Dorlatra.CyteLor.Properties;
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Dto_User = Dorlatra.CyteLor.Dto.User;
using Vo_Experts = Dorlatra.CyteLor.Vo.Experts;
using Vo_FaceToFace = Dorlatra.CyteLor.Vo.FaceToFace;
using Vo_History = Dorlatra.CyteLor.Vo.History;
using vo_PdfConvert = Dorlatra.CyteLor.Vo.PdfConvert;
using vo_Pay = Dorlatra.CyteLor.Vo.Pay;
using vo_Plguins = Dorlatra.CyteLor.Vo.Plugins;
using vo_Questions = Dorlatra.CyteLor.Vo.Questions;
using vo_User = Dorlatra.CyteLor.Vo.User;
using Vo_VIP = Dorlatra.CyteLor.Vo.VIP;

namespace Dorlatra.CyteLor.API
{
    [Description("你知道吗，有些东西我们是用DEBUG来做的，所以永远也无法编译进元数据里面去。")]
    public static partial class API
    {
        /// <summary>
        /// 用户登录
        /// </summary>
        /// <returns></returns>
        public static async Task<Dto_User.LoginResponseDto> LoginAsync(vo_User.LoginRequestVo vo)
        {
            // Argument checks and serialization also sit inside the try, so the caller always
            // receives a LoginResponseDto and never an exception.
            try
            {
                string requestURL = "api/user/login";
                // The path is relative, so the shared client must have a base address; without one
                // SendAsync throws, and the catch turns that into a failure result.
                var request = new HttpRequestMessage(HttpMethod.Post, requestURL);
                // The request object is serialized to JSON and sent with media type
                // application/json; no Authorization header is attached, so this call uses no
                // token.
                var content = new StringContent(JsonExtension.ToJson(vo), null, "application/json")
                                .Normalize();
                request.Content = content;
                var response = await httpClient.SendAsync(request);
                // A non-2xx status throws HttpRequestException here, so the failure path also
                // covers server rejections, not only network errors.
                response.EnsureSuccessStatusCode();
                var responseContent = await response.Content.ReadAsStringAsync();
                return responseContent.ToPojo<Dto_User.LoginResponseDto>();
            }
            catch (Exception ex)
            {
                // ex.ToString() puts the exception type, message and stack trace into Message, so
                // callers get the full details rather than a short text.
                return new Dto_User.LoginResponseDto { Code = Common.ResultCode.FAILURE, Success = false, Message = ex.ToString() };
            }
        }


        /// <summary>
        /// 获取用户信息
        /// </summary>
        /// <returns></returns>
        public static async Task<Dto_User.GetUserInfoResponseDto> GetUserInfoAsync(vo_User.GetUserInfoRequestVo vo)
        {
            try
            {
                // A null token is rejected before any network traffic, and the catch below turns
                // it into a failure whose Message contains this text; an empty string is not
                // checked and is still sent.
                if (vo.Token == null) throw new Exception("token 为空");
                var requestURL = "api/user/getUserInfo";
                var request = new HttpRequestMessage(HttpMethod.Get, requestURL);
                // The header becomes the Bearer scheme followed by whatever TokenHelper.AddBearer
                // returns for the token.
                var bearerToken = TokenHelper.AddBearer(vo.Token);
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", bearerToken);
                var response = await httpClient.SendAsync(request);
                response.EnsureSuccessStatusCode();
                var responseContent = await response.Content.ReadAsStringAsync();
                return responseContent.ToPojo<Dto_User.GetUserInfoResponseDto>();
            }
            catch (Exception ex)
            {
                return new Dto_User.GetUserInfoResponseDto { Code = Common.ResultCode.FAILURE, Success = false, Message = ex.ToString() };
            }
        }

        /// <summary>
        /// 修改账号密码
        /// </summary>
        public static async Task<Dto_User.ModifyPasswordRequestDto> ModifyPasswordAsync(vo_User.ModifyPasswordRequestVo vo)
        {
            try
            {
                // No Authorization header is set on this request; everything the server receives
                // is in the serialized JSON body.
                string requestURL = "api/user/modifyPassword";
                var request = new HttpRequestMessage(HttpMethod.Post, requestURL);
                var content = new StringContent(JsonExtension.ToJson(vo), null, "application/json")
                                .Normalize();
                request.Content = content;
                var response = await httpClient.SendAsync(request);
                response.EnsureSuccessStatusCode();
                var responseContent = await response.Content.ReadAsStringAsync();
                // The success path and the failure path return the same ModifyPasswordRequestDto
                // type, so callers check Success or Code instead of catching.
                return responseContent.ToPojo<Dto_User.ModifyPasswordRequestDto>();
            }
            catch (Exception ex)
            {
                return new Dto_User.ModifyPasswordRequestDto { Code = Common.ResultCode.FAILURE, Success = false, Message = ex.ToString() };
            }
        }

        /// <summary>
        /// 修补账号的头像
        /// </summary>
        /// <param name="vo"></param>
        /// <returns></returns>
        public static async Task<Dto_User.ModifyAvatarResponseDto> ModifyAvatarAsync(vo_User.ModifyAvatarRequestVo vo)
        {
            try
            {
                string requestURL = "api/user/modifyAvatar";
                var bearerToken = TokenHelper.AddBearer(vo.Token);
                string avatarUrl = vo.AvatarUrl;

                var request = new HttpRequestMessage(HttpMethod.Post, requestURL);

                // The avatar URL goes out as a multipart form field named avatarUrl rather than as
                // JSON.
                var content = new MultipartFormDataContent();
                // StringContent throws ArgumentNullException for a null string, so a missing
                // AvatarUrl ends as a failure result before any request is sent.
                content.Add(new StringContent(avatarUrl), "avatarUrl");
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", bearerToken);
                request.Content = content;
                var response = await httpClient.SendAsync(request);
                response.EnsureSuccessStatusCode();
                var responseContent = await response.Content.ReadAsStringAsync();
                return responseContent.ToPojo<Dto_User.ModifyAvatarResponseDto>();
            }
            catch (Exception ex)
            {
                return new Dto_User.ModifyAvatarResponseDto { Code = Common.ResultCode.FAILURE, Success = false, Message = ex.ToString() };
            }
        }

        /// <summary>
        /// 获取VIP列表
        /// </summary>
        /// <param name="vo"></param>
        /// <returns></returns>
        public static async Task<GetVIPListResponseDto> GetVIPListAsync(Vo_VIP.GetVIPListRequestVo vo)
        {
            try
            {
                // Only null is rejected here; an empty token passes through to the header.
                if (vo.Token == null) throw new Exception("token 为空");
                string requestURL = "api/vip/getVipList";

                var request = new HttpRequestMessage(HttpMethod.Get, requestURL);

                var bearerToken = TokenHelper.AddBearer(vo.Token);
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", bearerToken);

                var response = await httpClient.SendAsync(request);
                response.EnsureSuccessStatusCode();
                var responseContent = await response.Content.ReadAsStringAsync();
                return responseContent.ToPojo<GetVIPListResponseDto>();
            }
            catch (HttpRequestException)
            {
                // HttpRequestException comes both from network failures and from
                // EnsureSuccessStatusCode, so an error status such as 401 or 500 also gets this
                // fixed message, and the status code is not reported.
                return new GetVIPListResponseDto { Code = Common.ResultCode.FAILURE, Success = false, Message = "可能因为网络问题导致请求失败" };
            }
            catch (Exception ex)
            {
                // Any other exception, such as the null-token one above, keeps its full ToString
                // text.
                return new GetVIPListResponseDto { Code = Common.ResultCode.FAILURE, Success = false, Message = ex.ToString() };
            }
        }

        /// <summary>
        /// 获取用户订单状态-用于小程序
        /// </summary>
        /// <param name="vo"></param>
        /// <returns></returns>
        public static async Task<GetUserOrderStateResponseDto> GetUserOrderStateAsync(vo_Pay.GetUserOrderStateRequestVo vo)
        {
            try
            {
                // For OrderId 123 the path becomes api/pay/getUserOrderState?orderId=123. A null
                // OrderId concatenates as empty, so the path then ends in orderId= with no value.
                string requestURL = "api/pay/getUserOrderState?orderId=" + vo.OrderId;
                var request = new HttpRequestMessage(HttpMethod.Get, requestURL);

                // There is no null-token check in this method, so what happens with a null token
                // depends on TokenHelper.AddBearer.
                var bearerToken = TokenHelper.AddBearer(vo.Token);
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", bearerToken);

                var response = await httpClient.SendAsync(request);
                response.EnsureSuccessStatusCode();
                var responseContent = await response.Content.ReadAsStringAsync();
                return responseContent.ToPojo<GetUserOrderStateResponseDto>();
            }
            catch (HttpRequestException)
            {
                // As in GetVIPListAsync, both network errors and error statuses land here with the
                // same fixed message.
                return new GetUserOrderStateResponseDto { Code = Common.ResultCode.FAILURE, Success = false, Message = "可能因为网络问题导致请求失败" };
            }
            catch (Exception ex)
            {
                return new GetUserOrderStateResponseDto { Code = Common.ResultCode.FAILURE, Success = false, Message = ex.ToString() };
            }
        }
        /// <summary>
        /// 获取用户最近使用插件
        /// </summary>
        /// <param name="vo"></param>
        /// <returns></returns>
        public static async Task<GetUserPluginsResponseDto> GetUserPluginsAsync(vo_Plguins.GetUserPluginsRequestVo vo)
        {
            try
            {
                // The path carries no parameters, so the returned plugins are chosen by the Bearer
                // token alone.
                string requestURL = "api/plugins/getUserPlugins";
                var request = new HttpRequestMessage(HttpMethod.Get, requestURL);

                var bearerToken = TokenHelper.AddBearer(vo.Token);
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", bearerToken);

                var response = await httpClient.SendAsync(request);
                response.EnsureSuccessStatusCode();
                var responseContent = await response.Content.ReadAsStringAsync();
                return responseContent.ToPojo<GetUserPluginsResponseDto>();
            }
            catch (Exception ex)
            {
                // Only the general catch exists here, so a network failure reports the full
                // exception text instead of the fixed message used by GetVIPListAsync and
                // GetUserOrderStateAsync.
                return new GetUserPluginsResponseDto { Code = Common.ResultCode.FAILURE, Message = ex.ToString(), Success = false };
            }
        }
    }
}
