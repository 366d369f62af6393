/*
 * Wraps each remote endpoint in a static async method that builds a GET request and sends it
 * through the shared PelremexHttpClient. It then parses the response body into the matching response
 * type with ToPojo. Every method follows the same sequence: build the URL, attach the Bearer
 * header where one is used, send, reject non-success status codes with EnsureSuccessStatusCode,
 * read the body as a string, then deserialize. No exception leaves these methods. Each catch
 * builds a response with Code set to ResultCode.FAILURE and Success false, so callers must check
 * Success rather than wrap calls in try/catch.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Dorlatra.CyteLor.Common;
using Dorlatra.CyteLor.Dto.Test;
using Dorlatra.CyteLor.Extensions;
using Dorlatra.CyteLor.Helpers;
using Dorlatra.CyteLor.Vo.Test;
using Dorlatra.CyteLor.Vo.Pay;
using Dorlatra.CyteLor.Dto.Pay;
using Dorlatra.CyteLor.Dto.Plugins;
using Dorlatra.CyteLor;
using Dorlatra.CyteLor.Vo.Plugins;


namespace Dorlatra.CyteLor.API
{
    [Description("你知道吗，有些东西我们是用DEBUG来做的，所以永远也无法编译进元数据里面去。")]
    public static partial class API
    {
        public static async Task<FooResponseDto> Foo(FooRequestVo vo)
        {
            
            try
            {
                // A null token is rejected before any request is built. The exception is caught
                // below like any other, so the caller gets a failure result whose Message holds
                // this text, not a thrown exception.
                if(vo.Token == null){
                    throw new Exception("token 为空");
                }

                var url = "api/test/foo";

                var request = new HttpRequestMessage(HttpMethod.Get, url);

                // The value returned by AddBearer, not the raw token, becomes the parameter after
                // the Bearer scheme.
                var authorization = TokenHelper.AddBearer(vo.Token);

                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", authorization);
                
                var response = await PelremexHttpClient.SendAsync(request);

                // Any non-2xx status throws here, so a 401 or 500 reply never reaches
                // deserialization and ends as a failure result.
                response.EnsureSuccessStatusCode();

                var payrst = await response.Content.ReadAsStringAsync();

                var result = payrst.ToPojo<FooResponseDto>();

                // The parsed object is returned as is; this method sets none of its fields, so
                // Success and Code reflect only what the body contained.
                return result;
            }
            catch (Exception e)
            {
                // e.ToString() carries the exception type, message and stack trace, not just the
                // message.
                var result = new FooResponseDto()
                {
                    Code = ResultCode.FAILURE,
                    Success = false,
                    Message = e.ToString()
                };
                return result;
            }
        }
        /// <summary>
        /// A null vo throws NullReferenceException on the first line of the try and is returned as
        /// a failure result rather than propagating.
        /// </summary>
        public static async Task<GetPayOrderStateResponseDto> GetPayOrderState(GetPayOrderStateRequestVo vo)
        {
            
            try
            {
                // The id is appended to the query unchanged; a PayOrderId of 42 gives
                // api/pay/getPayOrderState?payOrderId=42.
                var url = "api/pay/getPayOrderState?payOrderId=" + vo.PayOrderId;

                var request = new HttpRequestMessage(HttpMethod.Get, url);

                var authorization = TokenHelper.AddBearer(vo.Token);

                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", authorization);
                
                var response = await PelremexHttpClient.SendAsync(request);

                response.EnsureSuccessStatusCode();

                var payrst = await response.Content.ReadAsStringAsync();

                var result = payrst.ToPojo<GetPayOrderStateResponseDto>();

                return result;
            }
            catch (HttpRequestException)
            {
                // HttpRequestException also comes from EnsureSuccessStatusCode, so an HTTP 404 or
                // 500 gets this fixed network message too. Deserialization errors fall to the
                // general catch with the full exception text.
                var result = new GetPayOrderStateResponseDto()
                {
                    Code = ResultCode.FAILURE,
                    Success = false,
                    Message = "可能因为网络问题导致请求失败"
                };
                return result;
            }
            catch (Exception e)
            {
                var result = new GetPayOrderStateResponseDto()
                {
                    Code = ResultCode.FAILURE,
                    Success = false,
                    Message = e.ToString()
                };
                return result;
            }
        }
        public static async Task<GetPluginByAliasResponseDto> GetPluginByAlias(GetPluginByAliasRequestVo vo)
        {
            
            try
            {
                // For an Alias of abc the request path becomes
                // api/plugins/getPluginByAlias?alias=abc.
                var url = "api/plugins/getPluginByAlias?alias=" + vo.Alias;

                var request = new HttpRequestMessage(HttpMethod.Get, url);

                var authorization = TokenHelper.AddBearer(vo.Token);

                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", authorization);
                
                var response = await PelremexHttpClient.SendAsync(request);

                response.EnsureSuccessStatusCode();

                var payrst = await response.Content.ReadAsStringAsync();

                var result = payrst.ToPojo<GetPluginByAliasResponseDto>();

                return result;
            }
            catch (Exception e)
            {
                // Network errors, bad status codes and parse errors all get this same shape, since
                // there is no separate HttpRequestException branch here.
                var result = new GetPluginByAliasResponseDto()
                {
                    Code = ResultCode.FAILURE,
                    Success = false,
                    Message = e.ToString()
                };
                return result;
            }
        }
        public static async Task<GetPluginByIdResponseDto> GetPluginById(GetPluginByIdRequestVo vo)
        {
            
            try
            {
                // Unlike the other lookups, this request is sent with no Authorization header, and
                // vo supplies only PluginId.
                var url = "api/plugins/getPluginById?pluginId=" + vo.PluginId;

                var request = new HttpRequestMessage(HttpMethod.Get, url);
                
                var response = await PelremexHttpClient.SendAsync(request);

                response.EnsureSuccessStatusCode();

                var payrst = await response.Content.ReadAsStringAsync();

                var result = payrst.ToPojo<GetPluginByIdResponseDto>();

                return result;
            }
            catch (Exception e)
            {
                var result = new GetPluginByIdResponseDto()
                {
                    Code = ResultCode.FAILURE,
                    Success = false,
                    Message = e.ToString()
                };
                return result;
            }
        }
        public static async Task<GetPluginGroupResponseDto> GetPluginGroup(GetPluginGroupRequestVo vo)
        {
            
            try
            {
                // The URL carries no parameters; vo is read only for its token.
                var url = "api/plugins/getPluginGroup";

                var request = new HttpRequestMessage(HttpMethod.Get, url);

                var authorization = TokenHelper.AddBearer(vo.Token);

                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", authorization);
                
                var response = await PelremexHttpClient.SendAsync(request);

                response.EnsureSuccessStatusCode();

                var payrst = await response.Content.ReadAsStringAsync();

                var result = payrst.ToPojo<GetPluginGroupResponseDto>();

                return result;
            }
            catch (Exception e)
            {
                var result = new GetPluginGroupResponseDto()
                {
                    Code = ResultCode.FAILURE,
                    Success = false,
                    Message = e.ToString()
                };
                return result;
            }
        }
        public static async Task<GetProPluginsListResponseDto> GetProPluginsList(GetProPluginsListRequestVo vo)
        {
            try
            {
                var url = "api/plugins/getProPluginsList";

                // With CurrentPage 2 and PageSize 20 the full request path becomes
                // api/plugins/getProPluginsList?currentPage=2&pageSize=20.
                var paramh = string.Format("currentPage={0}&pageSize={1}", vo.CurrentPage, vo.PageSize);

                var request = new HttpRequestMessage(HttpMethod.Get, url + "?" + paramh);
                
                var authorization = TokenHelper.AddBearer(vo.Token);

                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", authorization);
                
                // The five-second limit applies to the SendAsync call. When it elapses, SendAsync
                // throws a TaskCanceledException, which is not an HttpRequestException. It
                // therefore lands in the general catch with its full text rather than the network
                // message.
                HttpResponseMessage response;
                using (var cts = new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(5)))
                {
                    response = await PelremexHttpClient.SendAsync(request, cts.Token);
                }

                response.EnsureSuccessStatusCode();

                var payrst = await response.Content.ReadAsStringAsync();

                var result = payrst.ToPojo<GetProPluginsListResponseDto>();

                return result;
            }
            catch (HttpRequestException)
            {
                // As in GetPayOrderState, a non-success status code also arrives here, because
                // EnsureSuccessStatusCode throws HttpRequestException.
                var result = new GetProPluginsListResponseDto()
                {
                    Code = ResultCode.FAILURE,
                    Success = false,
                    Message = "可能因为网络问题导致请求失败"
                };
                return result;
            }
            catch (Exception e)
            {
                var result = new GetProPluginsListResponseDto()
                {
                    Code = ResultCode.FAILURE,
                    Success = false,
                    Message = e.ToString()
                };
                return result;
            }
            
        }
        public static async Task<GetUserAvailablePluginsResponseDto> GetUserAvailablePlugins(GetUserAvailablePluginsRequestVo vo)
        {
            
            try
            {
                // The URL names no user, so the token is the only user-specific input sent with
                // this request.
                var url = "api/plugins/getUserAvailablePlugins";

                var request = new HttpRequestMessage(HttpMethod.Get, url);

                var authorization = TokenHelper.AddBearer(vo.Token);

                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", authorization);
                
                // No cancellation token is passed here, unlike GetProPluginsList, so this call
                // sets no per-request time limit of its own.
                var response = await PelremexHttpClient.SendAsync(request);

                response.EnsureSuccessStatusCode();

                var payrst = await response.Content.ReadAsStringAsync();

                var result = payrst.ToPojo<GetUserAvailablePluginsResponseDto>();

                return result;
            }
            catch (Exception e)
            {
                var result = new GetUserAvailablePluginsResponseDto()
                {
                    Code = ResultCode.FAILURE,
                    Success = false,
                    Message = e.ToString()
                };
                return result;
            }
        }
    }
}
