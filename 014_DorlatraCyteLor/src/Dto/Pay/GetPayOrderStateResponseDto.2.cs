/*
 * Adds no members; only the base response fields get filled.
 */
using Newtonsoft.Json;

namespace Dorlatra.CyteLor.Dto.Pay
{
    public class GetPayOrderStateResponseDto : BaseResponseDto
    {
    }
}
