// Stand-in for the VSTO runtime's Microsoft.Office.Tools (see stubs/Vsto/README.md).
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Office.Core;

namespace Microsoft.Office.Tools
{
    /// <summary>The base of an add-in's ThisAddIn. A host (PowerPoint, or a program playing its part)
    /// makes the add-in, then calls Load, which takes the runtime's steps in its order (Initialize,
    /// the ribbon request, Startup), RequestService for that ribbon and, at the end, Unload.</summary>
    public abstract class AddInBase
    {
        private readonly IServiceProvider _hostItems;

        protected AddInBase(Factory factory, IServiceProvider hostItems)
        {
            _hostItems = hostItems;
        }

        public CustomTaskPaneCollection CustomTaskPanes { get; } = new CustomTaskPaneCollection();

        public event EventHandler Startup;

        public event EventHandler Shutdown;

        /// <summary>The host object of the given type (e.g. PowerPoint's Application), as the host hands it in.</summary>
        protected T GetHostItem<T>(Type type, string cookie)
        {
            return (T)_hostItems?.GetService(type);
        }

        protected virtual void Initialize()
        {
        }

        protected virtual IRibbonExtensibility CreateRibbonExtensibilityObject()
        {
            return null;
        }

        private IRibbonExtensibility _ribbon;

        public void Load()
        {
            Initialize();
            _ribbon = CreateRibbonExtensibilityObject();
            Startup?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>The host asks for a service by interface id; the ribbon (IRibbonExtensibility) is the one an add-in gives.</summary>
        public object RequestService(Guid serviceGuid)
        {
            return serviceGuid == typeof(IRibbonExtensibility).GUID ? _ribbon : null;
        }

        public void Unload()
        {
            Shutdown?.Invoke(this, EventArgs.Empty);
        }
    }

    public class Factory
    {
        private readonly Ribbon.RibbonFactory _ribbonFactory = new Ribbon.RibbonFactory();

        public Ribbon.RibbonFactory GetRibbonFactory()
        {
            return _ribbonFactory;
        }
    }

    public class CustomTaskPane : IDisposable
    {
        internal CustomTaskPane(UserControl control, string title)
        {
            Control = control;
            Title = title;
            Width = control.Width;
        }

        public UserControl Control { get; }

        public string Title { get; }

        public int Width { get; set; }

        public bool Visible { get; set; }

        public void Dispose()
        {
            Visible = false;
        }
    }

    public class CustomTaskPaneCollection
    {
        private readonly List<CustomTaskPane> _panes = new List<CustomTaskPane>();

        public CustomTaskPane Add(UserControl control, string title)
        {
            var pane = new CustomTaskPane(control, title);
            _panes.Add(pane);
            return pane;
        }

        public bool Remove(CustomTaskPane customTaskPane)
        {
            customTaskPane.Dispose();
            return _panes.Remove(customTaskPane);
        }
    }
}
