/*
 * Test response that adds a Token string to the base response fields.
 */
using Newtonsoft.Json;

namespace Dorlatra.CyteLor.Dto.Test
{
    public class FooResponseDto : BaseResponseDto
    {
        /// <summary>
        /// Has no JsonProperty attribute, so Newtonsoft.Json maps it by property name.
        /// </summary>
        public string Token { get; set; }
    }
}
