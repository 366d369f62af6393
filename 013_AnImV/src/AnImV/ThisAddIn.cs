/*
 * The add-in's start. PowerPoint's VSTO runtime makes ThisAddIn, hands it the Application, asks it
 * for its ribbon: the RibbonX ribbon (DorlatraXmlRibbon), whose callbacks serve the command
 * catalogue and which PowerPoint asks for its markup at once, and then runs Startup. So the ribbon
 * request runs the start first: it tells Core that it runs inside PowerPoint and how to reach
 * PowerPoint, makes the WPF application object the add-in's windows and dispatcher calls need
 * (PowerPoint has none), and builds the domain (Startup finds it built). Globals is what VSTO
 * generates for the add-in's code to reach the add-in and its factory.
 */
using System;
using IxtaVan.Core;
using IxtaVan.Desktop;
using Microsoft.Office.Core;
using Microsoft.Office.Tools;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;

namespace AnImV
{
    public sealed class ThisAddIn : AddInBase
    {
        internal PowerPoint.Application Application;

        public ThisAddIn(Factory factory, IServiceProvider serviceProvider)
            : base(factory, serviceProvider)
        {
            Globals.Factory = factory;
            Globals.ThisAddIn = this;
        }

        protected override void Initialize()
        {
            base.Initialize();
            Application = GetHostItem<PowerPoint.Application>(typeof(PowerPoint.Application), "Application");
            Startup += ThisAddIn_Startup;
            Shutdown += ThisAddIn_Shutdown;
        }

        private void ThisAddIn_Startup(object sender, EventArgs e)
        {
            Initializer.IsVSTOProject = true;
            Initializer.ApplicationHandler = () => Application;
            if (System.Windows.Application.Current == null)
                new System.Windows.Application { ShutdownMode = System.Windows.ShutdownMode.OnExplicitShutdown };
            AnImDomain.CreateDomain();
        }

        private void ThisAddIn_Shutdown(object sender, EventArgs e)
        {
            AnImDomain.Instance.Dispose();
        }

        protected override IRibbonExtensibility CreateRibbonExtensibilityObject()
        {
            ThisAddIn_Startup(this, EventArgs.Empty);
            return new DorlatraXmlRibbon();
        }
    }

    internal static class Globals
    {
        internal static ThisAddIn ThisAddIn { get; set; }

        internal static Factory Factory { get; set; }
    }
}
