/*
 * Wraps each service endpoint in one static async call that builds a GET request on a relative
 * path, adds the caller's token as a Bearer authorization header where needed, sends it through
 * the shared _httpClient, and turns the JSON body into the matching response DTO. No method lets
 * an exception escape: every failure becomes a DTO with Code FAILURE, Success false and a message.
 * The methods share no state but the client, so they may be called in any order. The login QR call
 * is the only one that needs no token.
 */
using Dorlatra.CyteLor.Common;
using Dorlatra.CyteLor.Dto.Draw;
using Dorlatra.CyteLor.Dto.Plugins;
using Dorlatra.CyteLor.Dto.VIP;
using Dorlatra.CyteLor.Dto.Wx;
using Dorlatra.CyteLor.Extensions;
using Dorlatra.CyteLor.Helpers;
using Dorlatra.CyteLor.Vo.Draw;
using Dorlatra.CyteLor.Vo.Plugins;
using Dorlatra.CyteLor.Vo.VIP;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace Dorlatra.CyteLor.API
{
    public static partial class API
    {
        /// <summary>
        /// 获取登录二维码
        /// </summary>
        /// <returns></returns>
        public static async Task<GetLoginQrCodeResponseDto> GetLoginQrCode()
        {
            // The whole request sits in the try, so any failure, including a non-success status,
            // is returned as a failure DTO rather than thrown.
            try
            {
                string path = "api/wx/getLoginQrCode";
                // The path is relative, so the request only resolves when the shared client has a
                // base address. HttpClient otherwise throws, and that also ends in the catch
                // below.
                HttpRequestMessage req = new(HttpMethod.Get, path);

                var response = await _httpClient.SendAsync(req);
                // A non-2xx status throws HttpRequestException here, so an error body from the
                // service is never parsed. This method has no separate handler for it, so the
                // message is the full exception text.
                response.EnsureSuccessStatusCode();
                string responseStr = await response.Content.ReadAsStringAsync();
                GetLoginQrCodeResponseDto responseDto = responseStr.ToPojo<GetLoginQrCodeResponseDto>();
                return responseDto;
            }
            catch (Exception ex)
            {
                // ex.ToString() carries the exception type, message and stack trace, so Message
                // can be long.
                return new GetLoginQrCodeResponseDto { Code = ResultCode.FAILURE, Success = false, Message = ex.ToString() };
            }
        }

        /// <summary>
        /// 获取抽签包列表
        /// </summary>
        /// <param name="vo">token</param>
        /// <returns></returns>
        public static async Task<GetDrawPackageListResponseDto> GetDrawPackageList(GetDrawPackageListRequestVo vo)
        {
            try
            {
                // Only null is rejected, and an empty token passes on to the request. The thrown
                // Exception lands in the general catch, so the caller sees Success false with a
                // Message that contains this text.
                if (vo.Token == null) throw new Exception("token 为空");

                string path = "api/draw/getDrawPackageList";
                HttpRequestMessage req = new(HttpMethod.Get, path);

                // The helper's result becomes the credential part of the header.
                // AuthenticationHeaderValue with scheme "Bearer" sends it as "Bearer <token>".
                string token = TokenHelper.AddBearer(vo.Token);

                req.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);

                var response = await _httpClient.SendAsync(req);
                // Both transport errors and any non-2xx status raise HttpRequestException, which
                // the first catch turns into the fixed network-problem message. A server refusal
                // therefore reads the same as a lost connection.
                response.EnsureSuccessStatusCode();
                string responseStr = await response.Content.ReadAsStringAsync();
                GetDrawPackageListResponseDto responseDto = responseStr.ToPojo<GetDrawPackageListResponseDto>();
                return responseDto;
            }
            catch (HttpRequestException)
            {
                return new GetDrawPackageListResponseDto { Code = ResultCode.FAILURE, Success = false, Message = "可能因为网络问题导致请求失败" };
            }
            catch (Exception ex)
            {
                // Reached for the null-token check and for any other failure that is not an
                // HttpRequestException.
                return new GetDrawPackageListResponseDto { Code = ResultCode.FAILURE, Success = false, Message = ex.ToString() };
            }
        }

        /// <summary>
        /// 获取会员信息
        /// </summary>
        /// <param name="vo">token</param>
        /// <returns></returns>
        public static async Task<GetMemberInfoResponseDto> GetMemberInfo(GetMemberInfoRequestVo vo)
        {
            try
            {
                // Same token rule and error routing as GetDrawPackageList: a null token becomes a
                // failure DTO, and anything else goes to the server.
                if (vo.Token == null) throw new Exception("token 为空");

                string path = "api/vip/getMemberInfo";
                HttpRequestMessage req = new(HttpMethod.Get, path);

                string token = TokenHelper.AddBearer(vo.Token);

                req.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);

                var response = await _httpClient.SendAsync(req);
                response.EnsureSuccessStatusCode();
                string responseStr = await response.Content.ReadAsStringAsync();
                GetMemberInfoResponseDto responseDto = responseStr.ToPojo<GetMemberInfoResponseDto>();
                return responseDto;
            }
            catch (HttpRequestException)
            {
                return new GetMemberInfoResponseDto { Code = ResultCode.FAILURE, Success = false, Message = "可能因为网络问题导致请求失败" };
            }
            catch (Exception ex)
            {
                return new GetMemberInfoResponseDto { Code = ResultCode.FAILURE, Success = false, Message = ex.ToString() };
            }
        }

        /// <summary>
        /// 获取球币包列表
        /// </summary>
        /// <param name="vo">token</param>
        /// <returns></returns>
        public static async Task<GetCoinPackageListResponseDto> GetCoinPackageList(GetCoinPackageListRequestVo vo)
        {
            try
            {
                // Same guard as the other token calls, and the coin package list follows the same
                // send, check and parse steps.
                if (vo.Token == null) throw new Exception("token 为空");

                string path = "api/vip/getCoinPackageList";
                HttpRequestMessage req = new(HttpMethod.Get, path);

                string token = TokenHelper.AddBearer(vo.Token);

                req.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);

                var response = await _httpClient.SendAsync(req);
                response.EnsureSuccessStatusCode();
                string responseStr = await response.Content.ReadAsStringAsync();
                GetCoinPackageListResponseDto responseDto = responseStr.ToPojo<GetCoinPackageListResponseDto>();
                return responseDto;
            }
            catch (HttpRequestException)
            {
                return new GetCoinPackageListResponseDto { Code = ResultCode.FAILURE, Success = false, Message = "可能因为网络问题导致请求失败" };
            }
            catch (Exception ex)
            {
                return new GetCoinPackageListResponseDto { Code = ResultCode.FAILURE, Success = false, Message = ex.ToString() };
            }
        }

        /// <summary>
        /// 获取公共插件
        /// </summary>
        /// <param name="vo">token</param>
        /// <returns></returns>
        public static async Task<GetCommonPluginsResponseDto> GetCommonPlugins(GetCommonPluginsRequestVo vo)
        {
            try
            {
                // There is no null check on the token here, so vo.Token goes straight to the
                // helper.
                string path = "api/plugins/getCommonPlugins";
                HttpRequestMessage req = new(HttpMethod.Get, path);

                string token = TokenHelper.AddBearer(vo.Token);

                req.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);

                var response = await _httpClient.SendAsync(req);
                response.EnsureSuccessStatusCode();
                string responseStr = await response.Content.ReadAsStringAsync();
                GetCommonPluginsResponseDto responseDto = responseStr.ToPojo<GetCommonPluginsResponseDto>();
                return responseDto;
            }
            catch (Exception ex)
            {
                // With a single catch, network errors and non-2xx statuses also end here and carry
                // the full exception text instead of the fixed network message.
                return new GetCommonPluginsResponseDto { Code = ResultCode.FAILURE, Message = ex.ToString(), Success = false };
            }
        }

        /// <summary>
        /// 获取插件中的组件
        /// </summary>
        /// <param name="vo">token, 插件id</param>
        /// <returns></returns>
        public static async Task<GetComponentsResponseDto> GetComponents(GetComponentsRequestVo vo)
        {
            try
            {
                // PluginId is placed in the query as its string form without escaping, so an id of
                // 42 gives "api/plugins/getComponents?pluginId=42".
                string path = "api/plugins/getComponents" + "?" + $"pluginId={vo.PluginId}";
                HttpRequestMessage req = new(HttpMethod.Get, path);

                string token = TokenHelper.AddBearer(vo.Token);

                req.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);

                var response = await _httpClient.SendAsync(req);
                response.EnsureSuccessStatusCode();
                string responseStr = await response.Content.ReadAsStringAsync();
                GetComponentsResponseDto responseDto = responseStr.ToPojo<GetComponentsResponseDto>();
                return responseDto;
            }
            catch (HttpRequestException)
            {
                return new GetComponentsResponseDto { Code = ResultCode.FAILURE, Success = false, Message = "可能因为网络问题导致请求失败" };
            }
            catch (Exception ex)
            {
                return new GetComponentsResponseDto { Code = ResultCode.FAILURE, Message = ex.ToString(), Success = false };
            }
        }

        /// <summary>
        /// 获取插件中的组件列表
        /// </summary>
        /// <param name="vo">token, 组件列表筛选条件</param>
        /// <returns></returns>
        public static async Task<GetComponentsListResponseDto> GetComponentsList(GetComponentsListRequestVo vo)
        {
            try
            {
                string path = "api/plugins/getComponentsList";
                string queryStr = "";
                // Paging and sort are always sent. For example, CurrentPage 2 and PageSize 20
                // yield "currentPage=2&pageSize=20&sortType=" followed by SortType's string form.
                queryStr += $"currentPage={vo.CurrentPage}&pageSize={vo.PageSize}&sortType={vo.SortType}";
                // Optional filters are added only when they have visible text, so a null, empty or
                // whitespace-only value leaves the parameter out entirely.
                if (!string.IsNullOrWhiteSpace(vo.GroupType)) queryStr += $"&groupType={vo.GroupType}";
                // The keyword is escaped so that spaces, ampersands and non-ASCII text cannot
                // split the query; "a b&c" is sent as "a%20b%26c".
                if (!string.IsNullOrWhiteSpace(vo.Keyword)) queryStr += $"&keyword={Uri.EscapeDataString(vo.Keyword)}";
                HttpRequestMessage req = new(HttpMethod.Get, path + "?" + queryStr);

                string token = TokenHelper.AddBearer(vo.Token);

                req.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);

                // Only this call has a time limit: the source cancels after five seconds. The
                // resulting cancellation exception is not an HttpRequestException, so a timeout
                // reaches the general catch with its full text.
                var cancellationTokenSource = new CancellationTokenSource(TimeSpan.FromSeconds(5));
                var response = await _httpClient.SendAsync(req, cancellationTokenSource.Token);
                // Disposed after the send completes, so the body read below is not covered by this
                // token.
                cancellationTokenSource.Dispose();
                response.EnsureSuccessStatusCode();
                string responseStr = await response.Content.ReadAsStringAsync();
                GetComponentsListResponseDto responseDto = responseStr.ToPojo<GetComponentsListResponseDto>();
                return responseDto;
            }
            catch (HttpRequestException)
            {
                return new GetComponentsListResponseDto { Code = ResultCode.FAILURE, Success = false, Message = "可能因为网络问题导致请求失败" };
            }
            catch (Exception ex)
            {
                // Covers timeouts and any other failure that is not an HttpRequestException.
                return new GetComponentsListResponseDto { Code = ResultCode.FAILURE, Success = false, Message = ex.ToString() };
            }
        }
    }
}
