using IxtaVan.Core;
using IxtaVan.Core.Interfaces;
using IxtaVan.Desktop;
using IxtaVan.VSTO.Commands;
using AnImV.Controls;
using Microsoft.Office.Tools.Ribbon;
using System.ComponentModel;

namespace AnImV
{
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "17.0.0.0")]
    internal sealed class ThisRibbonCollection : RibbonCollectionBase
    {
        internal MainRibbon MainRibbon
        {
            get
            {
                return this.GetRibbon<MainRibbon>();
            }
        }

        internal ThisRibbonCollection(RibbonFactory factory)
            : base(factory)
        {
        }
    }

    partial class MainRibbon
    {
        private IContainer components = null;

        public MainRibbon()
            : base(Globals.Factory.GetRibbonFactory())
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            Initializer.ErrorReporter = new VSTOErrorReporter();
            AnImDomain.CreateDomain().ConfigPageCreator(new VSTOPageCreator());
            RibbonResolver.Resolve(Factory, this, AnImDomain.CreateDomain().CommandBar.Tabs);
            this.Name = "MainRibbon";
            this.RibbonType = "Microsoft.PowerPoint.Presentation";
            this.Load += new Microsoft.Office.Tools.Ribbon.RibbonUIEventHandler(this.MainRibbon_Load);
            this.ResumeLayout(false);
        }
    }
}
