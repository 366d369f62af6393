/*
 * Request with no fields, used for the login QR code call.
 */
namespace Dorlatra.CyteLor.Vo.Wx
{
    public class GetLoginQrCodeRequestVo
    {
        public GetLoginQrCodeRequestVo()
        {
        }
    }
}
