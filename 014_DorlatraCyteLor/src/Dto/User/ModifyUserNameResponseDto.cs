using Dorlatra.CyteLor.Attributes;

namespace Dorlatra.CyteLor.Dto.User
{
    /// <summary>
    /// 修改用户名返回
    /// </summary>
    [ModelHasChecked]
    public class ModifyUserNameResponseDto : BaseResponseDto
    {

    }
}
