/*
 * Request holding a prompt and an optional data URI image for an imagine submission, with a
 * hand-built JSON body.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace Dorlatra.CyteLor.Vo.Draw
{
    public class SubmitImagineRequestVo : WithTokenRequestVo
    {
        [JsonProperty("prompt")]
        public string Prompt { get; set; }
        [JsonProperty("base64Array")]
        public string Base64Array { get; set; }

        public SubmitImagineRequestVo(string token, string prompt, string base64Array) : base(token)
        {
            Prompt = prompt;
            Base64Array = base64Array;
        }

        public static SubmitImagineRequestVo Create(string token, string prompt)
        {
            return new SubmitImagineRequestVo(token, prompt, string.Empty);
        }

        /// <summary>
        /// Reads the whole file and wraps it as a data URI; for bytes 01 02 03 and image/png this
        /// gives "data:image/png;base64,AQID". File read errors propagate to the caller.
        /// </summary>
        public static SubmitImagineRequestVo FromPath(string token, string prompt, string filePath, string contentType)
        {
            var stringBuilder = new StringBuilder();
            var base64String = Convert.ToBase64String(File.ReadAllBytes(filePath));
            stringBuilder.Append($"data:{contentType};base64,{base64String}");

            return new SubmitImagineRequestVo(token, prompt, stringBuilder.ToString());
        }

        /// <summary>
        /// Runs FromPath on the thread pool so the file read does not block the caller.
        /// </summary>
        public static async Task<SubmitImagineRequestVo> FromPathAsync(string token, string prompt, string filePath, string contentType)
        {
            var submitImagineRequestVo = await Task.Run(() => FromPath(token, prompt, filePath, contentType));

            return submitImagineRequestVo;
        }

        /// <summary>
        /// The prompt goes through JsonConvert.ToString for quoting and escaping, while Base64Array
        /// is inserted as is into a one-element array.
        /// </summary>
        public string ToJsonString()
        {
            // Empty or whitespace Base64Array, as Create sets it, drops the base64Array key
            // entirely.
            if (string.IsNullOrWhiteSpace(Base64Array))
            {
                return $@"{{
""prompt"": {JsonConvert.ToString(Prompt)}
}}";
            }
            return $@"{{
""prompt"": {JsonConvert.ToString(Prompt)},
""base64Array"": [""{Base64Array}""]
}}";
        }

        /// <summary>
        /// Content types meant for FromPath.
        /// </summary>
        public class ImageMineTypes
        {
            public const string Jpeg = "image/jpeg";
            public const string Png = "image/png";
        }
    }
}
