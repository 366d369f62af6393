// Stand-in for the VSTO runtime's Microsoft.Office.Tools.Ribbon (see stubs/Vsto/README.md): the designer ribbon's
// objects hold what they are given; drawing them and raising their events is the host's part.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Microsoft.Office.Core;

namespace Microsoft.Office.Tools.Ribbon
{
    public delegate void RibbonUIEventHandler(object sender, RibbonUIEventArgs e);

    public delegate void RibbonControlEventHandler(object sender, RibbonControlEventArgs e);

    public class RibbonUIEventArgs : EventArgs
    {
    }

    public class RibbonControlEventArgs : EventArgs
    {
    }

    public enum RibbonControlIdType
    {
        Custom,
        Office
    }

    public class RibbonControlId
    {
        public RibbonControlIdType ControlIdType { get; set; }
    }

    /// <summary>Makes the ribbon objects, and knows the ribbons made with it.</summary>
    public class RibbonFactory
    {
        internal List<RibbonBase> Ribbons { get; } = new List<RibbonBase>();

        public RibbonTab CreateRibbonTab() => new RibbonTab();

        public RibbonGroup CreateRibbonGroup() => new RibbonGroup();

        public RibbonButton CreateRibbonButton() => new RibbonButton();

        public RibbonSplitButton CreateRibbonSplitButton() => new RibbonSplitButton();

        public RibbonMenu CreateRibbonMenu() => new RibbonMenu();

        public RibbonDialogLauncher CreateRibbonDialogLauncher() => new RibbonDialogLauncher();
    }

    public abstract class RibbonBase : IDisposable
    {
        protected RibbonBase(RibbonFactory factory)
        {
            Factory = factory;
            factory.Ribbons.Add(this);
        }

        public RibbonFactory Factory { get; }

        public IList<RibbonTab> Tabs { get; } = new List<RibbonTab>();

        public string Name { get; set; }

        public string RibbonType { get; set; }

        public event RibbonUIEventHandler Load;

        public void ResumeLayout(bool performLayout)
        {
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            Factory.Ribbons.Remove(this);
        }
    }

    public abstract class RibbonCollectionBase
    {
        private readonly RibbonFactory _factory;

        protected RibbonCollectionBase(RibbonFactory factory)
        {
            _factory = factory;
        }

        public T GetRibbon<T>() where T : RibbonBase
        {
            return _factory.Ribbons.OfType<T>().FirstOrDefault();
        }
    }

    public abstract class RibbonComponent
    {
        public string Name { get; set; }

        public object Tag { get; set; }

        public void ResumeLayout(bool performLayout)
        {
        }

        public void PerformLayout()
        {
        }

        public void SuspendLayout()
        {
        }
    }

    public class RibbonTab : RibbonComponent
    {
        public string Label { get; set; }

        public RibbonControlId ControlId { get; } = new RibbonControlId();

        public IList<RibbonGroup> Groups { get; } = new List<RibbonGroup>();
    }

    public class RibbonGroup : RibbonComponent
    {
        public string Label { get; set; }

        public RibbonDialogLauncher DialogLauncher { get; set; }

        public event RibbonControlEventHandler DialogLauncherClick;

        public IList<RibbonControl> Items { get; } = new List<RibbonControl>();
    }

    public class RibbonDialogLauncher : RibbonComponent
    {
        public string ScreenTip { get; set; }
    }

    public abstract class RibbonControl : RibbonComponent
    {
        public bool Visible { get; set; } = true;

        public string Label { get; set; }

        public bool ShowImage { get; set; }

        public Image Image { get; set; }

        public string ScreenTip { get; set; }

        public string SuperTip { get; set; }

        public RibbonControlSize ControlSize { get; set; }
    }

    public class RibbonButton : RibbonControl
    {
        public event RibbonControlEventHandler Click;
    }

    public class RibbonSplitButton : RibbonControl
    {
        public IList<RibbonControl> Items { get; } = new List<RibbonControl>();

        public event RibbonControlEventHandler Click;
    }

    public class RibbonMenu : RibbonControl
    {
        public IList<RibbonControl> Items { get; } = new List<RibbonControl>();
    }
}
