using Dorlatra.CyteLor.Attributes;

namespace Dorlatra.CyteLor.Dto.Plugins
{
    /// <summary>
    /// 保存软件安装包返回
    /// </summary>
    public class AddSoftwareResponseDto : BaseResponseDto
    {

    }
}
