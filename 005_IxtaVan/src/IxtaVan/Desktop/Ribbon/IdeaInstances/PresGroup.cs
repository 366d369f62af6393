/*
 * Defines the presentation ribbon group with two large buttons. The video export button opens
 * VideoOutputPage in a window through WindowService. The save-as button runs NoCtrl through
 * Visitor's macro runner, which supplies the active presentation. The user picks a target in
 * FileOutputPage, the presentation is saved there and the file is then revealed in its folder.
 */
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using System.IO;
using IxtaVan.Core;
using Path = System.IO.Path;
using IxtaVan.Desktop.Ribbon.Attributes;
using IxtaVan.Desktop.Pages;
using IxtaVan.Desktop.Service;
using IxtaVan.Core.Utils;

namespace IxtaVan.Desktop.Ribbon.IdeaInstances
{
    [Label("文稿", "文稿")]
    [Order(300)]
    [ID("PresGroup")]
    public class PresGroup
    {
        [Order(100)]
        [Label("导出视频", "支持质量、选中页、小样、日期、SRT等功能。")]
        [ID("ExportVideo")]
        [IsLargeIcon]
        public void ExportVideo()
        {
            WindowService.CreatePageInWindow(new VideoOutputPage());
        }


        [Order(200)]
        [Label("文件保存", "点击另存文件，支持自定义常用保存位置。\r\n\r\n【按Ctrl点击功能】\r\n直接另存为在桌面。")]
        [ID("ExportPresentation")]
        [Toggle]
        [IsLargeIcon]
        public void ExportPresentation()
        {
            Visitor.RunMacroForPresentation(args => NoCtrl(args));

        }

        private async void NoCtrl(Core.PPTNative.BaseMacroArguments args)
        {
            Presentation activePresentation = args.ActivePresentation;
            string name = activePresentation.Name;
            // The dialog receives the current name and its extension; for example, "Deck.pptx"
            // gives ".pptx".
            string extension = Path.GetExtension(name);
            var result = FileOutputPage.Show(name, extension);
            // If the dialog result is not OK, the presentation is not saved and nothing is
            // revealed.
            if (result.IsOK)
            {
                activePresentation.SaveAs(result.FilePath);
                // This runs only after SaveAs returns, so the revealed file is the one just
                // written to the chosen path.
                FileSystemHelper.StartProcessAndSelectFile(result.FilePath);
            }
        }

    }
}
