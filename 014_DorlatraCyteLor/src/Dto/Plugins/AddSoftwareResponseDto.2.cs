/*
 * Adds no members; the result lives in the inherited response fields.
 */
using Dorlatra.CyteLor.Dto.VIP;
using Newtonsoft.Json;

namespace Dorlatra.CyteLor.Dto.Plugins
{
    public class AddSoftwareResponseDto : BaseResponseDto
    {
    }
}
