namespace Dorlatra.CyteLor.Dto.Draw
{
    public class BuyDrawPackageResponseDto : BaseResponseDto
    {
    }
}
