/*
 * Adds no members; only the inherited response fields are filled.
 */
namespace Dorlatra.CyteLor.Dto.Plugins
{
    public class UploadIconResponseDto: BaseResponseDto
    {
    }
}
