using Dorlatra.CyteLor.Attributes;

namespace Dorlatra.CyteLor.Dto.User
{
    /// <summary>
    /// 修改密码/设置密码请求
    /// </summary>
    [ModelHasChecked]
    public class ModifyPasswordRequestDto : BaseResponseDto
    {

    }
}
