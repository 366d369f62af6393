/*
 * The VBA side of a hyperlink add-in: one ribbon callback per button that opens the address in
 * the button's ExtraInfo, and the buttons' macros pointed at those callbacks.
 */
#nullable disable

using System.Linq;
using System.Text;
using IxtaVan.Desktop.PowerV.RibbonPane;

namespace IxtaVan.Desktop.PowerV.PPAM
{
    public static class HyperlinkAddInExporter
    {
        private static string CallbackName(Button button) => "HL_" + button.ID;

        public static string HyperlinkModuleCode(AddIn addIn)
        {
            var code = new StringBuilder();
            foreach (var button in addIn.Tab.Groups.SelectMany(g => g.Buttons))
            {
                code.AppendLine($"Sub {CallbackName(button)}(control As IRibbonControl)");
                code.AppendLine($"    ActivePresentation.FollowHyperlink Address:=\"{(button.ExtraInfo ?? "").Replace("\"", "\"\"")}\"");
                code.AppendLine("End Sub");
                code.AppendLine();
            }
            return code.ToString();
        }

        public static void RenameAddIn(AddIn addIn)
        {
            foreach (var button in addIn.Tab.Groups.SelectMany(g => g.Buttons))
                button.Macro = CallbackName(button);
        }
    }
}
