namespace Dorlatra.CyteLor.Dto.Sys
{
    public class AddInstallInfoResponseDto : BaseResponseDto
    {
    }
}
