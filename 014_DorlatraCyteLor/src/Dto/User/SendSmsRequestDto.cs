using Dorlatra.CyteLor.Attributes;

namespace Dorlatra.CyteLor.Dto.User
{
    /// <summary>
    /// 发送短信请求
    /// 短信验证码登录
    /// 验证手机号是否存在
    /// </summary>
    [ModelHasChecked]
    public class SendSmsRequestDto : BaseResponseDto
    {

    }
}
