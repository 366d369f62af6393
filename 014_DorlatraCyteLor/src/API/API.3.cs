/*
 * Each service endpoint has one static async method that builds an HttpRequestMessage for a
 * relative path and sends it through the shared Client. The method requires a success status and
 * turns the response body into the matching response DTO with ToPojo. Draw and account calls carry
 * a Bearer Authorization header built from the request's token, and plugin calls send none. No
 * method lets an exception escape: every failure becomes a DTO with Code FAILURE, Success false
 * and a Message, so callers check Success instead of catching.
 */
using Dorlatra.CyteLor.Common;
using Dorlatra.CyteLor.Dto.Account;
using Dorlatra.CyteLor.Dto.Draw;
using Dorlatra.CyteLor.Dto.Draw.SubmitAction;
using Dorlatra.CyteLor.Dto.Draw.SubmitImagine;
using Dorlatra.CyteLor.Dto.Plugins;
using Dorlatra.CyteLor.Extensions;
using Dorlatra.CyteLor.Helpers;
using Dorlatra.CyteLor.Vo.Account;
using Dorlatra.CyteLor.Vo.Draw;
using Dorlatra.CyteLor.Vo.Plugins;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace Dorlatra.CyteLor.API
{
    public static partial class API
    {
        public async static Task<GetUserTotalResponseDto> GetUserTotal(GetUserTotalRequestVo vo)
        {
            try
            {
                var relUrl = $"api/draw/getUserTotal";

                var req = new HttpRequestMessage(HttpMethod.Get, relUrl);
                // The header's scheme is Bearer and its parameter is whatever
                // TokenHelper.AddBearer returns for vo.Token. A null vo fails here with a
                // NullReferenceException, which the general catch turns into a FAILURE result
                // carrying the exception text.
                req.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", TokenHelper.AddBearer(vo.Token));

                var res = await Client.SendAsync(req);
                // EnsureSuccessStatusCode throws HttpRequestException for any status outside
                // 200–299. A 401 or 500 from the server therefore lands in the first catch and
                // reports the fixed network message, not the status code.
                res.EnsureSuccessStatusCode();

                var content = await res.Content.ReadAsStringAsync();
                // A body that ToPojo cannot turn into the DTO throws, and the general catch
                // returns that exception's text. A malformed reply thus differs from a transport
                // failure only by its Message.
                return content.ToPojo<GetUserTotalResponseDto>();
            }
            catch (HttpRequestException)
            {
                return new GetUserTotalResponseDto { Code = ResultCode.FAILURE, Success = false, Message = "可能因为网络问题导致请求失败" };
            }
            catch (Exception e)
            {
                // Anything other than HttpRequestException returns the full exception text, stack
                // trace included. A request timeout, which surfaces as TaskCanceledException, ends
                // up here.
                return new GetUserTotalResponseDto { Code = ResultCode.FAILURE, Success = false, Message = e.ToString() };
            }
        }

        public async static Task<QueryTaskResponseDto> QueryTask(QueryTaskRequestVo vo)
        {
            try
            {
                // TaskId goes straight into the path, so a task id of 42 requests
                // api/draw/query/task/42.
                var relUrl = $"api/draw/query/task/{vo.TaskId}";

                var req = new HttpRequestMessage(HttpMethod.Get, relUrl);
                req.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", TokenHelper.AddBearer(vo.Token));
                var res = await Client.SendAsync(req);
                res.EnsureSuccessStatusCode();

                var content = await res.Content.ReadAsStringAsync();
                return content.ToPojo<QueryTaskResponseDto>();
            }
            catch (HttpRequestException)
            {
                return new QueryTaskResponseDto { Code = ResultCode.FAILURE, Success = false, Message = "可能因为网络问题导致请求失败" };
            }
            catch (Exception e)
            {
                return new QueryTaskResponseDto { Code = ResultCode.FAILURE, Success = false, Message = e.ToString() };
            }
        }

        public async static Task<SubmitActionResponseDto> SubmitAction(SubmitActionRequestVo vo)
        {
            try
            {
                var relUrl = "api/draw/submit/action";

                var req = new HttpRequestMessage(HttpMethod.Post, relUrl);
                req.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", TokenHelper.AddBearer(vo.Token));
                // StringContent with a null encoding sends the JSON as UTF-8 with media type
                // application/json.
                req.Content = new StringContent(vo.ToJson(), null, "application/json");
                var res = await Client.SendAsync(req);
                res.EnsureSuccessStatusCode();

                var content = await res.Content.ReadAsStringAsync();
                return content.ToPojo<SubmitActionResponseDto>();
            }
            catch (HttpRequestException)
            {
                return new SubmitActionResponseDto { Code = ResultCode.FAILURE, Success = false, Message = "可能因为网络问题导致请求失败" };
            }
            catch (Exception e)
            {
                return new SubmitActionResponseDto { Code = ResultCode.FAILURE, Success = false, Message = e.ToString() };
            }
        }

        public async static Task<SubmitImagineResponseDto> SubmitImagine(SubmitImagineRequestVo vo)
        {
            try
            {
                var relUrl = "api/draw/submit/imagine";

                var req = new HttpRequestMessage(HttpMethod.Post, relUrl);
                req.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", TokenHelper.AddBearer(vo.Token));
                // The body comes from ToJsonString, while SubmitAction builds its body with
                // ToJson.
                var s = vo.ToJsonString();
                req.Content = new StringContent(s, null, "application/json");
                var res = await Client.SendAsync(req);
                res.EnsureSuccessStatusCode();

                var content = await res.Content.ReadAsStringAsync();
                return content.ToPojo<SubmitImagineResponseDto>();
            }
            catch (HttpRequestException)
            {
                return new SubmitImagineResponseDto { Code = ResultCode.FAILURE, Success = false, Message = $"可能因为网络问题导致请求失败" };
            }
            catch (Exception e)
            {
                return new SubmitImagineResponseDto { Code = ResultCode.FAILURE, Success = false, Message = e.ToString() };
            }
        }

        public async static Task<GetAccountCoinResponseDto> GetAccountCoin(GetAccountCoinRequestVo vo)
        {
            try
            {
                // Only a null token is rejected before sending, and an empty token still goes out.
                // The thrown Exception is caught by the general catch, and its text becomes the
                // result's Message.
                if (vo.Token is null)
                {
                    throw new Exception("token 为空");
                }
                var relUrl = $"api/account/getAccountCoin";

                var req = new HttpRequestMessage(HttpMethod.Get, relUrl);
                req.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", TokenHelper.AddBearer(vo.Token));
                var res = await Client.SendAsync(req);
                res.EnsureSuccessStatusCode();

                var content = await res.Content.ReadAsStringAsync();
                return content.ToPojo<GetAccountCoinResponseDto>();
            }
            catch (HttpRequestException)
            {
                return new GetAccountCoinResponseDto { Code = ResultCode.FAILURE, Success = false, Message = "可能因为网络问题导致请求失败" };
            }
            catch (Exception e)
            {
                return new GetAccountCoinResponseDto { Code = ResultCode.FAILURE, Success = false, Message = e.ToString() };
            }
        }

        public async static Task<GetChannelLatestVersionResponseDto> GetChannelLatestVersion(GetChannelLatestVersionRequestVo vo)
        {
            try
            {
                var relUrl = $"api/plugins/getChannelLatestVersion";

                // The query string comes from ToQureyParameter applied to the whole request object
                // and is appended after a question mark. No Authorization header is sent.
                var req = new HttpRequestMessage(HttpMethod.Get, $"{relUrl}?{vo.ToQureyParameter()}");
                var res = await Client.SendAsync(req);
                res.EnsureSuccessStatusCode();

                var content = await res.Content.ReadAsStringAsync();
                return content.ToPojo<GetChannelLatestVersionResponseDto>();
            }
            catch (Exception e)
            {
                // There is a single catch, so network failures and non-success statuses return the
                // exception text here. The draw and account methods instead return their fixed
                // network message for these.
                return new GetChannelLatestVersionResponseDto { Code = ResultCode.FAILURE, Message = e.ToString(), Success = false };
            }
        }

        public async static Task<GetChannelPluginsResponseDto> GetChannelPlugins(GetChannelPluginsRequestVo vo)
        {
            try
            {
                // ChannelCode is placed into the query string directly, whereas
                // GetChannelLatestVersion builds its query through ToQureyParameter.
                var relUrl = $"api/plugins/getChannelPlugins?channelCode={vo.ChannelCode}";
                
                var req = new HttpRequestMessage(HttpMethod.Get, relUrl);
                var res = await Client.SendAsync(req);
                res.EnsureSuccessStatusCode();

                var content = await res.Content.ReadAsStringAsync();
                return content.ToPojo<GetChannelPluginsResponseDto>();
            }
            catch (Exception e)
            {
                // Like GetChannelLatestVersion, every failure here, whether network, status or
                // parsing, yields FAILURE with the exception text.
                return new GetChannelPluginsResponseDto { Message = e.ToString(), Success = false, Code = ResultCode.FAILURE };
            }
        }
    }
}
