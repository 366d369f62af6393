/*
 * Wraps the drawing tool's online service endpoints as static async methods that all share one
 * HttpClient, which the static constructor creates. Each method builds a relative request path and
 * attaches a Bearer authorization header when its request object carries a token. It then sends
 * the request, requires a success status and parses the JSON body into that method's response
 * type. The plugin-group, software, install, package and order calls turn failures into a response
 * with a failure code, Success set to false and an error message. Callers of these methods
 * therefore check Success rather than catch exceptions.
 */
using Dorlatra.CyteLor.Common;
using Dorlatra.CyteLor.Dto.Draw;
using Dorlatra.CyteLor.Dto.Pay;
using Dorlatra.CyteLor.Dto.Plugins;
using Dorlatra.CyteLor.Dto.Sys;
using Dorlatra.CyteLor.Extensions;
using Dorlatra.CyteLor.Helpers;
using Dorlatra.CyteLor.Vo.Draw;
using Dorlatra.CyteLor.Vo.Pay;
using Dorlatra.CyteLor.Vo.Plugins;
using Dorlatra.CyteLor.Vo.Sys;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

/*
	API 列表
 */

namespace Dorlatra.CyteLor.API
{
	public static partial class API
	{
		/// <summary>
		/// Runs once before any member of the class is used, so every call shares one client and
		/// its connections. Request paths have no leading slash and resolve against the base
		/// address, so "api/sys/addInstallInfo" becomes that host followed by
		/// /api/sys/addInstallInfo.
		/// </summary>
		static API()
		{
			nsSiiXAP8W7 = new HttpClient
			{
				BaseAddress = new Uri("https://plugins.api.example"),
			};
		}


		#region plugins 插件

		/// <summary>
		/// 获取热门插件
		/// </summary>
		/// <param name="vo"></param>
		/// <returns></returns>
		public static async Task<GetPluginGroupResponseDto> GetPluginGroup(GetPluginGroupRequestVo vo)
		{
			try
			{
				// A null property interpolates as an empty string, so a null ChannelGroupId with
				// Type 2 gives channelGroupId=&type=2.
				string url = $"api/plugins/getPluginGroup?channelGroupId={vo.ChannelGroupId}&type={vo.Type}";
				HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, url);
				HttpResponseMessage response = await nsSiiXAP8W7.SendAsync(request);
				// EnsureSuccessStatusCode throws HttpRequestException on any non-2xx status, so an
				// error body is never parsed and ends in the catch below.
				response.EnsureSuccessStatusCode();
				var content = await response.Content.ReadAsStringAsync();
				var result = content.ToPojo<GetPluginGroupResponseDto>();
				return result;
			}
			catch (Exception ex)
			{
				// ex.ToString() carries the exception type, message and stack trace, so Message
				// holds diagnostic text rather than a user-facing sentence.
				var f = new GetPluginGroupResponseDto
				{
					Message = ex.ToString(),
					Success = false,
					Code = ResultCode.FAILURE,
				};
				return f;
			}
		}

