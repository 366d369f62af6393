/*
 * UseOrigin binds the scalar data to Data; the custom path would leave it zero.
 */
using Dorlatra.CyteLor.Attributes;
using Newtonsoft.Json;

namespace Dorlatra.CyteLor.Dto.Draw
{
    [UseOrigin]
    public class GetUserTotalResponseDto : BaseResponseDto
    {
        [JsonProperty("data")]
        public int Data { get; set; }
    }
}
