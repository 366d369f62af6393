/*
 * Holds the AddIn model being edited, wraps its tab in a TabViewModel, and tracks two paths: the
 * source .pptm and the project file. The constructor and LoadPPTMPath pick the source. Export asks
 * for a project path, serializes the model there and writes a .ppam beside it from the source.
 * Save repeats that without a dialog once the project file exists, and Import replaces the model
 * and rebuilds the tab view model.
 */
#nullable disable

using IxtaVan.Core;
using IxtaVan.Core.PPTNative;
using IxtaVan.Core.Utils;
using IxtaVan.Desktop.PowerV.RibbonPane;
using IxtaVan.Desktop.ViewModels;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Win32;
using System;
using System.IO;
using System.Xml.Serialization;

namespace IxtaVan.Desktop.PowerV.PPAM
{
    public partial class AddInViewModel : BaseViewModel
    {
        public TabViewModel Tab { get => _tab; set { _tab = value; RaiseEvent(nameof(Tab)); } }
        public string PPTMPath { get => _pptmPath; set { _pptmPath = value; RaiseEvent(nameof(PPTMPath)); } }
       
        protected AddIn _model;
        private TabViewModel _tab;
        private string _pptmPath;
        public AddInViewModel(AddIn model)
        {
            ResetModel(model);
            // Overwrites whatever ID the new tab carried; Import keeps an imported ID because it
            // rebuilds the tab without this step.
            Tab.ID = "NEWTAB";
            Visitor.RunMacroForPresentation(MacroForPresDeal);
        }

        /// <summary>
        /// Takes the active presentation as the source only if its name ends in .pptm, in any
        /// letter case; otherwise the earlier path stays.
        /// </summary>
        private void MacroForPresDeal(BaseMacroArguments args)
        {
            var p = args.ActivePresentation;
            if (!p.FullName.EndsWith(".pptm", StringComparison.OrdinalIgnoreCase))
                return;
            _pptmPath = p.FullName;
        }

        private void ResetModel(AddIn c)
        {
            _model = c;
            this.Tab = new TabViewModel(c.Tab);
        }
        public static AddInViewModel Instance { get; private set; } = new AddInViewModel(new AddIn());

        // 加载PPTM项目
        [RelayCommand]
        public void LoadPPTMPath()
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "PPTM项目|*.pptm";

            if (openFileDialog.ShowDialog() != true)
                return;
            PPTMPath = openFileDialog.FileName;
        }
        // 导出PPAM
        [RelayCommand]
        public void Export()
        {
            var sfd = new SaveFileDialog();
            sfd.Filter = "PPAM项目|*.ppamproj";
            if (sfd.ShowDialog() != true)
                return;
            _projectPath = sfd.FileName;
            // For a project saved as work\Demo.ppamproj, the add-in is written as work\Demo.ppam
            // in the same folder.
            var n = Path.GetFileNameWithoutExtension(_projectPath);
            var dir = Path.GetDirectoryName(_projectPath);
            var ppam = Path.Combine(dir, n + ".ppam");
            XmlHelper.Serialize(_model, _projectPath, false);
            AddInExporter.ExportFromPPTM(ppam, _model, _pptmPath);
        }
        // 保存PPAM
        [RelayCommand]
        public void Save()
        {
            // A missing or never-set project path falls through to Export, which prompts for one.
            if (File.Exists(_projectPath))
            {
                XmlHelper.Serialize(_model, _projectPath, false);
                var n = Path.GetFileNameWithoutExtension(_projectPath);
                var dir = Path.GetDirectoryName(_projectPath);
                var ppam = Path.Combine(dir, n + ".ppam");
                AddInExporter.ExportFromPPTM(ppam, _model, _pptmPath);
            }
            else
            {
                Export();
            }
        }
        // 导入
        [RelayCommand]
        public void Import()
        {
            var ofd = new OpenFileDialog();
            ofd.Filter = "PPAM项目|*.ppamproj";
            if (ofd.ShowDialog() != true)
                return;

            _projectPath = ofd.FileName;
            var c = XmlHelper.Deserialize<AddIn>(_projectPath, false);
            // Swaps in the deserialized model and a fresh tab view model; the source presentation
            // path is left as it was.
            ResetModel(c);
        }



        private string _projectPath;
    }
}
