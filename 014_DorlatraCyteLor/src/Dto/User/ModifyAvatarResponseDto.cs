using Dorlatra.CyteLor.Attributes;

namespace Dorlatra.CyteLor.Dto.User
{
    /// <summary>
    /// 修改头像返回
    /// </summary>
    [ModelHasChecked]
    public class ModifyAvatarResponseDto : BaseResponseDto
    {

    }
}
