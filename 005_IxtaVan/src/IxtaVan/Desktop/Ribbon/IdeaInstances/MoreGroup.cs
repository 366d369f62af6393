/*
 * Ribbon group whose attributes supply its caption, ID and sort position. The help button opens a
 * fixed help address with the system's default handler, and the about button shows the about
 * control through WindowService.CreateDialog. The hidden settings entry has an empty body.
 */
using IxtaVan.Desktop.Pages;
using IxtaVan.Desktop.Ribbon.Attributes;
using IxtaVan.Desktop.Service;

namespace IxtaVan.Desktop.Ribbon.IdeaInstances
{
    [Label("更多", "更多")]
    [ID("MoreGroup"), Order(600)]
    public class MoreGroup
    {
        [ID("Setting"), Order(0)]
        [IsHidden, IsLargeIcon]
        [Label("设置", "修改插件功能设置与基本设置。")]
        public void Setting()
        {
            
        }

        [IsLargeIcon, Order(0), ID("HelpCenter")]
        [Label("帮助", "前往插件帮助中心。")]
        public void ReportBug()
        {
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("https://help.example/wiki/help-center") { UseShellExecute = true });
        }

        [IsLargeIcon, Order(0), ID("AboutMe")]
        [Label("关于", "感谢所有使用本插件的PPT爱好者。")]
        public void OpenAbout()
        {
            IxtaVan.Desktop.Pages.AboutPage control = new IxtaVan.Desktop.Pages.AboutPage();
            // The control is created fresh on every click.
            WindowService.CreateDialog(control, false, null, null);
        }
    }


}
