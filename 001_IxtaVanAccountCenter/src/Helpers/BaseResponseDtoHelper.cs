/*
 * Turns a backend response's success flag into a notification payload: success gives a fixed info
 * message, and failure gives an error carrying the server's message.
 */
using IxtaVan.AccountCenter.Events;
using Dorlatra.CyteLor.Dto;

namespace IxtaVan.AccountCenter.Helpers
{
    public static class BaseResponseDtoHelper
    {
        /// <summary>
        /// dto must be non-null; on failure Content is Message exactly as received, with no
        /// fallback text when it is empty.
        /// </summary>
        public static LoginUserEventArgs CreateLoginUserEventArgs(BaseResponseDto dto)
        {
            if (dto.Success)
            {
                return new LoginUserEventArgs()
                {
                    Type = LoginUserEventArgs.ArgType.Info,
                    Content = "请求成功",
                    Title = "通知"
                };
            }
            else
            {
                return new LoginUserEventArgs()
                {
                    Type = LoginUserEventArgs.ArgType.Error,
                    Content = dto.Message,
                    Title = "异常"
                };
            }
        }
    }
}