		/// <summary>
		/// 获取基础组件集合
		/// </summary>
		public static async Task<GetCommonPluginsResponseDto> GetCommonPlugins()
		{
			string url = "api/plugins/getCommonPlugins";
			// The POST is sent with no body. The send, the status check or the parse can throw,
			// and the exception reaches the caller.
			HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, url);
			HttpResponseMessage response = await nsSiiXAP8W7.SendAsync(request);
			response.EnsureSuccessStatusCode();
			var content = await response.Content.ReadAsStringAsync();
			var result = content.ToPojo<GetCommonPluginsResponseDto>();
			return result;
		}

		/// <summary>
		/// 添加我的应用
		/// </summary>
		/// <param name="vo"></param>
		/// <returns></returns>
		public static async Task<AddSoftwareResponseDto> AddSoftware(AddSoftwareRequestVo vo)
		{
			try
			{
				string url = $"api/plugins/addSoftware";
				HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, url);
				var bearer = TokenHelper.AddBearer(vo.Token);
				// The header uses the Bearer scheme, with the value returned by AddBearer as its
				// parameter.
				request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", bearer);

				var jsonBody = vo.ToJson();
				// A null encoding makes StringContent use UTF-8, so the Content-Type is
				// application/json; charset=utf-8 before Normalize runs.
				var content = new StringContent(jsonBody, null, "application/json");
				content = content.Normalize();
				request.Content = content;

				HttpResponseMessage response = await nsSiiXAP8W7.SendAsync(request);
				response.EnsureSuccessStatusCode();
				var str = await response.Content.ReadAsStringAsync();
				var result = str.ToPojo<AddSoftwareResponseDto>();
				return result;
			}
			catch (Exception ex)
			{
				var f = new AddSoftwareResponseDto
				{
					Code = ResultCode.FAILURE,
					Message = ex.ToString(),
					Success = false,
				};
				return f;
			}
		}
		#endregion


		#region sys 系统

		/// <summary>
		/// 添加安装信息
		/// </summary>
		/// <returns></returns>
		public static async Task<AddInstallInfoResponseDto> AddInstallInfo(AddInstallInfoRequestVo vo)
		{
			try
			{
				// DeviceCode is sent under the query key macAddress. As this is a GET, all install
				// data travels in the query string.
				string url = $"api/sys/addInstallInfo?macAddress={vo.DeviceCode}&channelCode={vo.ChannelCode}&version={vo.Version}";
				HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, url);
				HttpResponseMessage response = await nsSiiXAP8W7.SendAsync(request);
				response.EnsureSuccessStatusCode();
				var content = await response.Content.ReadAsStringAsync();
				var result = content.ToPojo<AddInstallInfoResponseDto>();
				return result;
			}
			catch (Exception ex)
			{
				var f = new AddInstallInfoResponseDto
				{
					Message = ex.ToString(),
					Success = false,
					Code = ResultCode.FAILURE,
				};
				return f;
			}
		}
		#endregion

		#region draw 画刷

		#endregion

		#region pay 支付

		/// <summary>
		/// 购买画刷（画图套餐）
		/// </summary>
		/// <returns></returns>
		public static async Task<BuyDrawPackageResponseDto> BuyDrawPackage(BuyDrawPackageRequestVo vo)
		{
			try
			{
				// A missing token fails before any request is made. This plain Exception lands in
				// the general catch, so Message holds its full ToString text.
				if (vo.Token == null)
					throw new Exception("token 为空");

				string url = $"api/draw/buyDrawPackage?countPackageId={vo.CountPackageId}";
				HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, url);
				var bearer = TokenHelper.AddBearer(vo.Token);
				request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", bearer);

				HttpResponseMessage response = await nsSiiXAP8W7.SendAsync(request);
				response.EnsureSuccessStatusCode();
				var content = await response.Content.ReadAsStringAsync();
				var result = content.ToPojo<BuyDrawPackageResponseDto>();
				return result;
			}
			catch (HttpRequestException)
			{
				var f = new BuyDrawPackageResponseDto
				{
					Code = ResultCode.FAILURE,
					Success = false,
					Message = "可能因为网络问题导致请求失败",
				};
				return f;
			}
			catch (Exception ex)
			{
				var f = new BuyDrawPackageResponseDto
				{
					Code = ResultCode.FAILURE,
					Success = false,
					Message = ex.ToString(),
				};
				return f;
			}
		}

		/// <summary>
		///  创建一笔绘图币订单
		/// </summary>
		/// <param name="vo"></param>
		/// <returns></returns>
		public static async Task<CreateCoinPayOrderResponseDto> CreateCoinPayOrder(CreateCoinPayOrderRequestVo vo)
		{
			try
			{

				string url = $"api/pay/createCoinPayOrder";
				HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, url);
				var bearer = TokenHelper.AddBearer(vo.Token);
				request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", bearer);

				// The fields go out as multipart/form-data parts rather than as a JSON body.
				var para = new MultipartFormDataContent();
				// StringContent throws ArgumentNullException on a null string, so a null
				// CoinPackageId fails before sending and is reported through the general catch.
				para.Add(new StringContent(vo.CoinPackageId), "coinPackageId");
				request.Content = para;

				HttpResponseMessage response = await nsSiiXAP8W7.SendAsync(request);
				response.EnsureSuccessStatusCode();
				var content = await response.Content.ReadAsStringAsync();
				var result = content.ToPojo<CreateCoinPayOrderResponseDto>();
				return result;
			}
			catch (HttpRequestException)
			{
				var f = new CreateCoinPayOrderResponseDto
				{
					Code = ResultCode.FAILURE,
					Success = false,
					Message = "可能因为网络问题导致请求失败",
				};
				return f;
			}
			catch (Exception ex)
			{
				var f = new CreateCoinPayOrderResponseDto
				{
					Code = ResultCode.FAILURE,
					Success = false,
					Message = ex.ToString(),
				};
				return f;
			}
		}

		/// <summary>
		/// 购买或续费会员
		/// </summary>
		/// <param name="vo"></param>
		/// <returns></returns>
		public static async Task<CreateMemberPayOrderResponseDto> CreateMemberPayOrder(CreateMemberPayOrderRequestVo vo)
		{
			try
			{
				string url = $"api/pay/createMemberPayOrder";
				HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, url);
				var bearer = TokenHelper.AddBearer(vo.Token);
				request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", bearer);

				var para = new MultipartFormDataContent();
				// Each value becomes its own part, named vipCode and amount. Amount is sent as
				// text exactly as given, and a null in either field fails the same way as
				// coinPackageId.
				para.Add(new StringContent(vo.VIPCode), "vipCode");
				para.Add(new StringContent(vo.Amount), "amount");
				request.Content = para;

				HttpResponseMessage response = await nsSiiXAP8W7.SendAsync(request);
				response.EnsureSuccessStatusCode();
				var content = await response.Content.ReadAsStringAsync();
				var result = content.ToPojo<CreateMemberPayOrderResponseDto>();
				return result;
			}
			catch (HttpRequestException)
			{
				var f = new CreateMemberPayOrderResponseDto
				{
					Code = ResultCode.FAILURE,
					Success = false,
					Message = "可能因为网络问题导致请求失败",
				};
				return f;
			}
			catch (Exception ex)
			{
				var f = new CreateMemberPayOrderResponseDto
				{
					Code = ResultCode.FAILURE,
					Success = false,
					Message = ex.ToString(),
				};
				return f;
			}
		}
		#endregion

	}
}
