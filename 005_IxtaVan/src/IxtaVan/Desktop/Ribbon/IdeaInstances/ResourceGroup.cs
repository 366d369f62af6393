/*
 * Defines the resources ribbon group. Its visible button first sends a "Login" event with the
 * payload "xmlribbon" on the event bus. It then brings the running component tool to the
 * foreground, or starts the tool's executable from the install directory if no instance is
 * running. A hidden workshop button only shows the work-in-progress notice.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using IxtaVan.Core;
using IxtaVan.Desktop.Ribbon.Attributes;
using IxtaVan.Desktop.Helper;
using IxtaVan.Desktop.Events;
using OtherFeatures;
using Path = System.IO.Path;

namespace IxtaVan.Desktop.Ribbon.IdeaInstances
{
    [Order(200)]
    [ID("ResourceGroup")]
    [Label("资源", "资源")]
    public class ResourceGroup
    {
        public class TestEntity
        {
            public string Id { get; set; }
        }

        /// <summary>
        /// This native call brings the main window of the already running process to the front.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        public static extern void SetForegroundWindow(IntPtr hwnd);

        [Order(100)]
        [ID("AnimationWorkshop")]
        [Label("动画工坊", "用于用户下载动画文件的窗体。")]
        [IsLargeIcon]
        [IsHidden]
        public void AnimationWorkshop()
        {
            WorkInProgressNotice.ShowWorkInProgress();
        }

        [Order(500)]
        [ID("ComponentCube")]
        [Label("功能魔方\r\n开启插件功能", "自定义插件功能！")]
        [IsLargeIcon]
        public void ComponentCube()
        {
            // The event is sent before the launch check, so it goes out whether the tool ends up
            // started, focused or not found.
            EventBus.Instance.Send<string>("Login", "xmlribbon");
            LaunchComponnetCube();
        }

        private void LaunchComponnetCube()
        {
            string baseDir = InstallerHelper.InstalledPath;
            string path = Path.Combine(baseDir, "GarroRio.exe");
            // The lookup uses the process name without ".exe". If several instances match, only
            // the first one is focused.
            Process[] processes = Process.GetProcessesByName("GarroRio");
            if (processes != null && processes.Length > 0)
            {
                var process = processes.FirstOrDefault();
                SetForegroundWindow(process.MainWindowHandle);
            }
            else
            {
                // If the executable is missing, the method only logs an error, and nothing is
                // shown or thrown here.
                if (File.Exists(path))
                    Process.Start(path);
                else
                    Logger.Error($@"ResourceGroup.LaunchComponnetCube: 无法找到 {path}");
            }
        }

        public void Test(string name){}
    }
}
