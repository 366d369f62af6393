/*
 * Defines the account ribbon group. Its single large button, with order 100, opens the account
 * information window through WindowHelper and passes null as the token argument.
 */
using IxtaVan.AccountCenter.Helpers;
using IxtaVan.Desktop.Ribbon.Attributes;

namespace IxtaVan.Desktop.Ribbon.IdeaInstances
{
    [Label("账户", "账户")]
    [Order(100)]
    [ID("UserGroup")]
    public class UserGroup
    {
        [Order(100)]
        [Label("注册/登录 Dorlatra", "用于展示用户信息的窗体。")]
        [ID("UserInfo")]
        [IsLargeIcon]
        public void OpenUserInfo()
        {
            WindowHelper.OpenAccountInfoWindowWithToken(null);
        }
    }
}
