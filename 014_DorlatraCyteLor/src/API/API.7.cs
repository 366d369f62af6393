/*
 * Wraps the service's HTTP endpoints as static async methods. Each one builds a POST request,
 * sends it through the shared httpClient, requires a success status and turns the JSON reply into
 * the matching Dto with ToPojo. SendSms, Register and PhoneNumberLogin send the whole Vo as a JSON
 * body. ModifyUserName and RedeemVip send one multipart form field with a bearer Authorization
 * header, and Upload streams a local file as multipart. Most methods catch every exception and
 * return a Dto with Code FAILURE and Success false, so callers test Success rather than catch.
 * ModifyUserNameAsync and UploadIconAsync have no catch, so their exceptions reach the caller.
 */
using System.ComponentModel;
using Dorlatra.CyteLor.Common;
using Dorlatra.CyteLor.Dto.Plugins;
using Dorlatra.CyteLor.Dto.User;
using Dorlatra.CyteLor.Dto.VIP;
using Dorlatra.CyteLor.Extensions;
using Dorlatra.CyteLor.Helpers;
using Dorlatra.CyteLor.Vo.User;
using Dorlatra.CyteLor.Vo.VIP;
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace Dorlatra.CyteLor.API
{
    [Description("你知道吗，有些东西我们是用DEBUG来做的，所以永远也无法编译进元数据里面去。")]
    public static partial class API
    {
        /// <summary>
        /// 请求发送验证消息
        /// </summary>
        /// <param name="vo">请求发送验证消息Vo</param>
        /// <returns>请求发送验证消息Dto</returns>
        public static async Task<SendSmsRequestDto> SendSmsAsync(SendSmsRequestVo vo)
        {
            // Declared outside the try so that both the success path and the catch block fill and
            // return the same variable.
            SendSmsRequestDto smsRequestDto;
            try
            {
                string url = "api/user/sendSms";
                // The path is relative, so the shared httpClient must have a base address for
                // SendAsync to accept the request.
                HttpRequestMessage requestMessage = new HttpRequestMessage(HttpMethod.Post, url);
                // 将对象序列化为 JSON
                StringContent smsContent = new StringContent(vo.ToJson(), null, "application/json");
                // The content is replaced by what the Normalize extension returns before it is
                // attached, so the request carries the normalized content, not the original.
                smsContent = smsContent.Normalize();
                requestMessage.Content = smsContent;
                // A transport failure or timeout throws here and lands in the catch below, so this
                // method never throws for network reasons.
                HttpResponseMessage responseMessage = await httpClient.SendAsync(requestMessage);
                // 检查HTTP响应状态码是否成功
                responseMessage.EnsureSuccessStatusCode();
                // Reached only after a 2xx status; a 4xx or 5xx makes EnsureSuccessStatusCode
                // throw HttpRequestException, which the catch turns into a failure Dto.
                string content = await responseMessage.Content.ReadAsStringAsync();
                smsRequestDto = content.ToPojo<SendSmsRequestDto>();
                return smsRequestDto;
            }
            catch (Exception ex)
            {
                // The message holds ex.ToString(), so it carries the exception type and stack
                // trace as well as its text; a null vo also ends here, because vo.ToJson throws
                // inside the try.
                smsRequestDto = new SendSmsRequestDto()
                {
                    Code = ResultCode.FAILURE,
                    Success = false,
                    Message = ex.ToString()
                };
                return smsRequestDto;
            }
        }

        /// <summary>
        /// 请求注册
        /// </summary>
        /// <param name="vo">请求注册Vo</param>
        /// <returns>请求注册Dto</returns>
        public static async Task<RegisterResponseDto> RegisterAsync(RegisterRequestVo vo)
        {
            // Follows the same JSON-post, check-status, deserialize path as SendSmsAsync, only
            // with the register path and Dto type.
            RegisterResponseDto registerResponseDto;
            try
            {
                string url = "api/user/register";
                HttpRequestMessage requestMessage = new HttpRequestMessage(HttpMethod.Post, url);
                StringContent smsContent = new StringContent(vo.ToJson(), null, "application/json");
                smsContent = smsContent.Normalize();
                requestMessage.Content = smsContent;
                HttpResponseMessage responseMessage = await httpClient.SendAsync(requestMessage);
                // 检查HTTP响应状态码是否成功
                responseMessage.EnsureSuccessStatusCode();
                string content = await responseMessage.Content.ReadAsStringAsync();
                registerResponseDto = content.ToPojo<RegisterResponseDto>();
                return registerResponseDto;
            }
            catch (Exception ex)
            {
                registerResponseDto = new RegisterResponseDto()
                {
                    Code = ResultCode.FAILURE,
                    Success = false,
                    Message = ex.ToString()
                };
                return registerResponseDto;
            }
        }

        /// <summary>
        /// 请求使用手机登录
        /// </summary>
        /// <param name="vo">请求使用手机登录Vo</param>
        /// <returns>请求使用手机登录Dto</returns>
        public static async Task<PhoneNumberLoginRequestDto> PhoneNumberLoginAsync(PhoneNumberLoginRequestVo vo)
        {
            // Same flow as RegisterAsync; any failure, including an unparsable body, comes back as
            // a FAILURE Dto and not as an exception.
            PhoneNumberLoginRequestDto loginRequestDto;
            try
            {
                string url = "api/user/phoneNumberLogin";
                HttpRequestMessage requestMessage = new HttpRequestMessage(HttpMethod.Post, url);
                StringContent smsContent = new StringContent(vo.ToJson(), null, "application/json");
                smsContent = smsContent.Normalize();
                requestMessage.Content = smsContent;
                HttpResponseMessage responseMessage = await httpClient.SendAsync(requestMessage);
                // 检查HTTP响应状态码是否成功
                responseMessage.EnsureSuccessStatusCode();
                string content = await responseMessage.Content.ReadAsStringAsync();
                loginRequestDto = content.ToPojo<PhoneNumberLoginRequestDto>();
                return loginRequestDto;
            }
            catch (Exception ex)
            {
                loginRequestDto = new PhoneNumberLoginRequestDto()
                {
                    Code = ResultCode.FAILURE,
                    Success = false,
                    Message = ex.ToString()
                };
                return loginRequestDto;
            }
        }


        /// <summary>
        /// 请求修改用户名
        /// </summary>
        /// <param name="vo">请求修改用户名Vo</param>
        /// <returns>请求修改用户名Dto</returns>
        public static async Task<ModifyUserNameResponseDto> ModifyUserNameAsync(ModifyUserNameRequestVo vo)
        {
            // There is no try here, so a null vo, a failed status or a network error throws to the
            // caller instead of returning a failure Dto.
            string url = "api/user/modifyUsername";
            string token = TokenHelper.AddBearer(vo.Token);
            HttpRequestMessage requestMessage = new HttpRequestMessage(HttpMethod.Post, url);
            MultipartFormDataContent formDataContent = new MultipartFormDataContent();
            formDataContent.Add(new StringContent(vo.UserName), "userName");//写入修改的用户名字符串至表单
            // The scheme is given as "Bearer" and the parameter is whatever TokenHelper.AddBearer
            // returned for vo.Token, so the header value is built from both.
            requestMessage.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
            requestMessage.Content = formDataContent;

            // The reply is read as JSON even though the request is a multipart form; only the
            // request encoding differs from the JSON-body methods.
            HttpResponseMessage responseMessage = await httpClient.SendAsync(requestMessage);
            // 检查HTTP响应状态码是否成功
            responseMessage.EnsureSuccessStatusCode();
            string content = await responseMessage.Content.ReadAsStringAsync();
            ModifyUserNameResponseDto modifyResponseDto = content.ToPojo<ModifyUserNameResponseDto>();

            return modifyResponseDto;
        }


        /// <summary>
        /// Checks its input before any network call, and any error becomes a FAILURE Dto, but with
        /// different message text for HTTP errors and for all other errors.
        /// </summary>
        public static async Task<RedeemVipResponseDto> RedeemVipAsync(RedeemVipRequestVo vo)
        {
            try
            {
                // Only a null token is rejected here; an empty token passes this check and goes on
                // to the header.
                if (vo.Token == null)
                {
                    throw new Exception("token 为空");
                }
                // A null, empty or whitespace redeem code is rejected with a
                // NullReferenceException, which the general catch below turns into a failure Dto.
                if (string.IsNullOrWhiteSpace(vo.RedeemCode))
                {
                    throw new NullReferenceException("兑换码为空");
                }
                string url = "api/vip/redeemVip";
                HttpRequestMessage requestMessage = new HttpRequestMessage(HttpMethod.Post, url);
                string token = TokenHelper.AddBearer(vo.Token);
                requestMessage.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);

                MultipartFormDataContent formDataContent = new MultipartFormDataContent();
                formDataContent.Add(new StringContent(vo.RedeemCode), "redeemCode");//写入兑换码至表单
                requestMessage.Content = formDataContent;

                HttpResponseMessage responseMessage = await httpClient.SendAsync(requestMessage);
                // 检查HTTP响应状态码是否成功
                responseMessage.EnsureSuccessStatusCode();
                string content = await responseMessage.Content.ReadAsStringAsync();
                RedeemVipResponseDto responseDto = content.ToPojo<RedeemVipResponseDto>();

                return responseDto;
            }
            catch (HttpRequestException)
            {
                // Catches non-2xx statuses from EnsureSuccessStatusCode as well as connection
                // failures, and replaces the exception with a fixed message, so no detail from it
                // reaches the caller.
                RedeemVipResponseDto redeemVipResponseDto = new RedeemVipResponseDto()
                {
                    Code = ResultCode.FAILURE,
                    Success = false,
                    Message = $"{"可能因为网络问题导致请求失败"}"
                };
                return redeemVipResponseDto;
            }
            catch (Exception ex)
            {
                // Covers the input checks above and any parsing error; here the full ex.ToString()
                // becomes the message.
                RedeemVipResponseDto redeemVipResponseDto = new RedeemVipResponseDto()
                {
                    Code = ResultCode.FAILURE,
                    Success = false,
                    Message = ex.ToString()
                };
                return redeemVipResponseDto;
            }

        }

        /// <summary>
        /// 请求上传文件
        /// </summary>
        /// <param name="vo">请求上传文件Vo</param>
        /// <returns>请求上传文件Dto</returns>
        public static async Task<UploadResponseDto> UploadAsync(UploadRequestVo vo)
        {
            // Declared outside the try so the finally block can close the stream even when opening
            // succeeded but a later step threw.
            FileStream fileStream = null;
            try
            {
                string url = "api/user/upload";
                string filePath = vo.FilePath;
                string fileName = Path.GetFileName(filePath);
                // A missing or unreadable file throws here and returns a failure Dto; fileStream
                // stays null, so the finally block does nothing.
                fileStream = File.OpenRead(filePath);
                HttpRequestMessage requestMessage = new HttpRequestMessage(HttpMethod.Post, url);

                MultipartFormDataContent formDataContent = new MultipartFormDataContent();
                // The form field is named "file" and the file name is sent as its filename, so the
                // server sees only the name, not the local directory.
                formDataContent.Add(new StreamContent(fileStream), "file", fileName);
                requestMessage.Content = formDataContent;

                HttpResponseMessage responseMessage = await httpClient.SendAsync(requestMessage);
                // 检查HTTP响应状态码是否成功
                responseMessage.EnsureSuccessStatusCode();
                // Closes the stream once the upload has been accepted; the finally block calls
                // Close again, which has no further effect on a stream already closed.
                fileStream.Close();
                string content = await responseMessage.Content.ReadAsStringAsync();
                UploadResponseDto responseDto = content.ToPojo<UploadResponseDto>();

                return responseDto;
            }
            catch (Exception ex)
            {
                UploadResponseDto uploadResponseDto = new UploadResponseDto()
                {
                    Code = ResultCode.FAILURE,
                    Success = false,
                    Message = ex.ToString()
                };
                return uploadResponseDto;
            }
            finally
            {
                // The null-conditional covers the case where File.OpenRead never returned, for
                // example a bad path.
                fileStream?.Close();
            }
        }

        /// <summary>
        /// 请求获取当前的图标更新版本
        /// </summary>
        /// <returns>当前的图标更新版本Dto</returns>
        public static async Task<UploadIconResponseDto> UploadIconAsync()
        {
            // Despite the method name, nothing is uploaded; the POST has no body and the reply
            // carries the current icon update version.
            string url = "api/plugins/uploadIcon";

            HttpRequestMessage requestMessage = new HttpRequestMessage(HttpMethod.Post, url);


            // Without a catch, network errors, non-success statuses and parse errors all throw to
            // the caller.
            HttpResponseMessage responseMessage = await httpClient.SendAsync(requestMessage);
            // 检查HTTP响应状态码是否成功
            responseMessage.EnsureSuccessStatusCode();
            string content = await responseMessage.Content.ReadAsStringAsync();
            UploadIconResponseDto responseDto = content.ToPojo<UploadIconResponseDto>();

            return responseDto;
        }

    }
}
