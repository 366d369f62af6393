using Newtonsoft.Json;

namespace Dorlatra.CyteLor.Dto.Test
{
    public class FooResponseDto : BaseResponseDto
    {
        public string Token { get; set; }
    }
}
