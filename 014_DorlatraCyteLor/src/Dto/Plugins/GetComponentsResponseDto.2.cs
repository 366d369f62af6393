namespace Dorlatra.CyteLor.Dto.Plugins
{
    public class GetComponentsResponseDto : BaseResponseDto
    {

    }
}
