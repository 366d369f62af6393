/*
 * Task query response: the converter deserialises the data array into Data through its data tag,
 * and GetData hands back the first entry. Each entry holds the task id, prompt, image link and
 * buttons.
 */
using Newtonsoft.Json;
using System;
using System.Linq;

namespace Dorlatra.CyteLor.Dto.Draw
{
    public class QueryTaskResponseDto : BaseResponseDto
    {
        [JsonProperty("data")]
        public QueryTaskMainBodyDto[] Data { get; set; }

        /// <summary>
        /// Returns null both when Data was never set and when the array is empty; otherwise it
        /// returns element 0.
        /// </summary>
        public QueryTaskMainBodyDto GetData()
        {
            if(Data == null)
            {
                return null;
            }
            return Data.FirstOrDefault();
        }

        public class QueryTaskMainBodyDto
        {
            [JsonProperty("buttons")]
            public ButtonDto[] Buttons { get; set; }
            [JsonProperty("imageUrl")]
            public string ImageUrl { get; set; }
            [JsonProperty("id")]
            public string TaskId { get; set; }
            [JsonProperty("prompt")]
            public string Prompt { get; set; }
        }

        public class ButtonDto
        {
            /// <summary>
            /// Type and Style are public fields; Json.NET still binds them by their JsonProperty
            /// names.
            /// </summary>
            [JsonProperty("type")]
            public int Type;
            [JsonProperty("style")]
            public int Style;
            [JsonProperty("customId")]
            public string CustomId { get; set; }
            [JsonProperty("emoji")]
            public string Emoji { get; set; }
            [JsonProperty("label")]
            public string Label { get; set; }
        }
    }
}
