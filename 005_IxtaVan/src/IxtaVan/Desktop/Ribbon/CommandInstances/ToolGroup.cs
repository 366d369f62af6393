/*
 * Ribbon commands for the tools group. Each public method becomes a button, and its attributes
 * supply the label, order, ID, toggle style and the parent button it is grouped under. Most
 * buttons pass a private worker to Visitor.RunMacroForPresentation or RunMacroForSlide, and the
 * worker reads the active presentation, application or selected slide range from
 * BaseMacroArguments. A typical worker asks FileOutputPage.Show for a target path, saves or
 * exports through PowerPoint interop, then hands the path to
 * FileSystemHelper.StartProcessAndSelectFile. The video and connector buttons only open WPF pages
 * through WindowService, and all further work happens inside those pages.
 */
using IxtaVan.Core;
using IxtaVan.Core.PPTNative;
using IxtaVan.Core.Utils;
using IxtaVan.Desktop.Pages;
using IxtaVan.Desktop.Ribbon.Attributes;
using IxtaVan.Desktop.Service;
using PrefixAnalysis;
using Microsoft.Office.Interop.PowerPoint;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace IxtaVan.Desktop.Ribbon.CommandInstances
{
    /// <summary>
    /// group for Tools<br />
    /// 组 工具<br/>
    /// </summary>
    [Label("工具", "工具描述。")]
    [Order(3)]
    [ID(nameof(ToolGroup))]
    public class ToolGroup
    {
        /// <summary>
        /// 导出视频
        /// </summary>
        [IsLargeIcon]
        [Label("导出视频", "导出全部或选中页为一个或多个视频，支持导出预览小样、srt文件。")]
        [Order(2)]
        [ID(nameof(ExportVideo))]
        public void ExportVideo()
        {
            var win = new VideoOutputPage();
            WindowService.CreatePageInWindow(win);
        }

        /// <summary>
        /// 版本管理
        /// </summary>
        [IsLargeIcon]
        [Label("版本管理", "空")]
        [Order(3)]
        [ID(nameof(OpenVersionManager))]
        public void OpenVersionManager()// 空模板宏方法
        {
        }

        /// <summary>
        /// Toggle button whose ID is the parent for the PPTM save and reopen buttons. It saves a
        /// copy in the presentation's current format.
        /// </summary>
        [Label("文件保存", "点击另存本文件，按CTRL点击直接另存到桌面。")]
        [Order(4)]
        [ID(nameof(ExportPresentation))]
        [Toggle]
        public void ExportPresentation()
        {
            IxtaVan.Core.Visitor.RunMacroForPresentation(this.SavePresentation);
        }
        /// <summary>
        /// 演示文稿另存为至pptm格式
        /// </summary>
        [Order(5)]
        [HasParent(nameof(ExportPresentation))]
        [ID(nameof(ExportPresentationToPPTM))]
        [Label("另存为PPTM", "将当前PPT另存为启用宏的格式。")]
        public void ExportPresentationToPPTM()
        {
            IxtaVan.Core.Visitor.RunMacroForPresentation(this.SavePresentationAsPptm);
        }
        /// <summary>
        /// The parent is given as a string literal, not nameof, so it must be kept equal to
        /// ExportPresentation's ID by hand if that ID is renamed.
        /// </summary>
        [ID(nameof(ReopenPresentation))]
        [Label("重启文档", "重新打开当前PPT文件。")]
        [HasParent("ExportPresentation")]
        [Order(6)]
        public void ReopenPresentation()
        {
            IxtaVan.Core.Visitor.RunMacroForPresentation(this.ReopenPresentation2);
        }
        /// <summary>
        /// PPT 本页导图
        /// </summary>
        [ID(nameof(ExportSlideToImage))]
        [Label("本页导图", "导出当前页面为图片。")]
        [Order(7)]
        [Toggle]
        public void ExportSlideToImage()
        {
            // Only the first slide of the selection is exported, inside ExportSlideAsPng.
            IxtaVan.Core.Visitor.RunMacroForSlide(this.ExportSlideAsPng);
        }
        /// <summary>
        /// 导出为PDF
        /// </summary>
        [ID(nameof(ExportAllSlidesToPDF))]
        [Label("导出整体为PDF", "导出全部页面为PDF。")]
        [Order(8)]
        [HasParent(nameof(ExportSlideToImage))]
        public void ExportAllSlidesToPDF()
        {
            IxtaVan.Core.Visitor.RunMacroForPresentation(this.SavePresentationAsPdf);
        }

        /// <summary>
        /// 导出为PDF
        /// </summary>
        [ID(nameof(ExportSelectedSlidesToPDF))]
        [Label("导出选中页为PDF", "导出选中页面为PDF。")]
        [Order(9)]
        [HasParent(nameof(ExportSlideToImage))]
        public void ExportSelectedSlidesToPDF()
        {
            IxtaVan.Core.Visitor.RunMacroForSlide(this.ExportSelectedSlidesAsPdf);
        }

        /// <summary>
        /// Removes layouts that no slide uses, then removes designs left with no layouts. For
        /// example, design A has 3 layouts and slides use 1 of them, and design B has 2 layouts
        /// that no slide uses: A keeps its one used layout, B loses both layouts, reaches a count
        /// of 0 and is deleted.
        /// </summary>
        [ID(nameof(ClearMasters))]
        [Label("清理母版", "清理当前文档未被使用的幻灯片母版和布局。")]
        [Order(10)]
        [Toggle]
        public void ClearMasters()
        {
            IxtaVan.Core.Visitor.RunMacroForPresentation((args) =>
            {
                // Set of every layout that at least one slide is based on.
                var allLayouts = new HashSet<CustomLayout>();
                foreach (Slide slide in args.ActivePresentation.Slides)
                {
                    if (!allLayouts.Contains(slide.CustomLayout))
                        allLayouts.Add(slide.CustomLayout);
                }
                // Layouts are copied into a list first, so deletion happens in a separate pass
                // rather than while a master's CustomLayouts collection is being enumerated.
                var allLayoutesInMasters = new List<CustomLayout>();
                foreach (Design design in args.ActivePresentation.Designs)
                {
                    foreach (CustomLayout layout in design.SlideMaster.CustomLayouts)
                    {
                        allLayoutesInMasters.Add(layout);
                    }
                }
                foreach (var layout in allLayoutesInMasters)
                {
                    var name = layout.Name;
                    if (!allLayouts.Contains(layout))
                    {
                        layout.Delete();
                    }

                }
                // Runs only after the layout pass, because a design's layout count reaches zero
                // only once its unused layouts are gone.
                foreach (Design design in args.ActivePresentation.Designs.Cast<Design>().ToList())
                {
                    var count = design.SlideMaster.CustomLayouts.Count;
                    if (count == 0) design.Delete();
                }
            });
        }
        /// <summary>
        /// 删除对象名称前缀
        /// </summary>
        [HasParent(nameof(ClearMasters))]
        [Label("删除前缀", "用来处理与平滑有关的对象名称前缀问题。")]
        [ID(nameof(DeletePrefix))]
        [Order(11)]
        public void DeletePrefix()
        {
            // Suggests the most frequent name prefix found on the first selected slide and lets
            // the user edit it. The confirmed text is then stripped from every shape on every
            // selected slide, including shapes inside groups.
            IxtaVan.Core.Visitor.RunMacroForSlide((args) =>
            {
                var shps = args.SlideRange.First().Shapes.Cast<Shape>().Select(shp => shp.Name);
                var prefix = PrefixTree.FindMostFrequentPrefix(shps);
                
                string userInput = prefix.ToString();
                var result = InputTextPage.CreateInputBox("删除前缀", "请输入要删除的前缀内容", userInput);
                // Cancelling the input box leaves all names unchanged.
                if (!result.IsOK) return;
                userInput = result.Content;
                foreach (Slide slide in args.SlideRange)
                {
                    var index = slide.SlideNumber;
                    foreach (Shape shp in slide.Shapes)
                    {
                        var prefix1 = shp.Name;
                        ChangeShapeName(shp, userInput);
                        var prefix2 = shp.Name;
                    }
                }
            });
        }

        /// <summary>
        /// Recurses into group members before checking the group's own name, so nested shapes are
        /// handled at any depth. The match ignores case. With prefix "pre_", the name "PRE_Box"
        /// becomes "Box". A name equal to the prefix would become empty, so a single space is
        /// stored instead. An empty prefix matches every name and leaves it as it was.
        /// </summary>
        private void ChangeShapeName(Shape shp, string prefix)
        {
            if (shp.Type == Microsoft.Office.Core.MsoShapeType.msoGroup)
            {
                foreach (Shape sh in shp.GroupItems)
                {
                    ChangeShapeName(sh, prefix);
                }
            }
            var name = shp.Name;
            if (name.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
            {
                name = name.Substring(prefix.Length);
                if (string.IsNullOrWhiteSpace(name)) name = " ";
                shp.Name = name;
            }
        }
        /// <summary>
        /// 管理动作
        /// </summary>
        [ID(nameof(OpenHyperlinkManager))]
        [Label("超链接动作", "空")]
        [Order(9)]
        public void OpenHyperlinkManager()// 空模板宏方法
        {

        }
        #region Connectors edit tool
        [Label("连接符编辑", "生成直线、曲线、折线连接，移动位置后可通过选中连接对象来更新连接符。")]
        [ID(nameof(EditConnector))]
        [Order(11)]
        public void EditConnector()
        {
            var win = new ConnectorGeneraterPage();
            WindowService.CreatePageInWindow(win);
        }
        #endregion
        /// <summary>
        /// 圆角管理
        /// </summary>
        [Order(12)]
        [Label("圆角管理", "管理圆角等控点的具体参数。")]
        [ID(nameof(OpenRoundRadiusManager))]
        public void OpenRoundRadiusManager()
        {

        }
        /// <summary>
        /// 画布尺寸
        /// </summary>
        [Order(13)]
        [Label("画布尺寸", "设置当前演示文稿的画布尺寸。")]
        [ID(nameof(OpenCanvasManager))]
        public void OpenCanvasManager() { }
        /// <summary>
        /// 媒体书签
        /// </summary>
        [Order(14)]
        [Label("媒体书签", "媒体书签的描述。")]
        [ID(nameof(MediaMarkTimeline))]
        public void MediaMarkTimeline() { }
        #region private functions
        /// <summary>
        /// Proposes the current name and extension, then saves in the default format. After SaveAs,
        /// the open presentation continues under the new path. Cancelling the dialog does nothing.
        /// </summary>
        private async void SavePresentation(BaseMacroArguments args)
        {
            var oldPresentation = args.ActivePresentation;
            var name = oldPresentation.Name;
            var suffix = Path.GetExtension(name);
            var result = IxtaVan.Desktop.Pages.FileOutputPage.Show(name, suffix);
            if (result.IsOK)
            {
                oldPresentation.SaveAs(result.FilePath, PpSaveAsFileType.ppSaveAsDefault, Microsoft.Office.Core.MsoTriState.msoTriStateMixed);
                FileSystemHelper.StartProcessAndSelectFile(result.FilePath);
            }
        }
        /// <summary>
        /// Always proposes the .pptm extension, whatever the current format is, and saves as a
        /// macro-enabled Open XML presentation.
        /// </summary>
        private async void SavePresentationAsPptm(BaseMacroArguments args)
        {
            var oldPresentation = args.ActivePresentation;
            var name = oldPresentation.Name;
            
            var result = IxtaVan.Desktop.Pages.FileOutputPage.Show(name, ".pptm");
            if (result.IsOK)
            {
                oldPresentation.SaveAs(result.FilePath, PpSaveAsFileType.ppSaveAsOpenXMLPresentationMacroEnabled,
                    Microsoft.Office.Core.MsoTriState.msoTriStateMixed);
                FileSystemHelper.StartProcessAndSelectFile(result.FilePath);
            }
        }
        /// <summary>
        /// Saves the deck, closes it, reopens it from disk and returns to the slide that was
        /// showing. A name with an extension, such as "Deck.pptx", is treated as already saved, so
        /// it is saved in place under its FullName. A name without one, such as "Presentation1",
        /// gets ".pptx" and a save dialog instead.
        /// </summary>
        private async void ReopenPresentation2(BaseMacroArguments args)
        {
            var oldPresentation = args.ActivePresentation;
            var name = oldPresentation.Name;
            var suffix = Path.GetExtension(name);
            var hasFileSuffix = !string.IsNullOrWhiteSpace(suffix);
            if (!hasFileSuffix) suffix = ".pptx";

            // The slide number is read before Close, because the window and its view go away with
            // the presentation.
            var index = (args.Application.ActiveWindow.View.Slide as Slide).SlideIndex;
            var oldPath = string.Empty;
            if (hasFileSuffix)
            {
                oldPresentation.Save();
                oldPath = oldPresentation.FullName;
            }
            else
            {
                var result = IxtaVan.Desktop.Pages.FileOutputPage.Show(name, suffix);
                if (result.IsOK)
                {
                    oldPath = result.FilePath;
                    oldPresentation.SaveAs(result.FilePath, PpSaveAsFileType.ppSaveAsDefault,
                        Microsoft.Office.Core.MsoTriState.msoTriStateMixed);
                }
                else
                {
                    // Cancelling the dialog returns here, before Close, so the deck stays open.
                    Logger.Error("ToolGroup.ReopenPresentation: 文件名未确定，无法创建文件名");
                    return;
                }
            }
            oldPresentation.Close();
            // If the file cannot be found, an error is shown and the deck stays closed.
            if (File.Exists(oldPath))
            {
                var newPresentation = args.Application.Presentations.Open(oldPath);
                // Relies on the reopened presentation's window being the active one.
                args.Application.ActiveWindow.View.GotoSlide(index);

                FileSystemHelper.StartProcessAndSelectFile(oldPath);
            }
            else
            {
                WindowService.SendError("保存出错，因为无法找到文件，无法重启文件");
            }

        }
        /// <summary>
        /// The default name ends in the slide number padded to three digits, so slide 7 gives 007.
        /// The cast binds before the multiplication, so a 960.5 × 540 point master is truncated to
        /// 960 × 540 and exported at 3840 × 2160 pixels.
        /// </summary>
        private async void ExportSlideAsPng(BaseMacroArguments args)
        {
            var slide = args.SlideRange.First();
            var suffix = ".png";
            var name = $"幻灯片{slide.SlideNumber:000}";
            var result = IxtaVan.Desktop.Pages.FileOutputPage.Show(name, suffix);
            if (result.IsOK)
            {
                slide.Export(result.FilePath, suffix, (int)slide.Master.Width * 4, (int)slide.Master.Height * 4);
                FileSystemHelper.StartProcessAndSelectFile(result.FilePath);
            }
        }
        /// <summary>
        /// Saves every slide to a PDF. The open presentation keeps its own file.
        /// </summary>
        private async void SavePresentationAsPdf(BaseMacroArguments args)
        {
            var activePresentation = args.ActivePresentation;
            var name = activePresentation.Name;
            var suffix = ".pdf";
            var result = IxtaVan.Desktop.Pages.FileOutputPage.Show(name, suffix);
            if (result.IsOK)
            {
                activePresentation.SaveAs(result.FilePath, PpSaveAsFileType.ppSaveAsPDF, Microsoft.Office.Core.MsoTriState.msoTriStateMixed);
                FileSystemHelper.StartProcessAndSelectFile(result.FilePath);
            }
        }
        /// <summary>
        /// Exports only the selected slides by using each slide's Hidden flag. It records every
        /// slide's flag, hides all slides, unhides the selection, saves as PDF, then restores each
        /// flag by index. The code relies on hidden slides being left out of the PDF. For example,
        /// with 5 slides where slide 2 starts hidden and slides 3–4 are selected, the PDF holds
        /// slides 3 and 4, and afterwards only slide 2 is hidden again. A selected slide that was
        /// hidden is still exported. The default name is the presentation name without its
        /// extension plus "_parts".
        /// </summary>
        private async void ExportSelectedSlidesAsPdf(BaseMacroArguments args)
        {
            var name = $"{Path.GetFileNameWithoutExtension(args.ActivePresentation.Name)}_parts";
            var suffix = ".pdf";
            var result = IxtaVan.Desktop.Pages.FileOutputPage.Show(name, suffix);
            if (!result.IsOK) return;
            // List entry i-1 holds the state of Slides[i], because the interop collection is
            // 1-based.
            var hiddenSlides = new List<Microsoft.Office.Core.MsoTriState>();
            foreach (Slide slide in args.ActivePresentation.Slides)
            {
                hiddenSlides.Add(slide.SlideShowTransition.Hidden);
            }

            try
            {
            for (int i = 1; i <= hiddenSlides.Count; i++)
            {
                args.ActivePresentation.Slides[i].SlideShowTransition.Hidden = Microsoft.Office.Core.MsoTriState.msoTrue;
            }

            foreach (Slide slide in args.SlideRange)
            {
                slide.SlideShowTransition.Hidden = Microsoft.Office.Core.MsoTriState.msoFalse;
            }

            args.ActivePresentation.SaveAs(result.FilePath, PpSaveAsFileType.ppSaveAsPDF, Microsoft.Office.Core.MsoTriState.msoTriStateMixed);
            }
            finally
            {

            // Restores each slide's recorded Hidden state, undoing the temporary changes made for
            // the export.
            for (var i = 1; i <= hiddenSlides.Count; i++)
            {
                args.ActivePresentation.Slides[i].SlideShowTransition.Hidden = hiddenSlides[i - 1];
            }
            }

            FileSystemHelper.StartProcessAndSelectFile(result.FilePath);
        }
#endregion
    }

}
