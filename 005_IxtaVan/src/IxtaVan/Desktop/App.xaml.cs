/*
 * Main starts the application. Startup builds the shared domain with a page creator and error
 * reporter and runs the launcher; unless the launcher handed over to a running copy, it then shows
 * the home window and makes it the application's MainWindow. Exit disposes that domain and stops the IPC
 * listener when this process owns it. The launcher checks active TCP listeners to decide whether
 * this process starts the listener or forwards its first argument to the running copy and shuts
 * down. The listener's messages (this start's first argument, or a later start's) are pack files,
 * which the animation library adds on the UI thread.
 */
using IxtaVan.AccountCenter.Helpers;
using IxtaVan.Desktop.ErrorReport;
using IxtaVan.Desktop.Service;
using IxtaVan.Desktop.Windows;
using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using System.Windows;

namespace IxtaVan.Desktop
{
    public class App : Application
    {
        public const string AppName = "An'Im IV";

        private bool noMultiInstance = true;

        [STAThread]
        public static void Main()
        {
            new App().Run();
        }

        public App()
        {
            FrameworkCompatibilityPreferences.KeepTextBoxDisplaySynchronizedWithTextProperty = false;
        }

        /// <summary>
        /// Only active TCP listeners are checked, so a port held just by outgoing connections or
        /// UDP yields false. The scan stops at the first match.
        /// </summary>
        public static bool PortInUse(int port)
        {
            bool inUse = false;

            IPGlobalProperties ipProperties = IPGlobalProperties.GetIPGlobalProperties();
            IPEndPoint[] ipEndPoints = ipProperties.GetActiveTcpListeners();

            foreach (IPEndPoint endPoint in ipEndPoints)
            {
                if (endPoint.Port == port)
                {
                    inUse = true;
                    break;
                }
            }

            return inUse;
        }

        protected override async void OnStartup(StartupEventArgs e)
        {
            AnImDomain.CreateDomain()
                    .ConfigPageCreator(new DesktopPageCreator())
                    .ConfigErrorReporter(new DesktopErrorReporter());

            await AnImLauncher(e);
            if (!noMultiInstance)
                return;

            LaunchMainWindow();
        }

        private void OpenAccountInfoWindow()
        {
            WindowHelper.OpenAccountInfoWindowWithToken();
        }

        private void LaunchMainWindow()
        {
            HomeWindow homeWindow = new HomeWindow();
            homeWindow.Show();
            MainWindow = homeWindow;
        }

        protected override void OnExit(ExitEventArgs e)
        {
            // The domain is disposed first. Because noMultiInstance starts true, the listener is
            // stopped unless the launcher found the port taken.
            AnImDomain.Instance.Dispose();

            if(noMultiInstance)
            {
                IPC.Listener.Stop();
            }
        }

        private void Listener_OnMessageReceived(object sender, IPC.DesktopListenerArgument e)
        {
            Dispatcher.Invoke(() => AnImDomain.Instance.EffectManager.AddPack(e.Message));
        }

        private async Task AnImLauncher(StartupEventArgs e)
        {
            if (!Core.Initializer.IsVSTOProject)
            {
                // A listener already on this port means another copy is running.
                noMultiInstance = !PortInUse(IPC.Common.LoopbackPort);
                if (noMultiInstance)
                {
                    IPC.Listener.OnMessageReceived += Listener_OnMessageReceived;
                    IPC.Listener.Launch();

                    if (e.Args.Length != 0)
                    {
                        //Launch By File
                        var file = e.Args[0];
                        // Only the first argument is treated as the file path, and any others are
                        // ignored.
                        IPC.Listener.RaiseEvent(file);
                    }
                }
                else
                {
                    if (e.Args.Length != 0)
                    {
                        //Launch By File
                        var file = e.Args[0];
                        IPC.Client.SendMessage(file);

                        // The one-second wait gives the message time to be sent before Shutdown
                        // ends this process.
                        await Task.Delay(1000);
                    }

                    Shutdown();
                }
            }
        }
    }
}
