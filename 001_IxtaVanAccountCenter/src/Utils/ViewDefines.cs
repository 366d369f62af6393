/*
 * String keys that name the login view and the account information view.
 */
namespace IxtaVan.AccountCenter.Utils
{
    public static class ViewDefines
    {
        public const string LoginView = "LoginViewqe15yrqw1rf";

        public const string AccountInfoView = "AccountInfoqefdzasgxzb";
    }
}
