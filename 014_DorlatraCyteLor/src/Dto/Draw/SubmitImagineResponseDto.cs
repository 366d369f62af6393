/*
 * TaskId has no JsonProperty, so Json.NET matches it by name, ignoring case.
 */
using Newtonsoft.Json;

namespace Dorlatra.CyteLor.Dto.Draw
{
    public class SubmitImagineResponseDto : BaseResponseDto
    {
        public string TaskId { get; set; }
    }
}
