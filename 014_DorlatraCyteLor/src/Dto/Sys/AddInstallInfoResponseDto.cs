using Dorlatra.CyteLor.Attributes;

namespace Dorlatra.CyteLor.Dto.Sys
{
    /// <summary>
    /// 记录设备返回数据
    /// </summary>
    public class AddInstallInfoResponseDto : BaseResponseDto
    {

    }
}
