/*
 * Extends the add-in editor to write a standard VBA module into the open macro-enabled
 * presentation and export from a copy of it. ExportHyperlink hands HyperlinkPPTMV to the macro
 * runner. That method finds or creates the module and replaces its code with text generated from
 * the shared model. It then saves a copy of the presentation, points PPTMPath at the copy, calls
 * Export, and deletes the copy.
 */
#nullable disable

using CommunityToolkit.Mvvm.Input;
using IxtaVan.Desktop.ViewModels;
using System.Runtime.CompilerServices;
using System;
using Microsoft.Win32;
using IxtaVan.Core;
using IxtaVan.Core.Utils;
using System.Windows;
using IxtaVan.Core.PPTNative;
using System.IO;

namespace IxtaVan.Desktop.PowerV.PPAM
{
    public partial class HyperlinkAddInViewModel : AddInViewModel
    {
        public HyperlinkAddInViewModel()
            : base(new RibbonPane.AddIn())
        {
            Tab.Name = "空超链接插件";
        }

        /************************************************************************/
        /* 自定义的命令                                                         */
        /************************************************************************/
        [RelayCommand]
        public void ExportHyperlink()
        {
            Visitor.RunMacroForPresentation(HyperlinkPPTMV);
        }

        private void HyperlinkPPTMV(BaseMacroArguments args)
        {
            var p = args.ActivePresentation;
            var source = p.FullName;
            if (!source.EndsWith(".pptm"))
                throw new Exception("只有当前文件为PPTM文件才可以进行编辑");
            var vbp = p.VBProject;

            //1 查找vbp中是否有指定的插入部分
            var hyperlinkModule = default(Microsoft.Vbe.Interop.VBComponent);
            var hyperlinkModules = vbp.VBComponents;
            var modulename = "DORLATRA_HYPER";
            // Matches the module name exactly, so a second run reuses the existing module instead
            // of adding another.
            foreach (Microsoft.Vbe.Interop.VBComponent mod in hyperlinkModules)
            {
                if (mod.Name == modulename)
                {
                    hyperlinkModule = mod;
                    break;
                }
            }

            //2 如果没有就创建加入
            if (hyperlinkModule == null)
            {
                hyperlinkModule = vbp.VBComponents.Add(Microsoft.Vbe.Interop.vbext_ComponentType.vbext_ct_StdModule);
                hyperlinkModule.Name = modulename;
            }
            // Clearing all existing lines first means a rerun replaces the module's code instead
            // of appending to it.
            hyperlinkModule.CodeModule.DeleteLines(1, hyperlinkModule.CodeModule.CountOfLines);
            var hyperlinkModuleCode = HyperlinkAddInExporter.HyperlinkModuleCode(_model);
            hyperlinkModule.CodeModule.AddFromString(hyperlinkModuleCode);
            HyperlinkAddInExporter.RenameAddIn(_model);

            var dir = Path.GetDirectoryName(source);
            var sourceNameNoextension = Path.GetFileNameWithoutExtension(source);
            // For Slides.pptm the copy is Slides2.pptm in the same folder; an existing file of
            // that name is deleted first.
            var saveCopy = Path.Combine(dir, sourceNameNoextension + "2.pptm");
            if (File.Exists(saveCopy))
                File.Delete(saveCopy);
            // SaveCopyAs writes the copy with the new module and leaves the open presentation's
            // own file where it is.
            p.SaveCopyAs(saveCopy);

            // Export reads the source from the field that this setter updates, so the copy must be
            // set before the call.
            var previousPPTMPath = PPTMPath;
            PPTMPath = saveCopy;
            try
            {
                this.Export();
            }
            finally
            {
                PPTMPath = previousPPTMPath;
                // 导出之后将副本删除
                if (File.Exists(saveCopy))
                    File.Delete(saveCopy);
            }
        }
    }
}
