/*
 * Builds the request that submits an image-generation prompt, optionally with one picture embedded
 * as a data URI. Create gives a text-only request, FromPath reads a file and encodes it into
 * Base64Array, and FromPathAsync runs FromPath on the thread pool. ToJsonString then writes the
 * body by hand and omits base64Array when there is no picture.
 */
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Dorlatra.CyteLor.Vo.Draw
{
    public class SubmitImagineRequestVo : WithTokenRequestVo
    {
        /// <param name="base64Array">
        /// data:contentType;base64,Base64
        /// </param>
        public SubmitImagineRequestVo(string token, string prompt, string base64Array) :
            base(token)
        {
            this.Prompt = prompt;
            this.Base64Array = base64Array;
        }

        public static SubmitImagineRequestVo Create(string token, string prompt)
        {
            // An empty Base64Array makes ToJsonString leave out the base64Array field.
            return new SubmitImagineRequestVo(token, prompt, string.Empty);
        }

        /// <summary>
        /// 文本+图片 输入略复杂
        /// </summary>
        public static SubmitImagineRequestVo FromPath(string token, string prompt, string filePath, string contentType)
        {
            var base64 = new StringBuilder();
            // Reads the whole file into memory, and a missing file makes File.ReadAllBytes throw.
            var base64Str = Convert.ToBase64String(File.ReadAllBytes(filePath));
            // For a PNG this yields data:image/png;base64, followed by the encoded bytes.
            base64.Append($"data:{contentType};base64,{base64Str}");
            return new SubmitImagineRequestVo(token, prompt, base64.ToString());
        }

        public static Task<SubmitImagineRequestVo> FromPathAsync(string token, string prompt, string filePath,
            string contentType)
        {
            // Only moves the synchronous file read off the calling thread. Exceptions surface when
            // the task is awaited.
            return Task.Run(() => FromPath(token, prompt, filePath, contentType));
        }

        public string ToJsonString()
        {
            // JsonConvert.ToString quotes and escapes the prompt, while the data URI is placed as
            // it is inside a one-element JSON array. A whitespace-only Base64Array counts as no
            // picture.
            return string.IsNullOrWhiteSpace(Base64Array)
                ? $"{{\r\n\"prompt\": {JsonConvert.ToString(Prompt)}\r\n}}"
                : $"{{\r\n\"prompt\": {JsonConvert.ToString(Prompt)},\r\n\"base64Array\": [\"{Base64Array}\"]\r\n}}";
        }

        /// <summary>
        /// MIME types to pass as the contentType argument of FromPath.
        /// </summary>
        public class ImageMineTypes
        {
            public const string Jpeg = "image/jpeg";
            public const string Png = "image/png";
        }

        [JsonProperty("prompt")] public string Prompt { get; set; }

        /// <summary>
        /// data:contentType;base64,Base64
        /// </summary>
        [JsonProperty("base64Array")]
        public string Base64Array { get; set; }
    }
}
