namespace Dorlatra.CyteLor.Dto.Plugins
{
    public class UploadPluginFileResponseDto : BaseResponseDto
    {
    }
}
