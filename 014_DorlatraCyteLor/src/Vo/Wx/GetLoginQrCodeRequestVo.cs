/*
 * Empty request with no fields, so it serializes as an empty JSON object.
 */
namespace Dorlatra.CyteLor.Vo.Wx;
public class GetLoginQrCodeRequestVo
{

    public GetLoginQrCodeRequestVo()
        : base()
    {
    }
}
