using Dorlatra.CyteLor.Attributes;
using Newtonsoft.Json;

namespace Dorlatra.CyteLor.Dto.Plugins
{
    /// <summary>
    ///    开发者后台 -> 组件管理-> 普通组件/专业组件 
    /// </summary>
    public class GetComponentsResponseDto : BaseResponseDto
    {

    }
}
