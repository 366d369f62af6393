/*
 * When data is an object, its taskId key fills TaskId.
 */
using Newtonsoft.Json;

namespace Dorlatra.CyteLor.Dto.Draw
{
    public class SubmitActionResponseDto : BaseResponseDto
    {
        [JsonProperty("taskId")]
        public string TaskId { get; set; }
    }
}
