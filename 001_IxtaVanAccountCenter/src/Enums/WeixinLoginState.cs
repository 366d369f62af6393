/*
 * Enumerates QR sign-in states; BeforeScan is zero, so it is the default.
 */
namespace IxtaVan.AccountCenter.Enums
{
    public enum WeixinLoginState
    {
        BeforeScan,
        Ok,
        Outdate,
        Failed
    }
}
