using Dorlatra.CyteLor.Attributes;

namespace Dorlatra.CyteLor.Dto.User
{
    /// <summary>
    /// 注册返回
    /// </summary>
    [ModelHasChecked]
    public class RegisterResponseDto : BaseResponseDto
    {

    }
}
