/*
 * Declares no members beyond those inherited from BaseResponseDto.
 */
namespace Dorlatra.CyteLor.Dto.Plugins
{
    public class UploadIconResponseDto : BaseResponseDto
    {
    }
}
