/*
 * A static client for one remote HTTP API. The calls cover accounts, drawing tasks, payments,
 * plugins and software packages, install records, users, VIP membership and a QR-code login. Every
 * method builds an HttpRequestMessage on a relative path and sends it through the single shared
 * HttpClient, whose BaseAddress is fixed once when the class initializes. Most methods add a
 * Bearer authorization header and call EnsureSuccessStatusCode, then pass the body text to ToPojo
 * to get a typed response DTO. Most methods also catch exceptions and return a DTO with Code
 * FAILURE, Success false and a Message, so callers test Success instead of catching. The shared
 * client is the only state, and no call depends on another having run first.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using Dorlatra.CyteLor.Common;
using Dorlatra.CyteLor.Dto.Account;
using Dorlatra.CyteLor.Dto.Draw;
using Dorlatra.CyteLor.Dto.Pay;
using Dorlatra.CyteLor.Dto.Plugins;
using Dorlatra.CyteLor.Dto.Sys;
using Dorlatra.CyteLor.Dto.Test;
using Dorlatra.CyteLor.Dto.User;
using Dorlatra.CyteLor.Dto.VIP;
using Dorlatra.CyteLor.Dto.Wx;
using Dorlatra.CyteLor.Extensions;
using Dorlatra.CyteLor.Helpers;
using Dorlatra.CyteLor.Vo.Account;
using Dorlatra.CyteLor.Vo.Draw;
using Dorlatra.CyteLor.Vo.Pay;
using Dorlatra.CyteLor.Vo.Plugins;
using Dorlatra.CyteLor.Vo.Sys;
using Dorlatra.CyteLor.Vo.Test;
using Dorlatra.CyteLor.Vo.User;
using Dorlatra.CyteLor.Vo.VIP;
using Dorlatra.CyteLor.Vo.Wx;

namespace Dorlatra.CyteLor.API
{
    /// <summary>
    /// 你知道吗，有些东西我们是用DEBUG来做的，所以永远也无法编译进元数据里面去。
    /// </summary>
    [Description("你知道吗，有些东西我们是用DEBUG来做的，所以永远也无法编译进元数据里面去。")]
    public static class API
    {
        // The server address is a setting: IXTAVAN_API_BASE points the client elsewhere (e.g. a local stand-in).
        private static HttpClient _httpClient = new HttpClient
        {
            BaseAddress = new Uri(Environment.GetEnvironmentVariable("IXTAVAN_API_BASE") is { Length: > 0 } apiBase ? apiBase : "https://plugins.service.example")
        };
        /// <summary>
        /// Reads the account's coin data with a GET on api/account/getAccountCoin. A null token, a
        /// transport error, a non-success status or a failure while building the DTO all come back
        /// as a GetAccountCoinResponseDto with Code FAILURE and Success false. Callers therefore
        /// test Success on the result rather than wrapping the call in try/catch.
        /// </summary>
        public static async Task<GetAccountCoinResponseDto> GetAccountCoin(GetAccountCoinRequestVo vo)
        {
            try
            {
                // Only null is rejected; an empty or whitespace token passes this test and goes on
                // to TokenHelper.AddBearer. The exception thrown here is caught by the general
                // handler below, so its full text ends up in Message.
                if (vo.Token == null)
                {
                    throw new Exception("token 为空");
                }
                // The path has no leading slash and is resolved against the shared client's
                // BaseAddress. If that base ends in a path segment without a trailing slash,
                // standard Uri rules replace that last segment rather than append to it.
                var request = new HttpRequestMessage(HttpMethod.Get, "api/account/getAccountCoin");
                // The token first passes through TokenHelper.AddBearer, and that call's result
                // becomes the credential part of the header. The scheme word Bearer is supplied
                // separately as the first argument of AuthenticationHeaderValue.
                var tt = TokenHelper.AddBearer(vo.Token);
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", tt);
                // No cancellation token is passed, so the wait is bounded only by the shared
                // client's Timeout, which is not set here and so keeps HttpClient's default of 100
                // seconds. With the default completion option, SendAsync also buffers the whole
                // response body before returning.
                var response = await _httpClient.SendAsync(request);
                // Any status outside 200–299 throws HttpRequestException here. That lands in the
                // same handler as a refused connection, so the caller gets the fixed network
                // message rather than the status code.
                response.EnsureSuccessStatusCode();
                // The buffered body is read as a string and handed to ToPojo to build the DTO. A
                // 2xx reply whose own fields describe a server-side failure is returned as is;
                // this method does not inspect Code or Success itself.
                return (await response.Content.ReadAsStringAsync()).ToPojo<GetAccountCoinResponseDto>();
            }
            catch (HttpRequestException)
            {
                // This handler must stay above the general one, because C# rejects a catch clause
                // placed after one that already catches a base type. Message gets a fixed Chinese
                // text saying the request probably failed because of a network problem, not the
                // exception details.
                return new GetAccountCoinResponseDto { Code = ResultCode.FAILURE, Success = false, Message = "可能因为网络问题导致请求失败" };
            }
            catch (Exception e)
            {
                // Everything else, including the null-token exception above and any exception from
                // ToPojo, is reported through e.ToString(). That text contains the exception type,
                // its message and the stack trace.
                return new GetAccountCoinResponseDto { Code = ResultCode.FAILURE, Success = false, Message = e.ToString() };
            }
        }

        /// <summary>
        /// Buys a draw package with a POST that has no body; the package id travels only in the
        /// query string. The null-token check and both catch handlers work as in GetAccountCoin.
        /// </summary>
        public static async Task<BuyDrawPackageResponseDto> BuyDrawPackage(BuyDrawPackageRequestVo vo)
        {
            try
            {
                if (vo.Token == null)
                {
                    throw new Exception("token 为空");
                }
                // The id is concatenated as given: an id of 12 sends
                // api/draw/buyDrawPackage?countPackageId=12. A null reference adds nothing after
                // the equals sign, because string concatenation treats null as empty.
                var request = new HttpRequestMessage(HttpMethod.Post, "api/draw/buyDrawPackage?countPackageId=" + vo.CountPackageId);
                var tt = TokenHelper.AddBearer(vo.Token);
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", tt);
                var response = await _httpClient.SendAsync(request);
                response.EnsureSuccessStatusCode();
                return (await response.Content.ReadAsStringAsync()).ToPojo<BuyDrawPackageResponseDto>();
            }
            catch (HttpRequestException)
            {
                return new BuyDrawPackageResponseDto { Code = ResultCode.FAILURE, Success = false, Message = "可能因为网络问题导致请求失败" };
            }
            catch (Exception e)
            {
                return new BuyDrawPackageResponseDto { Code = ResultCode.FAILURE, Success = false, Message = e.ToString() };
            }
        }

        /// <summary>
        /// Lists draw packages with a token-checked GET that has no query and no body, the same
        /// request shape as GetAccountCoin.
        /// </summary>
        public static async Task<GetDrawPackageListResponseDto> GetDrawPackageList(GetDrawPackageListRequestVo vo)
        {
            try
            {
                if (vo.Token == null)
                {
                    throw new Exception("token 为空");
                }
                var request = new HttpRequestMessage(HttpMethod.Get, "api/draw/getDrawPackageList");
                var tt = TokenHelper.AddBearer(vo.Token);
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", tt);
                var response = await _httpClient.SendAsync(request);
                response.EnsureSuccessStatusCode();
                return (await response.Content.ReadAsStringAsync()).ToPojo<GetDrawPackageListResponseDto>();
            }
            catch (HttpRequestException)
            {
                return new GetDrawPackageListResponseDto { Code = ResultCode.FAILURE, Success = false, Message = "可能因为网络问题导致请求失败" };
            }
            catch (Exception e)
            {
                return new GetDrawPackageListResponseDto { Code = ResultCode.FAILURE, Success = false, Message = e.ToString() };
            }
        }

        /// <summary>
        /// Reads the draw totals for the user. Unlike the methods above there is no null-token
        /// check, so vo.Token goes straight to TokenHelper.AddBearer, and any exception that call
        /// raises becomes a FAILURE DTO through the general handler.
        /// </summary>
        public static async Task<GetUserTotalResponseDto> DrawGetUserTotal(GetUserTotalRequestVo vo)
        {
            try
            {
                var request = new HttpRequestMessage(HttpMethod.Get, "api/draw/getUserTotal");
                var tt = TokenHelper.AddBearer(vo.Token);
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", tt);
                var response = await _httpClient.SendAsync(request);
                response.EnsureSuccessStatusCode();
                return (await response.Content.ReadAsStringAsync()).ToPojo<GetUserTotalResponseDto>();
            }
            catch (HttpRequestException)
            {
                return new GetUserTotalResponseDto { Code = ResultCode.FAILURE, Success = false, Message = "可能因为网络问题导致请求失败" };
            }
            catch (Exception e)
            {
                return new GetUserTotalResponseDto { Code = ResultCode.FAILURE, Success = false, Message = e.ToString() };
            }
        }
        
        /// <summary>
        /// Polls one draw task by id. A timed-out or refused connection and any non-success status
        /// both map to the fixed network message.
        /// </summary>
        public static async Task<QueryTaskResponseDto> DrawQueryTask(QueryTaskRequestVo vo)
        {
            try
            {
                // TaskId becomes the last path segment: TaskId abc gives api/draw/query/task/abc.
                // It is inserted without escaping, so its text is sent as part of the path exactly
                // as supplied.
                var request = new HttpRequestMessage(HttpMethod.Get, "api/draw/query/task/" + vo.TaskId);
                var tt = TokenHelper.AddBearer(vo.Token);
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", tt);
                var response = await _httpClient.SendAsync(request);
                response.EnsureSuccessStatusCode();
                return (await response.Content.ReadAsStringAsync()).ToPojo<QueryTaskResponseDto>();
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
        /// <summary>
        /// Submits a draw action as a JSON POST with a Bearer header. The response is mapped like
        /// the other draw calls.
        /// </summary>
        public static async Task<SubmitActionResponseDto> DrawSubmitAction(SubmitActionRequestVo vo)
        {
            try
            {
                var request = new HttpRequestMessage(HttpMethod.Post, "api/draw/submit/action");
                var tt = TokenHelper.AddBearer(vo.Token);
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", tt);

                // The request object is serialized by the ToJson extension and sent with media
                // type application/json. Passing null as the encoding makes StringContent use
                // UTF-8.
                var content = new StringContent(vo.ToJson(), null, "application/json");
                request.Content = content;

                var response = await _httpClient.SendAsync(request);
                response.EnsureSuccessStatusCode();
                return (await response.Content.ReadAsStringAsync()).ToPojo<SubmitActionResponseDto>();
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
        /// <summary>
        /// Submits a new draw prompt as a JSON POST. The error mapping is the same as
        /// DrawSubmitAction.
        /// </summary>
        public static async Task<SubmitImagineResponseDto> DrawSubmitImagine(SubmitImagineRequestVo vo)
        {
            try
            {
                var request = new HttpRequestMessage(HttpMethod.Post, "api/draw/submit/imagine");
                var tt = TokenHelper.AddBearer(vo.Token);
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", tt);

                // This is the only method in the class that serializes with ToJsonString instead
                // of ToJson. The two are separate extension calls, so switching between them can
                // change the body sent.
                var jsoStr = vo.ToJsonString();
                var content = new StringContent(jsoStr, null, "application/json");
                request.Content = content;

                var response = await _httpClient.SendAsync(request);
                response.EnsureSuccessStatusCode();
                return (await response.Content.ReadAsStringAsync()).ToPojo<SubmitImagineResponseDto>();
            }
            catch (HttpRequestException)
            {
                return new SubmitImagineResponseDto { Code = ResultCode.FAILURE, Success = false, Message = "可能因为网络问题导致请求失败" };
            }
            catch (Exception e)
            {
                return new SubmitImagineResponseDto { Code = ResultCode.FAILURE, Success = false, Message = e.ToString() };
            }
        }
        /// <summary>
        /// Creates a payment order for a coin package. The id is sent as a multipart/form-data
        /// field instead of JSON or a query value.
        /// </summary>
        public static async Task<CreateCoinPayOrderResponseDto> CreateCoinPayOrder(CreateCoinPayOrderRequestVo vo)
        {
            try
            {
                var request = new HttpRequestMessage(HttpMethod.Post, "api/pay/createCoinPayOrder");
                var tt = TokenHelper.AddBearer(vo.Token);
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", tt);
                // Each entry adds one named form part; this one is called coinPackageId.
                // StringContent throws ArgumentNullException for a null string, and the general
                // handler below turns that into a FAILURE DTO without sending anything.
                var content = new MultipartFormDataContent
                {
                    { new StringContent(vo.CoinPackageId), "coinPackageId" }
                };

                request.Content = content;

                var response = await _httpClient.SendAsync(request);
                response.EnsureSuccessStatusCode();
                return (await response.Content.ReadAsStringAsync()).ToPojo<CreateCoinPayOrderResponseDto>();
            }
            catch (HttpRequestException)
            {
                return new CreateCoinPayOrderResponseDto { Code = ResultCode.FAILURE, Success = false, Message = "可能因为网络问题导致请求失败" };
            }
            catch (Exception e)
            {
                return new CreateCoinPayOrderResponseDto { Code = ResultCode.FAILURE, Success = false, Message = e.ToString() };
            }
        }

        /// <summary>
        /// Creates a payment order for a membership level. Two form parts carry the level code and
        /// the amount.
        /// </summary>
        public static async Task<CreateMemberPayOrderResponseDto> CreateMemberPayOrder(CreateMemberPayOrderRequestVo vo)
        {
            try
            {
                var request = new HttpRequestMessage(HttpMethod.Post, "api/pay/createMemberPayOrder");
                var tt = TokenHelper.AddBearer(vo.Token);
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", tt);
                // Amount is passed straight to StringContent, so it is already a string, and the
                // server receives exactly that text, for example 29.90. A null in either field
                // stops the call before sending and yields a FAILURE DTO.
                var content = new MultipartFormDataContent
                {
                    { new StringContent(vo.VIPCode), "vipCode" },
                    { new StringContent(vo.Amount), "amount" }
                };

                request.Content = content;

                var response = await _httpClient.SendAsync(request);
                response.EnsureSuccessStatusCode();
                return (await response.Content.ReadAsStringAsync()).ToPojo<CreateMemberPayOrderResponseDto>();
            }
            catch (HttpRequestException)
            {
                return new CreateMemberPayOrderResponseDto { Code = ResultCode.FAILURE, Success = false, Message = "可能因为网络问题导致请求失败" };
            }
            catch (Exception e)
            {
                return new CreateMemberPayOrderResponseDto { Code = ResultCode.FAILURE, Success = false, Message = e.ToString() };
            }
        }

        /// <summary>
        /// Polls the state of one payment order. For PayOrderId p1 the request is
        /// api/pay/getPayOrderState?payOrderId=p1.
        /// </summary>
        public static async Task<GetPayOrderStateResponseDto> GetPayOrderState(GetPayOrderStateRequestVo vo)
        {
            try
            {
                var request = new HttpRequestMessage(HttpMethod.Get, "api/pay/getPayOrderState?payOrderId=" + vo.PayOrderId);
                var tt = TokenHelper.AddBearer(vo.Token);
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", tt);
                var response = await _httpClient.SendAsync(request);
                response.EnsureSuccessStatusCode();
                return (await response.Content.ReadAsStringAsync()).ToPojo<GetPayOrderStateResponseDto>();
            }
            catch (HttpRequestException)
            {
                return new GetPayOrderStateResponseDto { Code = ResultCode.FAILURE, Success = false, Message = "可能因为网络问题导致请求失败" };
            }
            catch (Exception e)
            {
                return new GetPayOrderStateResponseDto { Code = ResultCode.FAILURE, Success = false, Message = e.ToString() };
            }
        }

        /// <summary>
        /// Polls a user order's state. The same pattern as GetPayOrderState applies, but the query
        /// key here is orderId, for example api/pay/getUserOrderState?orderId=o7.
        /// </summary>
        public static async Task<GetUserOrderStateResponseDto> GetUserOrderState(GetUserOrderStateRequestVo vo)
        {
            try
            {
                var request = new HttpRequestMessage(HttpMethod.Get, "api/pay/getUserOrderState?orderId=" + vo.OrderId);
                var tt = TokenHelper.AddBearer(vo.Token);
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", tt);
                var response = await _httpClient.SendAsync(request);
                response.EnsureSuccessStatusCode();
                return (await response.Content.ReadAsStringAsync()).ToPojo<GetUserOrderStateResponseDto>();
            }
            catch (HttpRequestException)
            {
                return new GetUserOrderStateResponseDto { Code = ResultCode.FAILURE, Success = false, Message = "可能因为网络问题导致请求失败" };
            }
            catch (Exception e)
            {
                return new GetUserOrderStateResponseDto { Code = ResultCode.FAILURE, Success = false, Message = e.ToString() };
            }
        }
        /// <summary>
        /// Posts to api/plugins/addPlugin with no body and no authorization header, and returns the
        /// common-plugins DTO type. There is no try block, so a transport error, a non-success
        /// status or a ToPojo failure reaches the caller as an exception.
        /// </summary>
        public static async Task<GetCommonPluginsResponseDto> AddPlugin(GetCommonPluginsRequestVo vo)
        {
            var request = new HttpRequestMessage(HttpMethod.Post, "api/plugins/addPlugin");

            var response = await _httpClient.SendAsync(request);
            response.EnsureSuccessStatusCode();
            return (await response.Content.ReadAsStringAsync()).ToPojo<GetCommonPluginsResponseDto>();
        }
        /// <summary>
        /// Registers a software entry with an authorized JSON POST. There is only one catch
        /// handler, so network failures also report the full exception text rather than the fixed
        /// network message.
        /// </summary>
        public static async Task<AddSoftwareResponseDto> AddSoftware(AddSoftwareRequestVo vo)
        {
            try
            {
                var request = new HttpRequestMessage(HttpMethod.Post, "api/plugins/addSoftware");
                var tt = TokenHelper.AddBearer(vo.Token);
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", tt);
                var content = new StringContent(vo.ToJson(), null, "application/json");
                // The Normalize extension's return value replaces the original content, so only
                // the object it returns is attached to the request.
                content = content.Normalize(); 
                request.Content = content;

                var response = await _httpClient.SendAsync(request);
                response.EnsureSuccessStatusCode();
                return (await response.Content.ReadAsStringAsync()).ToPojo<AddSoftwareResponseDto>();
            }
            catch (Exception e)
            {
                // Any failure, from serialization through sending to conversion, becomes this DTO
                // with e.ToString() as the message.
                return new AddSoftwareResponseDto { Code = ResultCode.FAILURE, Message = e.ToString(), Success = false };
            }
        }
        /// <summary>
        /// Looks up the latest version published for a channel. No authorization header is set.
        /// </summary>
        public static async Task<GetChannelLatestVersionResponseDto> GetChannelLatestVersion(GetChannelLatestVersionRequestVo vo)
        {
            try
            {
                // The whole query comes from the ToQureyParameter extension and is joined with a
                // literal '?'. If that extension returns an empty string, the URI ends in a bare
                // '?', which asks for the same resource with an empty query.
                var request = new HttpRequestMessage(HttpMethod.Get, "api/plugins/getChannelLatestVersion" + "?" + vo.ToQureyParameter());

                var response = await _httpClient.SendAsync(request);
                response.EnsureSuccessStatusCode();
                return (await response.Content.ReadAsStringAsync()).ToPojo<GetChannelLatestVersionResponseDto>();
            }
            catch (Exception e)
            {
                return new GetChannelLatestVersionResponseDto { Code = ResultCode.FAILURE, Message = e.ToString(), Success = false };
            }
        }
        /// <summary>
        /// Lists plugins for a channel code with an anonymous GET. For ChannelCode c1 the request
        /// goes to api/plugins/getChannelPlugins?channelCode=c1.
        /// </summary>
        public static async Task<GetChannelPluginsResponseDto> GetChannelPlugins(GetChannelPluginsRequestVo vo)
        {
            try
            {
                var request = new HttpRequestMessage(HttpMethod.Get, "api/plugins/getChannelPlugins?channelCode=" + vo.ChannelCode);

                var response = await _httpClient.SendAsync(request);
                response.EnsureSuccessStatusCode();
                return (await response.Content.ReadAsStringAsync()).ToPojo<GetChannelPluginsResponseDto>();
            }
            catch (Exception e)
            {
                return new GetChannelPluginsResponseDto { Message = e.ToString(), Success = false, Code = ResultCode.FAILURE };
            }
        }
        /// <summary>
        /// A blocking twin of GetChannelPlugins with the same URI and error mapping, for callers
        /// that cannot await. GetAwaiter().GetResult() rethrows the original exception rather than
        /// an AggregateException, so the catch below sees the same types as the async version.
        /// </summary>
        public static GetChannelPluginsResponseDto GetChannelPluginsSync(GetChannelPluginsRequestVo vo)
        {
            try
            {
                var request = new HttpRequestMessage(HttpMethod.Get, "api/plugins/getChannelPlugins?channelCode=" + vo.ChannelCode);

                var response = _httpClient.SendAsync(request).GetAwaiter().GetResult();
                response.EnsureSuccessStatusCode();
                return response.Content.ReadAsStringAsync().GetAwaiter().GetResult().ToPojo<GetChannelPluginsResponseDto>();
            }
            catch (Exception e)
            {
                return new GetChannelPluginsResponseDto { Message = e.ToString(), Success = false, Code = ResultCode.FAILURE };
            }
        }
        /// <summary>
        /// Fetches the common plugin list with an authorized GET. A single handler reports every
        /// failure through exception text.
        /// </summary>
        public static async Task<GetCommonPluginsResponseDto> GetCommonPlugins(GetCommonPluginsRequestVo vo)
        {
            try
            {
                var request = new HttpRequestMessage(HttpMethod.Get, "api/plugins/getCommonPlugins");
                var tt = TokenHelper.AddBearer(vo.Token);
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", tt);

                var response = await _httpClient.SendAsync(request);
                response.EnsureSuccessStatusCode();
                return (await response.Content.ReadAsStringAsync()).ToPojo<GetCommonPluginsResponseDto>();
            }
            catch (Exception e)
            {
                return new GetCommonPluginsResponseDto { Code = ResultCode.FAILURE, Message = e.ToString(), Success = false };
            }
        }
        /// <summary>
        /// Fetches the components of one plugin. The pluginId query value is concatenated without
        /// escaping.
        /// </summary>
        public static async Task<GetComponentsResponseDto> GetComponents(GetComponentsRequestVo vo)
        {
            try
            {
                var request = new HttpRequestMessage(HttpMethod.Get, "api/plugins/getComponents?pluginId=" + vo.PluginId);
                var tt = TokenHelper.AddBearer(vo.Token);
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", tt);

                var response = await _httpClient.SendAsync(request);
                response.EnsureSuccessStatusCode();
                return (await response.Content.ReadAsStringAsync()).ToPojo<GetComponentsResponseDto>();
            }
            catch (HttpRequestException)
            {
                return new GetComponentsResponseDto { Code = ResultCode.FAILURE, Success = false, Message = "可能因为网络问题导致请求失败" };
            }
            catch (Exception e)
            {
                return new GetComponentsResponseDto { Code = ResultCode.FAILURE, Message = e.ToString(), Success = false };
            }
        }
        /// <summary>
        /// Pages through the component catalogue with optional filters. This is one of two methods
        /// here that limit the send to five seconds.
        /// </summary>
        public static async Task<GetComponentsListResponseDto> GetComponentsList(GetComponentsListRequestVo vo)
        {
            try
            {
                // The base path and the query are built separately and joined with '?' when the
                // message is created.
                var request = $"api/plugins/getComponentsList";

                // The three paging and sort values are always sent. For example, CurrentPage 2,
                // PageSize 20 and SortType 1 give currentPage=2&pageSize=20&sortType=1.
                var paramStr =
                $"currentPage={vo.CurrentPage}&pageSize={vo.PageSize}&sortType={vo.SortType}";

                // GroupType is appended only when it holds non-whitespace text. It is added
                // without escaping, while Keyword below is escaped.
                if (!string.IsNullOrWhiteSpace(vo.GroupType))
                {
                    paramStr += $"&groupType={vo.GroupType}";
                }
                if (!string.IsNullOrWhiteSpace(vo.Keyword))
                {
                    // Uri.EscapeDataString percent-encodes the keyword so that it stays one query
                    // value: the keyword a&b c becomes keyword=a%26b%20c. A blank keyword is left
                    // out entirely.
                    paramStr += $"&keyword={Uri.EscapeDataString(vo.Keyword)}";
                }

                var msg = new HttpRequestMessage(HttpMethod.Get, request + "?" + paramStr);

                var tt = TokenHelper.AddBearer(vo.Token);
                msg.Headers.Authorization = new AuthenticationHeaderValue("Bearer", tt);
                // The source cancels after five seconds. A timeout raises TaskCanceledException,
                // not HttpRequestException, so it skips the network handler and is reported
                // through e.ToString().
                var cancellation = new CancellationTokenSource(TimeSpan.FromSeconds(5));
                var response = await _httpClient.SendAsync(msg, cancellation.Token);
                // The source is disposed once the send returns. The token covers only SendAsync,
                // but by default SendAsync has already buffered the body, so the later read comes
                // from memory.
                cancellation.Dispose();
                response.EnsureSuccessStatusCode();
                return (await response.Content.ReadAsStringAsync()).ToPojo<GetComponentsListResponseDto>();
            }
            catch (HttpRequestException)
            {
                return new GetComponentsListResponseDto { Code = ResultCode.FAILURE, Success = false, Message = "可能因为网络问题导致请求失败" };
            }
            catch (Exception e)
            {
                return new GetComponentsListResponseDto { Code = ResultCode.FAILURE, Success = false, Message = e.ToString() };
            }
        }
        /// <summary>
        /// Resolves a plugin by its alias with an authorized GET. Alias demo gives
        /// api/plugins/getPluginByAlias?alias=demo, and the alias is not escaped.
        /// </summary>
        public static async Task<GetPluginByAliasResponseDto> GetPluginByAlias(GetPluginByAliasRequestVo vo)
        {
            try
            {
                var request = new HttpRequestMessage(HttpMethod.Get, "api/plugins/getPluginByAlias?alias=" + vo.Alias);
                var tt = TokenHelper.AddBearer(vo.Token);
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", tt);

                var response = await _httpClient.SendAsync(request);
                response.EnsureSuccessStatusCode();
                return (await response.Content.ReadAsStringAsync()).ToPojo<GetPluginByAliasResponseDto>();
            }
            catch (Exception e)
            {
                return new GetPluginByAliasResponseDto { Code = ResultCode.FAILURE, Success = false, Message = e.ToString() };
            }
        }
        /// <summary>
        /// Fetches one plugin by id with no authorization header. Every failure is returned as a
        /// FAILURE DTO carrying the exception text.
        /// </summary>
        public static async Task<GetPluginByIdResponseDto> GetPluginById(GetPluginByIdRequestVo vo)
        {
            try
            {
                var request = new HttpRequestMessage(HttpMethod.Get, "api/plugins/getPluginById?pluginId=" + vo.PluginId);

                var response = await _httpClient.SendAsync(request);
                response.EnsureSuccessStatusCode();
                return (await response.Content.ReadAsStringAsync()).ToPojo<GetPluginByIdResponseDto>();
            }
            catch (Exception e)
            {
                return new GetPluginByIdResponseDto { Code = ResultCode.FAILURE, Success = false, Message = e.ToString() };
            }
        }
        /// <summary>
        /// A blocking twin of GetPluginById. It has the same URI and the same catch-all mapping,
        /// and it waits with GetAwaiter().GetResult().
        /// </summary>
        public static GetPluginByIdResponseDto GetPluginByIdSync(GetPluginByIdRequestVo vo)
        {
            try
            {
                var request = new HttpRequestMessage(HttpMethod.Get,
                    "api/plugins/getPluginById?pluginId=" + vo.PluginId);

                var response = _httpClient.SendAsync(request).GetAwaiter().GetResult();
                response.EnsureSuccessStatusCode();
                return response.Content.ReadAsStringAsync().GetAwaiter().GetResult().ToPojo<GetPluginByIdResponseDto>();
            }
            catch (Exception e)
            {
                return new GetPluginByIdResponseDto { Code = ResultCode.FAILURE, Success = false, Message = e.ToString() };
            }
        }
        /// <summary>
        /// Pages through the pro plugin list. It uses the same five-second cancellation and the
        /// same two-handler error mapping as GetComponentsList.
        /// </summary>
        public static async Task<GetProPluginsListResponseDto> GetProPluginsList(GetProPluginsListRequestVo vo)
        {
            try
            {
                var request = $"api/plugins/getProPluginsList";
                // Only paging is sent, with no filters: CurrentPage 1 and PageSize 10 give
                // currentPage=1&pageSize=10.
                var paramStr = $"currentPage={vo.CurrentPage}&pageSize={vo.PageSize}";
                var msg = new HttpRequestMessage(HttpMethod.Get, request + "?" + paramStr);
                var tt = TokenHelper.AddBearer(vo.Token);
                msg.Headers.Authorization = new AuthenticationHeaderValue("Bearer", tt);
                var cancellation = new CancellationTokenSource(TimeSpan.FromSeconds(5));
                var response = await _httpClient.SendAsync(msg, cancellation.Token);
                cancellation.Dispose();
                response.EnsureSuccessStatusCode();
                return (await response.Content.ReadAsStringAsync()).ToPojo<GetProPluginsListResponseDto>();
            }
            catch (HttpRequestException)
            {
                return new GetProPluginsListResponseDto { Code = ResultCode.FAILURE, Success = false, Message = "可能因为网络问题导致请求失败" };
            }
            catch (Exception e)
            {
                return new GetProPluginsListResponseDto { Code = ResultCode.FAILURE, Success = false, Message = e.ToString() };
            }
        }
        /// <summary>
        /// Lists the plugins available to the signed-in user. The request is an authorized GET with
        /// no query, and there is a single catch-all handler.
        /// </summary>
        public static async Task<GetUserAvailablePluginsResponseDto> GetUserAvailablePlugins(GetUserAvailablePluginsRequestVo vo)
        {
            try
            {
                var request = new HttpRequestMessage(HttpMethod.Get, "api/plugins/getUserAvailablePlugins");
                var tt = TokenHelper.AddBearer(vo.Token);
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", tt);

                var response = await _httpClient.SendAsync(request);
                response.EnsureSuccessStatusCode();
                return (await response.Content.ReadAsStringAsync()).ToPojo<GetUserAvailablePluginsResponseDto>();
            }
            catch (Exception e)
            {
                return new GetUserAvailablePluginsResponseDto { Code = ResultCode.FAILURE, Success = false, Message = e.ToString() };
            }
        }
        /// <summary>
        /// Lists the user's own plugins. It has the same shape as GetUserAvailablePlugins, with a
        /// different path and DTO.
        /// </summary>
        public static async Task<GetUserPluginsResponseDto> GetUserPlugins(GetUserPluginsRequestVo vo)
        {
            try
            {
                var request = new HttpRequestMessage(HttpMethod.Get, "api/plugins/getUserPlugins");
                var tt = TokenHelper.AddBearer(vo.Token);
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", tt);
                var response = await _httpClient.SendAsync(request);
                response.EnsureSuccessStatusCode();
                return (await response.Content.ReadAsStringAsync()).ToPojo<GetUserPluginsResponseDto>();
            }
            catch (Exception e)
            {
                return new GetUserPluginsResponseDto { Code = ResultCode.FAILURE, Message = e.ToString(), Success = false };
            }
        }
        /// <summary>
        /// Posts to api/plugins/uploadIcon with no body or headers set here. There is no try block,
        /// so every failure propagates to the caller as an exception.
        /// </summary>
        public static async Task<UploadIconResponseDto> UploadIcon(UploadIconRequestVo vo)
        {
            var request = new HttpRequestMessage(HttpMethod.Post, "api/plugins/uploadIcon");

            var response = await _httpClient.SendAsync(request);
            response.EnsureSuccessStatusCode();
            return (await response.Content.ReadAsStringAsync()).ToPojo<UploadIconResponseDto>();
        }
        /// <summary>
        /// Posts to api/plugins/uploadPluginFile with no body or headers set here. As with
        /// UploadIcon, every failure propagates as an exception.
        /// </summary>
        public static async Task<UploadPluginFileResponseDto> UploadPluginFile(UploadPluginFileRequestVo vo)
        {
            var request = new HttpRequestMessage(HttpMethod.Post, "api/plugins/uploadPluginFile");

            var response = await _httpClient.SendAsync(request);
            response.EnsureSuccessStatusCode();
            return (await response.Content.ReadAsStringAsync()).ToPojo<UploadPluginFileResponseDto>();
        }
        /// <summary>
        /// Uploads a local file as a software package in a multipart POST. A missing file, a
        /// transport error or a bad status all come back as a FAILURE DTO.
        /// </summary>
        public static async Task<UploadSoftwarePackageResponseDto> UploadSoftwarePackage(UploadSoftwarePackageRequestVo vo)
        {
            try
            {
                var request = new HttpRequestMessage(HttpMethod.Post, "api/plugins/uploadSoftwarePackage");

                var filePath = vo.FilePath;
                // Path.GetFileName takes the last path component as the part's file name:
                // dir/setup.zip gives setup.zip.
                var fileName = Path.GetFileName(filePath);
                // File.OpenRead throws for a missing or unreadable path, and the catch below
                // returns that as a FAILURE DTO. Using var keeps the stream open until the method
                // returns, after the awaited send has streamed it.
                using var fileBytes = File.OpenRead(filePath);

                var token = vo.Token;
                // The token is put into the header as given, without passing through
                // TokenHelper.AddBearer as in most other authorized methods here.
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
                // The file is sent as a single form part named file, carrying the file name taken
                // above. StreamContent reads the open stream while the request is being sent.
                var content = new MultipartFormDataContent
                {
                    { new StreamContent(fileBytes), "file", fileName }
                };

                request.Content = content;

                var response = await _httpClient.SendAsync(request);
                response.EnsureSuccessStatusCode();
                return (await response.Content.ReadAsStringAsync()).ToPojo<UploadSoftwarePackageResponseDto>();
            }
            catch (Exception e)
            {
                return new UploadSoftwarePackageResponseDto { Code = ResultCode.FAILURE, Success = false, Message = e.ToString() };
            }
        }
        /// <summary>
        /// Records an installation with a GET whose three values all travel in the query. No
        /// authorization header is set.
        /// </summary>
        public static async Task<AddInstallInfoResponseDto> AddInstallInfo(AddInstallInfoRequestVo vo)
        {
            try
            {
                // DeviceCode is sent under the key macAddress. With DeviceCode AA-BB, ChannelCode
                // c1 and Version 1.0 the path is
                // api/sys/addInstallInfo?macAddress=AA-BB&channelCode=c1&version=1.0, and none of
                // the values is escaped.
                var request = new HttpRequestMessage(HttpMethod.Get, "api/sys/addInstallInfo?macAddress=" + vo.DeviceCode + "&channelCode=" + vo.ChannelCode + "&version=" + vo.Version);

                var response = await _httpClient.SendAsync(request);
                response.EnsureSuccessStatusCode();
                return (await response.Content.ReadAsStringAsync()).ToPojo<AddInstallInfoResponseDto>();
            }
            catch (Exception e)
            {
                return new AddInstallInfoResponseDto { Message = e.ToString(), Success = false, Code = ResultCode.FAILURE };
            }
        }
        /// <summary>
        /// A blocking twin of AddInstallInfo. It builds the same query and maps every failure
        /// through the single catch-all handler.
        /// </summary>
        public static AddInstallInfoResponseDto AddInstallInfoSync(AddInstallInfoRequestVo vo)
        {
            try
            {
                var request = new HttpRequestMessage(HttpMethod.Get, "api/sys/addInstallInfo?macAddress=" + vo.DeviceCode + "&channelCode=" + vo.ChannelCode + "&version=" + vo.Version);

                var response = _httpClient.SendAsync(request).GetAwaiter().GetResult();
                response.EnsureSuccessStatusCode();
                return response.Content.ReadAsStringAsync().GetAwaiter().GetResult().ToPojo<AddInstallInfoResponseDto>();
            }
            catch (Exception e)
            {
                return new AddInstallInfoResponseDto { Message = e.ToString(), Success = false, Code = ResultCode.FAILURE };
            }
        }
        /// <summary>
        /// This GetUserInfo overload is chosen when the argument is a FooRequestVo. It calls
        /// api/test/foo and returns a FooResponseDto, not the user-info endpoint used by the other
        /// overload.
        /// </summary>
        public static async Task<FooResponseDto> GetUserInfo(FooRequestVo vo)
        {
            try
            {
                if (vo.Token == null)
                {
                    throw new Exception("token 为空");
                }
                var request = new HttpRequestMessage(HttpMethod.Get, "api/test/foo");
                var tt = TokenHelper.AddBearer(vo.Token);
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", tt);
                var response = await _httpClient.SendAsync(request);
                response.EnsureSuccessStatusCode();
                return (await response.Content.ReadAsStringAsync()).ToPojo<FooResponseDto>();
            }
            catch (Exception e)
            {
                return new FooResponseDto { Code = ResultCode.FAILURE, Success = false, Message = e.ToString() };
            }
        }
        /// <summary>
        /// Changes the user's avatar by sending the URL as a form part. A null AvatarUrl makes
        /// StringContent throw before anything is sent, and the catch returns that as a FAILURE
        /// DTO.
        /// </summary>
        public static async Task<ModifyAvatarResponseDto> ModifyAvatar(ModifyAvatarRequestVo vo)
        {
            try
            {
                var request = new HttpRequestMessage(HttpMethod.Post, "api/user/modifyAvatar");
                var token = TokenHelper.AddBearer(vo.Token);
                var avatarUrl = vo.AvatarUrl;
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);

                var content = new MultipartFormDataContent
                {
                    { new StringContent(avatarUrl),"avatarUrl" }
                };

                request.Content = content;

                var response = await _httpClient.SendAsync(request);
                response.EnsureSuccessStatusCode();
                return (await response.Content.ReadAsStringAsync()).ToPojo<ModifyAvatarResponseDto>();
            }
            catch (Exception e)
            {
                return new ModifyAvatarResponseDto { Code = ResultCode.FAILURE, Success = false, Message = e.ToString() };
            }
        }
        /// <summary>
        /// Changes the password with a JSON POST that carries no authorization header. The result
        /// is read into ModifyPasswordRequestDto.
        /// </summary>
        public static async Task<ModifyPasswordRequestDto> ModifyPassword(ModifyPasswordRequestVo vo)
        {
            try
            {
                var request = new HttpRequestMessage(HttpMethod.Post, "api/user/modifyPassword");
                var content = new StringContent(vo.ToJson(), null, "application/json");

                // Only the content that Normalize returns is attached, as in AddSoftware.
                content = content.Normalize();

                request.Content = content;

                var response = await _httpClient.SendAsync(request);
                response.EnsureSuccessStatusCode();
                return (await response.Content.ReadAsStringAsync()).ToPojo<ModifyPasswordRequestDto>();
            }
            catch (Exception e)
            {
                return new ModifyPasswordRequestDto { Code = ResultCode.FAILURE, Success = false, Message = e.ToString() };
            }
        }
        /// <summary>
        /// Renames the user through a form part called userName. There is no try block, so a null
        /// UserName (ArgumentNullException from StringContent), a transport error or a bad status
        /// reaches the caller as an exception.
        /// </summary>
        public static async Task<ModifyUserNameResponseDto> ModifyUserName(ModifyUserNameRequestVo vo)
        {
            var request = new HttpRequestMessage(HttpMethod.Post, "api/user/modifyUsername");
            var token = TokenHelper.AddBearer(vo.Token);
            var content = new MultipartFormDataContent
            {
                { new StringContent(vo.UserName), "userName" }
            };

            // The header is set after the content is built. The order does not matter, since
            // nothing is sent until SendAsync is called.
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);

            request.Content = content;

            var response = await _httpClient.SendAsync(request);
            response.EnsureSuccessStatusCode();
            return (await response.Content.ReadAsStringAsync()).ToPojo<ModifyUserNameResponseDto>();
        }
        /// <summary>
        /// Logs in by phone number with an unauthenticated JSON POST. The body goes through ToJson
        /// and then Normalize.
        /// </summary>
        public static async Task<PhoneNumberLoginRequestDto> PhoneNumberLogin(PhoneNumberLoginRequestVo vo)
        {
            try
            {
                var request = new HttpRequestMessage(HttpMethod.Post, "api/user/phoneNumberLogin");
                var content = new StringContent(vo.ToJson(), null, "application/json");

                content = content.Normalize();

                request.Content = content;

                var response = await _httpClient.SendAsync(request);
                response.EnsureSuccessStatusCode();
                return (await response.Content.ReadAsStringAsync()).ToPojo<PhoneNumberLoginRequestDto>();
            }
            catch (Exception e)
            {
                return new PhoneNumberLoginRequestDto { Code = ResultCode.FAILURE, Success = false, Message = e.ToString() };
            }
        }
        /// <summary>
        /// Registers a new user with an unauthenticated JSON POST. Every failure is returned
        /// through e.ToString().
        /// </summary>
        public static async Task<RegisterResponseDto> Register(RegisterRequestVo vo)
        {
            try
            {
                var request = new HttpRequestMessage(HttpMethod.Post, "api/user/register");
                var content = new StringContent(vo.ToJson(), null, "application/json");

                content = content.Normalize();
                request.Content = content;

                var response = await _httpClient.SendAsync(request);
                response.EnsureSuccessStatusCode();
                return (await response.Content.ReadAsStringAsync()).ToPojo<RegisterResponseDto>();
            }
            catch (Exception e)
            {
                return new RegisterResponseDto { Code = ResultCode.FAILURE, Success = false, Message = e.ToString() };
            }
        }
        /// <summary>
        /// Uploads a local file to api/user/upload. It works like UploadSoftwarePackage: a single
        /// part named file, the raw token in the header, and the stream held open until the method
        /// ends.
        /// </summary>
        public static async Task<UploadResponseDto> Upload(UploadRequestVo vo)
        {
            try
            {
                var request = new HttpRequestMessage(HttpMethod.Post, "api/user/upload");

                var filePath = vo.FilePath;
                var fileName = Path.GetFileName(filePath);
                using var fileBytes = File.OpenRead(filePath);

                var token = vo.Token;
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
                var content = new MultipartFormDataContent
                {
                    { new StreamContent(fileBytes), "file", fileName }
                };

                request.Content = content;

                var response = await _httpClient.SendAsync(request);
                response.EnsureSuccessStatusCode();
                return (await response.Content.ReadAsStringAsync()).ToPojo<UploadResponseDto>();
            }
            catch (Exception e)
            {
                return new UploadResponseDto { Code = ResultCode.FAILURE, Success = false, Message = e.ToString() };
            }
        }
        /// <summary>
        /// Lists coin packages for purchase. Like the other VIP calls, it checks for a null token
        /// and maps network failures and bad statuses to the fixed message.
        /// </summary>
        public static async Task<GetCoinPackageListResponseDto> GetCoinPackageList(GetCoinPackageListRequestVo vo)
        {
            try
            {
                if (vo.Token == null)
                {
                    throw new Exception("token 为空");
                }
                var request = new HttpRequestMessage(HttpMethod.Get, "api/vip/getCoinPackageList");
                var tt = TokenHelper.AddBearer(vo.Token);
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", tt);
                var response = await _httpClient.SendAsync(request);
                response.EnsureSuccessStatusCode();
                return (await response.Content.ReadAsStringAsync()).ToPojo<GetCoinPackageListResponseDto>();
            }
            catch (HttpRequestException)
            {
                return new GetCoinPackageListResponseDto { Code = ResultCode.FAILURE, Success = false, Message = "可能因为网络问题导致请求失败" };
            }
            catch (Exception e)
            {
                return new GetCoinPackageListResponseDto { Code = ResultCode.FAILURE, Success = false, Message = e.ToString() };
            }
        }
        /// <summary>
        /// Reads the user's membership details. It follows the same token check and error mapping
        /// as GetCoinPackageList.
        /// </summary>
        public static async Task<GetMemberInfoResponseDto> GetMemberInfo(GetMemberInfoRequestVo vo)
        {
            try
            {
                if (vo.Token == null)
                {
                    throw new Exception("token 为空");
                }
                var request = new HttpRequestMessage(HttpMethod.Get, "api/vip/getMemberInfo");
                var tt = TokenHelper.AddBearer(vo.Token);
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", tt);
                var response = await _httpClient.SendAsync(request);
                response.EnsureSuccessStatusCode();
                return (await response.Content.ReadAsStringAsync()).ToPojo<GetMemberInfoResponseDto>();
            }
            catch (HttpRequestException)
            {
                return new GetMemberInfoResponseDto { Code = ResultCode.FAILURE, Success = false, Message = "可能因为网络问题导致请求失败" };
            }
            catch (Exception e)
            {
                return new GetMemberInfoResponseDto { Code = ResultCode.FAILURE, Success = false, Message = e.ToString() };
            }
        }
        /// <summary>
        /// Lists the membership levels on offer, with the same pattern as the two VIP methods
        /// above.
        /// </summary>
        public static async Task<GetVIPListResponseDto> GetVIPList(GetVIPListRequestVo vo)
        {

            try
            {
                if (vo.Token == null)
                {
                    throw new Exception("token 为空");
                }
                var request = new HttpRequestMessage(HttpMethod.Get, "api/vip/getVipList");
                var tt = TokenHelper.AddBearer(vo.Token);
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", tt);
                var response = await _httpClient.SendAsync(request);
                response.EnsureSuccessStatusCode();
                return (await response.Content.ReadAsStringAsync()).ToPojo<GetVIPListResponseDto>();
            }
            catch (HttpRequestException)
            {
                return new GetVIPListResponseDto { Code = ResultCode.FAILURE, Success = false, Message = "可能因为网络问题导致请求失败" };
            }
            catch (Exception e)
            {
                return new GetVIPListResponseDto { Code = ResultCode.FAILURE, Success = false, Message = e.ToString() };
            }
        }
        public static async Task<RedeemVipResponseDto> RedeemVip(RedeemVipRequestVo vo)
        {
            try
            {
                if (vo.Token == null)
                {
                    throw new Exception("token 为空");
                }
                // A null, empty or whitespace code is rejected before any request is sent. The
                // NullReferenceException thrown here is an ordinary throw caught by the general
                // handler, so Message holds its text.
                if (string.IsNullOrWhiteSpace(vo.RedeemCode))
                {
                    throw new NullReferenceException("兑换码为空");
                }
                var request = new HttpRequestMessage(HttpMethod.Post, "api/vip/redeemVip");
                var tt = TokenHelper.AddBearer(vo.Token);
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", tt);
                // The redeem code is sent as a single form part named redeemCode. The check above
                // ensures that StringContent never receives null here.
                var content = new MultipartFormDataContent
                {
                    { new StringContent(vo.RedeemCode), "redeemCode" }
                };

                request.Content = content;

                var response = await _httpClient.SendAsync(request);
                response.EnsureSuccessStatusCode();
                return (await response.Content.ReadAsStringAsync()).ToPojo<RedeemVipResponseDto>();
            }
            catch (HttpRequestException)
            {
                return new RedeemVipResponseDto { Code = ResultCode.FAILURE, Success = false, Message = "可能因为网络问题导致请求失败" };
            }
            catch (Exception e)
            {
                return new RedeemVipResponseDto { Code = ResultCode.FAILURE, Success = false, Message = e.ToString() };
            }
        }
        /// <summary>
        /// Fetches a login QR code with an anonymous GET. The parameter defaults to null, and a
        /// null argument is accepted because the request is built from the fixed path alone.
        /// </summary>
        public static async Task<GetLoginQrCodeResponseDto> GetLoginQrCode(GetLoginQrCodeRequestVo vo = null)
        {
            try
            {
                var request = new HttpRequestMessage(HttpMethod.Get, "api/wx/getLoginQrCode");

                var response = await _httpClient.SendAsync(request);
                response.EnsureSuccessStatusCode();
                return (await response.Content.ReadAsStringAsync()).ToPojo<GetLoginQrCodeResponseDto>();
            }
            catch (Exception e)
            {
                return new GetLoginQrCodeResponseDto { Code = ResultCode.FAILURE, Success = false, Message = e.ToString() };
            }
        }
        /// <summary>
        /// Logs in with a WeChat open id, sending uuid and channel as form parts with no
        /// authorization header. A null in either field fails before sending and comes back as a
        /// FAILURE DTO.
        /// </summary>
        public static async Task<WechatOpenIdLoginResponseDto> WechatOpenIdLogin(WechatOpenIdLoginRequestVo vo)
        {

            try
            {
                var request = new HttpRequestMessage(HttpMethod.Post, "api/wx/wechatOpenIdLogin");

                var content = new MultipartFormDataContent
                {
                    { new StringContent(vo.UUID), "uuid" },
                    { new StringContent(vo.Channel), "channel" }
                };
                request.Content = content;

                var response = await _httpClient.SendAsync(request);
                response.EnsureSuccessStatusCode();
                return (await response.Content.ReadAsStringAsync()).ToPojo<WechatOpenIdLoginResponseDto>();
            }
            catch (Exception e)
            {
                return new WechatOpenIdLoginResponseDto { Code = ResultCode.FAILURE, Success = false, Message = e.ToString() };
            }
        }
        /// <summary>
        /// Asks the server to send an SMS with an unauthenticated JSON POST. The result is read
        /// into SendSmsRequestDto.
        /// </summary>
        public static async Task<SendSmsRequestDto> SendSms(SendSmsRequestVo vo)
        {
            try
            {
                var request = new HttpRequestMessage(HttpMethod.Post, "api/user/sendSms");
                var content = new StringContent(vo.ToJson(), null, "application/json");
                content = content.Normalize();

                request.Content = content;

                var response = await _httpClient.SendAsync(request);
                response.EnsureSuccessStatusCode();
                return (await response.Content.ReadAsStringAsync()).ToPojo<SendSmsRequestDto>();
            }
            catch (Exception e)
            {
                return new SendSmsRequestDto { Code = ResultCode.FAILURE, Success = false, Message = e.ToString() };
            }
        }
        /// <summary>
        /// The user-info overload for GetUserInfoRequestVo. It rejects a null token and then
        /// performs an authorized GET on api/user/getUserInfo, reporting every failure through a
        /// single catch-all handler.
        /// </summary>
        public static async Task<GetUserInfoResponseDto> GetUserInfo(GetUserInfoRequestVo vo)
        {
            try
            {
                if (vo.Token == null)
                {
                    throw new Exception("token 为空");
                }
                var request = new HttpRequestMessage(HttpMethod.Get, "api/user/getUserInfo");
                var tt = TokenHelper.AddBearer(vo.Token);
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", tt);
                var response = await _httpClient.SendAsync(request);
                response.EnsureSuccessStatusCode();
                return (await response.Content.ReadAsStringAsync()).ToPojo<GetUserInfoResponseDto>();
            }
            catch (Exception e)
            {
                return new GetUserInfoResponseDto { Code = ResultCode.FAILURE, Success = false, Message = e.ToString() };
            }
        }
        /// <summary>
        /// Logs in with credentials sent as normalized JSON. It sets no authorization header and
        /// maps failures to a LoginResponseDto.
        /// </summary>
        public static async Task<LoginResponseDto> Login(LoginRequestVo vo)
        {
            try
            {
                var request = new HttpRequestMessage(HttpMethod.Post, "api/user/login");
                var content = new StringContent(vo.ToJson(), null, "application/json");

                content = content.Normalize();

                request.Content = content;

                var response = await _httpClient.SendAsync(request);
                response.EnsureSuccessStatusCode();
                return (await response.Content.ReadAsStringAsync()).ToPojo<LoginResponseDto>();
            }
            catch (Exception e)
            {
                return new LoginResponseDto { Code = ResultCode.FAILURE, Success = false, Message = e.ToString() };
            }
        }
        /// <summary>
        /// Fetches the plugin groups with an authorized GET that has no null-token check. Any
        /// failure becomes a FAILURE DTO carrying the exception text.
        /// </summary>
        public static async Task<GetPluginGroupResponseDto> GetPluginGroup(GetPluginGroupRequestVo vo)
        {
            try
            {
                var request = new HttpRequestMessage(HttpMethod.Get, "api/plugins/getPluginGroup");
                var tt = TokenHelper.AddBearer(vo.Token);
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", tt);

                var response = await _httpClient.SendAsync(request);
                response.EnsureSuccessStatusCode();
                return (await response.Content.ReadAsStringAsync()).ToPojo<GetPluginGroupResponseDto>();
            }
            catch (Exception e)
            {
                return new GetPluginGroupResponseDto { Code = ResultCode.FAILURE, Success = false, Message = e.ToString() };
            }
        }
    }
}
