/*
 * url comes from an object data; a string or missing data leaves Url null.
 */
using Dorlatra.CyteLor.Attributes;
using Newtonsoft.Json;

namespace Dorlatra.CyteLor.Dto.User
{
    [ModelHasChecked]
    public class UploadResponseDto : BaseResponseDto
    {
        [JsonProperty("url")]
        public string Url { get; set; }
    }
}
