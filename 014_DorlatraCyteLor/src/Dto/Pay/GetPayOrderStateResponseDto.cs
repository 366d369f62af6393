/*
 * Declares no members beyond those inherited from BaseResponseDto.
 */
namespace Dorlatra.CyteLor.Dto.Pay
{

    public class GetPayOrderStateResponseDto : BaseResponseDto
    {
    }
}
