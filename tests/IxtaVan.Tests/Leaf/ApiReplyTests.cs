/*
 * Checks how ToPojo parses the server's reply envelope (code, message, success and data) into
 * response DTOs, and how ToQureyParameter builds query strings. A data object's fields fill the
 * DTO itself, and a data array goes to a property marked for it. A data value that fits neither is
 * dropped, while the status fields are kept.
 */
using Dorlatra.CyteLor.Common;
using Dorlatra.CyteLor.Dto.Plugins;
using Dorlatra.CyteLor.Dto.User;
using Dorlatra.CyteLor.Dto.Wx;
using Dorlatra.CyteLor.Extensions;
using Dorlatra.CyteLor.Vo.Plugins;
using Xunit;

namespace IxtaVan.Tests.Leaf
{
    // The reply parsing and query building that API.9 runs on every request.
    public class ApiReplyTests
    {
        [Fact]
        public void DataObjectFillsTheReplyItself()
        {
            // The fields inside data (latestVersion, updateState) surface as top-level DTO
            // properties, and code 200 maps to ResultCode.SUCCESS.
            var dto = "{\"code\":200,\"message\":null,\"success\":true,\"data\":{\"latestVersion\":\"V0.7\",\"downloadUrl\":\"http://127.0.0.1/a.zip\",\"updateState\":1}}"
                .ToPojo<GetChannelLatestVersionResponseDto>();
            Assert.True(dto.Success);
            Assert.Equal(ResultCode.SUCCESS, dto.Code);
            Assert.Equal("V0.7", dto.LatestVersion);
            Assert.Equal(1, dto.UpdateState);
        }

        [Fact]
        public void DataArrayGoesToThePropertyMarkedData()
        {
            // Here data is an array, so it lands in the Data list instead of being spread over the
            // DTO; message is still read from the envelope.
            var dto = "{\"code\":200,\"message\":\"ok\",\"success\":true,\"data\":[{\"pluginId\":7,\"pluginName\":\"Mask\",\"updateTime\":\"2024-06-01T00:00:00\"}]}"
                .ToPojo<GetChannelPluginsResponseDto>();
            Assert.Equal("ok", dto.Message);
            Assert.Equal(7, Assert.Single(dto.Data).PluginId);
        }

        [Fact]
        public void DataArrayWithoutAMarkedPropertyKeepsTheStatus()
        {
            // This DTO has no property for the array, and an empty array must leave Success and
            // Code intact.
            var dto = "{\"code\":200,\"message\":\"ok\",\"success\":true,\"data\":[]}".ToPojo<ModifyUserNameResponseDto>();
            Assert.True(dto.Success);
            Assert.Equal(ResultCode.SUCCESS, dto.Code);
        }

        [Fact]
        public void FailureCodeIsKeptWithItsData()
        {
            // A failing reply still fills the DTO from its data: code 2013 maps to
            // USER_NOTREGISTER and openId is kept.
            var dto = "{\"code\":2013,\"message\":\"not registered\",\"success\":false,\"data\":{\"openId\":\"o-1\"}}"
                .ToPojo<WechatOpenIdLoginResponseDto>();
            Assert.False(dto.Success);
            Assert.Equal(ResultCode.USER_NOTREGISTER, dto.Code);
            Assert.Equal("o-1", dto.OpenId);

            // Code 400 maps to FAILURE, and a string in data leaves the list property null.
            var plain = "{\"code\":400,\"message\":\"bad\",\"success\":false,\"data\":\"bad\"}".ToPojo<GetChannelPluginsResponseDto>();
            Assert.Equal(ResultCode.FAILURE, plain.Code);
            Assert.Null(plain.Data);
        }

        [Fact]
        public void QueryStringEncodesTextAndSkipsNulls()
        {
            // A space becomes +, the Chinese text is UTF-8 percent-encoded and & becomes %26,
            // under the name tag.
            Assert.Equal("tag=Eastar+%E5%86%85%E6%B5%8B%26x", new GetChannelLatestVersionRequestVo("Eastar 内测&x").ToQureyParameter());
            // A null value is left out entirely, which gives an empty string rather than "tag=".
            Assert.Equal("", new GetChannelLatestVersionRequestVo(null).ToQureyParameter());
        }
    }
}
