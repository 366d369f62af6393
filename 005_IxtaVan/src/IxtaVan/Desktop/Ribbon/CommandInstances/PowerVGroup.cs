/*
 * Defines two ribbon groups whose public methods act as ribbon commands, with their caption, ID
 * and position given by the Label, ID and Order attributes. The framework-loading command passes
 * two delegates to Visitor.RunVBEMacroArguments. One makes sure the active presentation is saved
 * in the macro-enabled format. The other loads the framework source from the add-in's install
 * folder into the VB project, then shows the editor on its main component. Each quick command runs
 * one built-in PowerPoint control by name through Visitor.RunMacroForPresentation.
 */
using IxtaVan.Core.VBA;
using IxtaVan.Core;
using IxtaVan.Desktop.Attributes;
using IxtaVan.Desktop.Helper;
using IxtaVan.Desktop.Ribbon.Attributes;
using IxtaVan.Desktop.Service;
using IxtaVan.Desktop.Windows;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using Microsoft.Win32;
using System;
using System.IO;
using System.Windows;

namespace IxtaVan.Desktop.Ribbon.CommandInstances
{
    /// <summary>
    /// 保证演示文稿为pptm后再插入程序。
    /// </summary>
    [Label("PowerV", "PowerV。")]
    [Order(11)]
    [ID("PowerVGroup")]
    public class PowerVGroup
    {
        [Label("载入框架", "注入PowerV4.A的代码。")]
        [ID("InjecPowerV")]
        [Order(2)]
        public void InjectPowerV()
        {
            Visitor.RunVBEMacroArguments
            (
                 (args) =>
                 {
                     var p = args.ActivePresentation;
                     // The name check is on the raw file name, so "Deck.pptx" or a new unsaved
                     // "Presentation1" leads to a resave.
                     if (p.Name.EndsWith("pptm") == false)
                     {
                         // The extension is dropped so that the macro-enabled file type sets it,
                         // turning "Deck.pptx" into a Deck file of that type in the same folder.
                         var name = Path.GetFileNameWithoutExtension(p.Name);
                         var path = p.Path;
                         // A never-saved presentation has an empty Path, so it is saved to the
                         // user's desktop instead.
                         if (string.IsNullOrWhiteSpace(path))
                             path = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
                         // The third argument is EmbedTrueTypeFonts, so fonts are not embedded in
                         // the resaved file.
                         p.SaveAs(Path.Combine(path, name), PpSaveAsFileType.ppSaveAsOpenXMLPresentationMacroEnabled, MsoTriState.msoFalse);
                     }
                 },
                 (args) =>
                 { 
                     var powerpath = InstallerHelper.InstalledPath;
                     // With no install folder there is no framework source to read, so the command
                     // stops before the VB project is changed.
                     if (string.IsNullOrWhiteSpace(powerpath))
                     {
                         throw new Exception($"无法找到插件安装目录 {powerpath}");
                     }
                     // The framework source is read from the powervsrc folder under the install
                     // path.
                     PowerVLoader.Load(args.VBProject, Path.Combine(powerpath, "powervsrc"));
                     args.VBProject.VBE.MainWindow.Visible = true;
                     // This relies on the load having created a component named "main" in the
                     // project.
                     args.VBProject.VBComponents.Item("main").Activate();
                 }
            );
        }

        [ID("OpenOnlineVBALib")]
        [Label("在线实例", "查看在线实例")]
        [Order(3)]
        public void OpenOnlineVBALib()
        {
            
        }

        [Order(3)]
        [Label("我的插件", "可以自定义创建出我的插件。")]
        [ID("EditOurAddIn")]
        public void EditOurAddIn()
        {
            // The add-in editor opens as a page in a separate window.
            WindowService.CreatePageInWindow(new PPAMEditorWindow());
        }

    }

    [Order(6)]
    [Label("快捷", "参考描述。")]
    [ID("QuickGroup")]
    public class QuickGroup
    {
        [Order(5)]
        [Label("选择窗格", "空")]
        [ID("OpenSelectionPane")]
        public void OpenSelectionPane()
        {
            Visitor.RunMacroForPresentation((args) =>
            {
                string name = "SelectionPane";
                // ExecuteMso runs the built-in control with this name, doing the same as clicking
                // PowerPoint's own button.
                args.Application.CommandBars.ExecuteMso(name);
            });
        }

        [ID("OpenTimelinePane")]
        [Label("动画窗格", "空")]
        [Order(6)]
        public void OpenTimelinePane()
        {
            Visitor.RunMacroForPresentation((args) =>
            {
                string name = "AnimationCustom";
                args.Application.CommandBars.ExecuteMso(name);
            });
        }

        [Order(7)]
        [Label("母版视图", "空")]
        [ID("OpenMasterView")]
        public void OpenMasterView()
        {
            Visitor.RunMacroForPresentation((args) =>
            {
                string name = "ViewSlideMasterView";
                args.Application.CommandBars.ExecuteMso(name);
            });
        }

        [Order(8)]
        [ID("OpenVisualBasic")]
        [Label("VBA编辑", "空")]
        public void OpenVisualBasic()
        {
            Visitor.RunMacroForPresentation((args) =>
            {
                //VBE
                string name = "VisualBasic";
                // "VisualBasic" is the built-in control that opens the VBA editor.
                args.Application.CommandBars.ExecuteMso(name);
            });
        }

        [Label("查看宏", "空")]
        [ID("ViewMacros")]
        [Order(9)]
        public void ViewMacros()
        {
            Visitor.RunMacroForPresentation((args) =>
            {
                string name = "MacroPlay";
                args.Application.CommandBars.ExecuteMso(name);
            });
        }
    }
    
}
