/*
 * Fetches the plugin list for the stored user token, then downloads and installs each plugin in
 * turn, reporting progress and a status message through bindable properties. LoadComponents sends
 * the list request and passes the response to InstallComponents on the UI dispatcher.
 * InstallComponents calls DownloadAndInstall for each plugin. One CancellationTokenSource, tripped
 * by CancelLoading, is checked between steps, so a running load stops at the next checkpoint. The
 * isLoading and IsCompleted flags stop a second run from starting.
 */
using IxtaVan.Core;
using IxtaVan.Core.Utils;
using IxtaVan.MEFComponent;
using IxtaVan.Storage.Models;
using IxtaVan.Theme.Helper;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Dorlatra.CyteLor.API;
using Dorlatra.CyteLor.Dto.Plugins;
using Dorlatra.CyteLor.Helpers;
using Dorlatra.CyteLor.Vo.Plugins;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace ComponentDownload
{
    internal class ComponentDownloadViewModel : ObservableObject
    {
        private string message;
        public string Message
        {
            get => message;
            private set { message = value; this.OnPropertyChanged(nameof(Message)); }
        }

        public double Progress
        {
            get => progress;
            private set { progress = value; this.OnPropertyChanged(nameof(Progress)); }
        }

        private double progress;

        /// <summary>
        /// This is a method, not a property, so changes to isLoading raise no change notification.
        /// </summary>
        public bool IsLoading()
        {
            return isLoading;
        }

        public bool IsCompleted
        {
            get => isCompleted;
            private set { isCompleted = value; this.OnPropertyChanged(nameof(IsCompleted)); }
        }
        /// <summary>
        /// Created once in the constructor and shared by every run, so after a cancel every later
        /// check sees cancellation.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource;

        public ICommand GetLoadCommand()
        {
            return loadCommand;
        }
        private ICommand loadCommand;

        public ComponentDownloadViewModel()
        {
            message = string.Empty;
            cancellationTokenSource = new CancellationTokenSource();
            // The command has no can-execute check, so a repeated invocation is ignored only by
            // the guard at the start of LoadComponents.
            loadCommand = new RelayCommand(LoadComponents);
        }

        private bool isLoading;

        private bool isCompleted;

        internal async void LoadComponents()
        {
            // A load that is in progress, or one that has finished, makes later calls return at
            // once.
            if (isLoading || IsCompleted)
            {
                return;
            }
            isLoading = true;

            GetUserPluginsResponseDto dto = await API.GetUserPlugins(new GetUserPluginsRequestVo(
                ServiceLocator.IocHelper.GetStorageService().Get<UserInfo>().Token));
            // InstallComponents runs on the UI thread, so its property setters raise change
            // notifications there.
            await Application.Current.Dispatcher.InvokeAsync(() => InstallComponents(dto));
        }

        private async void InstallComponents(GetUserPluginsResponseDto c)
        {
            if(!c.Success)
            {
                Logger.Error($"ComponentDownloadViewModel.LoadComponents: API.GetUserPlugins {c.Message}");
                isLoading = false;
                return;
            }

            // totalCount also counts skipped preset rows. With 4 rows of which one is a preset,
            // progress goes 0.25, 0.5, 0.75, and the assignment after the loop then sets it to 1.
            int totalCount = c.Rows.Length, installedCount = 0;
            foreach (ComponentInfo plugin in c.Rows)
            {
                if (plugin.PluginType == "PRESET_FUNCTION")
                {
                    continue;
                }

                // Cancellation is checked before each plugin, and isLoading is cleared so that
                // IsLoading reports false.
                if (cancellationTokenSource.IsCancellationRequested)
                {
                    isLoading = false;
                    return;
                }

                bool installed = await DownloadAndInstall(plugin.PluginId.ToString());
                // Progress is computed before the increment, so the first handled plugin of 4
                // yields 1/4 = 0.25.
                Progress = (1 + installedCount) / (double)totalCount;
                ++installedCount;
                Message = installed ? $"组件 {plugin.PluginId} 安装成功" : $"组件 {plugin.PluginId} 已处理";
            }

            Progress = 1;
            IsCompleted = true;
        }

        private async Task<bool> DownloadAndInstall(string id)
        {
            // The existing entry for this id is removed first, even if a later step fails or is
            // cancelled.
            CompHelper.UninstallKey(id);
            if(cancellationTokenSource.IsCancellationRequested)
            {
                return false;
            }

            GetPluginByIdResponseDto dto = await API.GetPluginById(new GetPluginByIdRequestVo(id));
            if (!dto.Success)
            {
                Logger.Error($"ComponentDownloadViewModel.DownloadAndInstallThenSetEnabled: API.GetPluginById {dto}");
                return false;
            }

            Uri url = UriHelper.GetUri(dto.Info.Url);
            if(url == null)
            {
                Logger.Error($"ComponentDownloadViewModel.DownloadAndInstallThenSetEnabled: url 为空");
                // Records that this plugin has no usable download address.
                CompHelper.SetHasDownloadUri(id, false);
                return false;
            }

            FileSystemHelper.CreateFolder(CompHelper.GetLocalInstallCompDir(id));
            string path = CompHelper.GetLocalInstallCompName(id);
            // The file's parent folder is created separately because it may differ from the
            // install folder.
            FileSystemHelper.CreateFolder(System.IO.Path.GetDirectoryName(path));

            if (cancellationTokenSource.IsCancellationRequested)
            {
                return false;
            }

            try
            {
                await FileDownloadHelper.DownloadAsync(url, path);
            }
            catch (Exception e)
            {
                Logger.Error($"ComponentDownloadViewModel.DownloadAndInstallThenSetEnabled: 下载失败 {e.Message}");
                // Deletes any partly written file so that no broken package stays at the install
                // path.
                System.IO.File.Delete(path);
                return false;
            }
            CompHelper.SetHasDownloadUri(id, true);

            await Task.Delay(200);
            if (cancellationTokenSource.IsCancellationRequested)
            {
                return false;
            }
            
            // Installation is reached only after a successful download and with no cancellation
            // requested.
            CompHelper.Install(path, id, dto.Info.PluginName, dto.Info.Intro);
            return true;
        }

        internal void CancelLoading()
        {
            // Cancel does not interrupt an awaited request or download. It takes effect at the
            // next cancellation check.
            cancellationTokenSource.Cancel();
        }
    }
}
