/*
 * Sends three POST requests through the shared _httpClient, each to a relative path, and parses
 * the JSON reply into a response DTO with ToPojo. The software package upload sends a file as
 * multipart form data with a bearer token. The login sends uuid and channel as form fields. Those
 * two methods catch every exception and return a FAILURE result whose Message holds the exception
 * text, including the exception EnsureSuccessStatusCode throws on a non-success status; the plugin
 * file upload lets exceptions reach the caller.
 */
using Dorlatra.CyteLor.Common;
using Dorlatra.CyteLor.Dto.Plugins;
using Dorlatra.CyteLor.Dto.Wx;
using Dorlatra.CyteLor.Extensions;
using Dorlatra.CyteLor.Vo.Plugins;
using Dorlatra.CyteLor.Vo.Wx;
using System;
using System.ComponentModel;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace Dorlatra.CyteLor.API
{
    /**
     * 你知道吗，有些东西我们是用DEBUG来做的，所以永远也无法编译进元数据里面去。
     */
    [Description("你知道吗，有些东西我们是用DEBUG来做的，所以永远也无法编译进元数据里面去。")]
    public static partial class API
    {
		
		/// <summary>
		/// No body or headers are sent, and a failure status or parse error throws to the caller
		/// instead of becoming a FAILURE result.
		/// </summary>
		public static async Task<UploadPluginFileResponseDto> uploadPluginFile() 
		{
		  string url = $"api/plugins/uploadPluginFile";
		  HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, url);
		  HttpResponseMessage response = await _httpClient.SendAsync(request);
		  response.EnsureSuccessStatusCode();
		  var pluginFileInfo = (await response.Content.ReadAsStringAsync()).ToPojo<UploadPluginFileResponseDto>();
		  return pluginFileInfo;
		}
		public static async Task<UploadSoftwarePackageResponseDto> uploadSoftwarePackage(UploadSoftwarePackageRequestVo vo) 
		{
		    FileStream fileStream = null;
		    try
		    {
                string url = $"api/plugins/uploadSoftwarePackage";
				HttpMethod method = HttpMethod.Post;
				string filename = vo.FilePath;
				// Only the file name goes into the form part, so C:\pkgs\app.zip is sent as
				// app.zip.
				string filePath = Path.GetFileName(filename);
				fileStream = File.OpenRead(filename);
                string token = vo.Token;
                HttpRequestMessage request = new HttpRequestMessage(method, url);
				request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token);
				var multipartContent = new MultipartFormDataContent();
				multipartContent.Add(new StreamContent(fileStream), "file", filePath);
				request.Content = multipartContent;
			    HttpResponseMessage response = await _httpClient.SendAsync(request);
			    response.EnsureSuccessStatusCode();
			    // The request has already been sent, so the stream is no longer needed and reading
			    // the reply does not depend on it.
			    fileStream.Close();

			    var softwarePackage = (await response.Content.ReadAsStringAsync()).ToPojo<UploadSoftwarePackageResponseDto>();
			    return softwarePackage;
		    }
		    catch(Exception e)
		    {
				return new UploadSoftwarePackageResponseDto(){
					Code = ResultCode.FAILURE,
					Success = false,
					Message = e.ToString()
				};
		    }
		    finally
		    {
		        // The null check covers File.OpenRead throwing before the stream was assigned,
		        // such as for a missing file; closing again after the earlier Close is harmless.
		        fileStream?.Close();
		    }
		}

		public static async Task<WechatOpenIdLoginResponseDto> wechatOpenIdLogin(WechatOpenIdLoginRequestVo vo)
		{
			try
			{
				string url = $"api/wx/wechatOpenIdLogin";
				HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, url);
				// A null UUID or Channel makes StringContent throw, and the catch returns that as
				// a FAILURE result.
				MultipartFormDataContent formContent = new MultipartFormDataContent
				{
				    { new StringContent(vo.UUID), "uuid" },
				    { new StringContent(vo.Channel), "channel" }
				};
				request.Content = formContent;
				HttpResponseMessage response = await _httpClient.SendAsync(request);
				response.EnsureSuccessStatusCode();
				var loginInfo = (await response.Content.ReadAsStringAsync()).ToPojo<WechatOpenIdLoginResponseDto>();
				return loginInfo;
			}
			catch(Exception e)
			{
				return new WechatOpenIdLoginResponseDto(){
					Code = ResultCode.FAILURE,
					Success = false,
					Message = e.ToString()
				};
			}
		}
		
	}
}
