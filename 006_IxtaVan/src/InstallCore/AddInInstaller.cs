/*
 * Installs a PowerPoint VSTO add-in for the current user by running a fixed sequence of steps from
 * Install(string) or InstallSync, which differ only in whether the component and install-report
 * network calls are awaited or blocking. The sequence closes PowerPoint and the desktop app,
 * deletes files listed in the old manifest, unpacks an embedded zip into the target folder and
 * registers its .vsto under HKCU. It then syncs the channel's components and writes the channel
 * icon, updater and uninstaller, and finally sets file associations, URL protocol keys and VBA
 * access. Progress goes out through InstallProgressChanged from 0 to 1 in steps of 1/11. A single
 * CancellationTokenSource is checked between steps, so Cancel stops the run at the next check with
 * TaskCanceledException.
 */
using IxtaVan.InstallCore.Events;
using IxtaVan.InstallCore.Properties;
using IxtaVan.InstallCore.Shared;
using IxtaVan.MEFComponent;
using Dorlatra.CyteLor.API;
using Dorlatra.CyteLor.Dto.Plugins;
using Dorlatra.CyteLor.Helpers;
using Dorlatra.CyteLor.Vo.Plugins;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace IxtaVan.InstallCore
{
    public class AddInInstaller
    {
        /// <summary>
        /// Names of the registry values written by InstallCore under the PowerPoint add-in key;
        /// GetManifest reads the Manifest one back.
        /// </summary>
        public const string VERSION = "Version";

        public const string CHANNEL = "Channel";

        public const string CHANNELDISPLAYNAME = "ChannelDisplayName";

        public const string DESCRIPTION = "Description";

        public const string FRIENDLYNAME = "FriendlyName";

        public const string LOADBEHAVIOR = "LoadBehavior";

        public const string MANIFEST = "Manifest";

        /// <summary>
        /// Used as the FriendlyName and as the Uninstall subkey name, DisplayName and Publisher.
        /// </summary>
        public const string AddInName = "Dorlatra";

        /// <summary>
        /// Defaults to the shared version constant and is replaced by the four-argument
        /// constructor; it goes into the add-in key, the Uninstall entry and the install report.
        /// </summary>
        public string Version = VersionInfo.Shared.DorlatraVersion.Version;

        /// <summary>
        /// Sent to fetch the channel's plugin list and stored in the add-in key; the parameterless
        /// constructor keeps these defaults.
        /// </summary>
        public string Channel = "eastartest";

        public string ChannelDisplayName = "Eastar内部测试";

        /// <summary>
        /// Optional channel icon; when null, as after the parameterless constructor,
        /// SetChannelResource writes nothing.
        /// </summary>
        private byte[] _channelImageBytes;

        /// <summary>
        /// Created once and never replaced, so after Cancel every later install run on this
        /// instance throws at its first CheckCanceled.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();

        private string _installDirPath;

        private double _progress;

        public event EventHandler<InstallProgressEventArgs> InstallProgressChanged;

        /// <summary>
        /// 请以不以 \ 结尾的绝对路径模式指明已经获取到权限的安装路径。
        /// </summary>
        public string InstallDirPath
        {
            get => _installDirPath;
            set => _installDirPath = value;
        }

        /// <summary>
        /// Set only by Deflate, once per extracted entry, as a fraction from 0 to 1; it is separate
        /// from the values sent through InstallProgressChanged and raises no event itself.
        /// </summary>
        public double Progress
        {
            get => _progress;
            set => _progress = value;
        }

        public AddInInstaller(string channel, string channelDisplayName, string version, byte[] imageBytes)
        {
            Version = version;
            Channel = channel;
            ChannelDisplayName = channelDisplayName;
            _channelImageBytes = imageBytes;
        }

        public AddInInstaller()
        {

        }

        /// <summary>
        /// Only requests cancellation: the running step finishes, and the install stops at the next
        /// CheckCanceled, which also runs between items inside the component download loops.
        /// </summary>
        public void Cancel()
        {
            _cancellationTokenSource.Cancel();
        }

        private bool IsCanceled()
        {
            return _cancellationTokenSource.IsCancellationRequested;
        }

        /// <summary>
        /// Throws instead of returning a flag so that cancellation unwinds out of the whole install
        /// through any caller.
        /// </summary>
        private void CheckCanceled()
        {
            if (IsCanceled())
            {
                throw new TaskCanceledException();
            }
        }

        private void RaiseInstallProgressChanged(double progress, string message)
        {
            InstallProgressChanged?.Invoke(this,new InstallProgressEventArgs(progress, message));
        }

        /// <summary>
        /// Reads InstallDirPath, so it must be set first; a null or blank value fails the path
        /// check inside InstallSync.
        /// </summary>
        public void Install()
        {
            var target = InstallDirPath;
            InstallSync(target);
        }

        /// <summary>
        /// Progress divides a running index by 11, so twelve events report 0/11 through 11/11; for
        /// example the fourth, before Deflate, reports 3/11 ≈ 0.27 and the last reports exactly 1.
        /// The blank-path check comes after the first event, so a bad path still emits 0 first.
        /// Processes are killed before files are deleted or overwritten, old files are cleared
        /// before the archive is unpacked, and the .vsto must be unpacked before InstallFromDir
        /// searches for it.
        /// </summary>
        public async Task Install(string targetDir)
        {
            var startGisterProcess = 11.00;
            var index = 0;
            RaiseInstallProgressChanged(index++ / startGisterProcess, "开始安装");
            CheckCanceled();

            if (string.IsNullOrWhiteSpace(targetDir))
            {
                throw new Exception("安装路径不合法。");
            }

            RaiseInstallProgressChanged(index++ / startGisterProcess, "等待 PPT 关闭");
            CheckCanceled();
            KillPowerPointAndAddInProcesses();

            RaiseInstallProgressChanged(index++ / startGisterProcess, "准备清除旧版本");
            CheckCanceled();
            // ClearOld rethrows on failure and so stops the install, while ClearComps swallows its
            // own errors.
            ClearOld(targetDir);
            ClearComps();

            RaiseInstallProgressChanged(index++ / startGisterProcess, "准备安装新版本");
            CheckCanceled();
            Deflate(targetDir);
            RaiseInstallProgressChanged(index++ / startGisterProcess, "正在注册新版本");
            CheckCanceled();
            InstallFromDir(AddInName, "Dorlatra，让 PPT 创作更简单！", targetDir);

            RaiseInstallProgressChanged(index++ / startGisterProcess, "正在配置频道组件");
            CheckCanceled();
            // Removes every installed component first, then reinstalls or enables what the channel
            // list and the saved local configuration name.
            await ExtractComponents(targetDir);

            RaiseInstallProgressChanged(index++ / startGisterProcess, "正在配置频道预设资源");
            CheckCanceled();
            SetChannelResource(targetDir);

            RaiseInstallProgressChanged(index++ / startGisterProcess, "正在配置更新器");
            CheckCanceled();
            SetUpdater(targetDir);

            RaiseInstallProgressChanged(index++ / startGisterProcess, "正在配置卸载器");
            CheckCanceled();
            SetUninstaller(targetDir);

            RaiseInstallProgressChanged(index++ / startGisterProcess, "正在配置组件关联和杂项信息");
            CheckCanceled();
            ClearAnimationPack();
            RaiseInstallProgressChanged(index++ / startGisterProcess, "清理旧版本动画库");
            CheckCanceled();
            SetDorlatraComponentPackAssociatedIcon(targetDir);
            CheckCanceled();
            SetComponentProtocol(targetDir);
            CheckCanceled();
            SetAnImPackAssociatedIcon(targetDir);
            CheckCanceled();
            UnlockVBAAccess();
            CheckCanceled();
            // The report is skipped when no hardware code is available.
            await SendInstallInfo();
            RaiseInstallProgressChanged(index++ / startGisterProcess, "安装完成");
        }

        /// <summary>
        /// Same steps, order and progress values as Install(string), but components are fetched and
        /// the install report is sent with blocking API calls.
        /// </summary>
        public void InstallSync(string targetDir)
        {
            var startGisterProcess = 11.00;
            var index = 0;
            RaiseInstallProgressChanged(index++ / startGisterProcess, "开始安装");
            CheckCanceled();

            if (string.IsNullOrWhiteSpace(targetDir))
            {
                throw new Exception("安装路径不合法。");
            }

            RaiseInstallProgressChanged(index++ / startGisterProcess, "等待 PPT 关闭");
            CheckCanceled();
            KillPowerPointAndAddInProcesses();

            RaiseInstallProgressChanged(index++ / startGisterProcess, "准备清除旧版本");
            CheckCanceled();
            ClearOld(targetDir);
            ClearComps();
            RaiseInstallProgressChanged(index++ / startGisterProcess, "准备安装新版本");
            CheckCanceled();
            Deflate(targetDir);
            RaiseInstallProgressChanged(index++ / startGisterProcess, "正在注册新版本");
            CheckCanceled();
            InstallFromDir(AddInName, "Dorlatra，让 PPT 创作更简单！", targetDir);

            RaiseInstallProgressChanged(index++ / startGisterProcess, "正在配置频道组件");
            CheckCanceled();
            ExtractComponentsSync(targetDir);

            RaiseInstallProgressChanged(index++ / startGisterProcess, "正在配置频道预设资源");
            CheckCanceled();
            SetChannelResource(targetDir);

            RaiseInstallProgressChanged(index++ / startGisterProcess, "正在配置更新器");
            CheckCanceled();
            SetUpdater(targetDir);

            RaiseInstallProgressChanged(index++ / startGisterProcess, "正在配置卸载器");
            CheckCanceled();
            SetUninstaller(targetDir);

            RaiseInstallProgressChanged(index++ / startGisterProcess, "正在配置组件关联和杂项信息");
            CheckCanceled();
            ClearAnimationPack();
            RaiseInstallProgressChanged(index++ / startGisterProcess, "清理旧版本动画库");
            CheckCanceled();
            SetDorlatraComponentPackAssociatedIcon(targetDir);
            CheckCanceled();
            SetComponentProtocol(targetDir);
            CheckCanceled();
            SetAnImPackAssociatedIcon(targetDir);
            CheckCanceled();
            UnlockVBAAccess();
            CheckCanceled();
            SendInstallInfoSync();
            RaiseInstallProgressChanged(index++ / startGisterProcess, "安装完成");
        }

        /// <summary>
        /// Deletes the comps folder under the roaming application data folder and the Packs subkey
        /// under HKCU. All exceptions are swallowed, so if the folder delete fails the registry
        /// subkey is left too; DeleteSubKeyTree throws when Packs is absent, and the catch absorbs
        /// that as well.
        /// </summary>
        private static void ClearComps()
        {
            try
            {
                string appDataPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                var compsPath = Path.Combine(appDataPath, @"DORLATRA\comps");
                if (Directory.Exists(compsPath))
                {
                    Directory.Delete(compsPath, true);
                }

                using var reg = Registry.CurrentUser.OpenSubKey(@"Software\DORLATRA", true);
                reg?.DeleteSubKeyTree("Packs");
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Reports hardware code, channel and version, and returns without sending when the
        /// hardware code is null or whitespace.
        /// </summary>
        private async Task SendInstallInfo()
        {
            var hardwareCode = HardwareHelper.GetHardwareCode();
            if (string.IsNullOrWhiteSpace(hardwareCode))
            {
                return;
            }
            await Dorlatra.CyteLor.API.API.AddInstallInfo(new Dorlatra.CyteLor.Vo.Sys.AddInstallInfoRequestVo(hardwareCode,Channel,Version));
        }

        /// <summary>
        /// Blocking counterpart of SendInstallInfo with the same skip rule.
        /// </summary>
        private void SendInstallInfoSync()
        {
            var hardwareCode = HardwareHelper.GetHardwareCode();
            if (string.IsNullOrWhiteSpace(hardwareCode))
            {
                return;
            }
            Dorlatra.CyteLor.API.API.AddInstallInfoSync(new Dorlatra.CyteLor.Vo.Sys.AddInstallInfoRequestVo(hardwareCode, Channel, Version));
        }

        /// <summary>
        /// Removes one named animation package file from the package folder if it exists; a missing
        /// file is not an error.
        /// </summary>
        private void ClearAnimationPack()
        {
            var dir = FileIndex.PackageDir;
            var path = Path.Combine(dir, "公测包.anyi");
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }

        /// <summary>
        /// Calls UninstallAll, requests the channel's plugin list, re-enables each plugin already
        /// present and downloads each missing one, then runs the local compconfig.xml pass. If the
        /// list request reports failure the method returns early, so the local pass is skipped too.
        /// </summary>
        private async Task ExtractComponents(string targetDir)
        {
            CompHelper.UninstallAll();
            _ =targetDir;
            var components = await API.GetChannelPlugins(new GetChannelPluginsRequestVo(Channel));
            if (!components.Success)
            {
                return;
            }

            // Checked per plugin so Cancel can stop a long series of downloads between items.
            foreach (ComponentInfo comp in components.Data)
            {
                CheckCanceled();
                var id = comp.PluginId.ToString();
                if (CompHelper.HasInstalled(id))
                {
                    CompHelper.SetEnable(id);
                    continue;
                }
                await DownloadId(id);
            }

            await ExtractOriginLocalComponents(targetDir);


        }

        /// <summary>
        /// Reapplies a saved local component list: each entry is downloaded if absent, then its
        /// saved IsEnable state is applied, which overrides the enable done inside DownloadId.
        /// Without compconfig.xml nothing changes, and an entry whose download had no URL still
        /// gets SetEnable or SetDisable.
        /// </summary>
        private async Task ExtractOriginLocalComponents(string targetDir)
        {
            _ = targetDir;
            string appDataPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            string compconfigPath = Path.Combine(appDataPath, @"DORLATRA\compconfig.xml");

            if (!File.Exists(compconfigPath))
            {
                return;
            }

            var list = LocalComponentInfoList.Load(compconfigPath);
            foreach (var component in list.Items)
            {
                CheckCanceled();
                var pluginId = component.Id.ToString();
                if (!CompHelper.HasInstalled(pluginId))
                {
                    await DownloadId(pluginId);
                }
                if (component.IsEnable)
                {
                    CompHelper.SetEnable(pluginId);
                }
                else
                {
                    CompHelper.SetDisable(pluginId);
                }
            }
        }

        /// <summary>
        /// Blocking copy of ExtractOriginLocalComponents with the same rules and order.
        /// </summary>
        private void ExtractOriginLocalComponentsSync(string targetDir)
        {
            _ = targetDir;
            string appDataPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            string compconfigPath = Path.Combine(appDataPath, @"DORLATRA\compconfig.xml");

            if (!File.Exists(compconfigPath))
            {
                return;
            }

            var list = LocalComponentInfoList.Load(compconfigPath);
            foreach (var component in list.Items)
            {
                CheckCanceled();
                var pluginId = component.Id.ToString();
                if (!CompHelper.HasInstalled(pluginId))
                {
                    DownloadIdSync(pluginId);
                }
                if (component.IsEnable)
                {
                    CompHelper.SetEnable(pluginId);
                }
                else
                {
                    CompHelper.SetDisable(pluginId);
                }
            }
        }

        /// <summary>
        /// Blocking copy of ExtractComponents; it also returns before the local pass when the
        /// plugin list request fails.
        /// </summary>
        private void ExtractComponentsSync(string targetDir)
        {
            CompHelper.UninstallAll();
            _ = targetDir;
            var components = API.GetChannelPluginsSync(new GetChannelPluginsRequestVo(Channel));
            if (!components.Success)
            {
                return;
            }

            foreach (ComponentInfo comp in components.Data)
            {
                CheckCanceled();
                var id = comp.PluginId.ToString();
                if (CompHelper.HasInstalled(id))
                {
                    CompHelper.SetEnable(id);
                    continue;
                }
                DownloadIdSync(id);
            }
            ExtractOriginLocalComponentsSync(targetDir);
        }

        /// <summary>
        /// Differs from ExtractComponents by disabling rather than uninstalling existing components
        /// and by not running the local compconfig.xml pass.
        /// </summary>
        [Obsolete]
        private async Task ExtractComponentsOld(string targetDir)
        {
            CompHelper.DisableAll();
            _ = targetDir;
            var components = await API.GetChannelPlugins(new GetChannelPluginsRequestVo(Channel));
            if (!components.Success)
            {
                return;
            }

            foreach (ComponentInfo comp in components.Data)
            {
                CheckCanceled();
                var id = comp.PluginId.ToString();
                if (CompHelper.HasInstalled(id))
                {
                    CompHelper.SetEnable(id);
                    continue;
                }
                await DownloadId(id);
            }
        }

        /// <summary>
        /// Same steps as ExtractComponentsOld, using the blocking plugin calls.
        /// </summary>
        [Obsolete]
        private async void ExtractComponentsOldSync(string targetDir)
        {
            CompHelper.DisableAll();
            _ = targetDir;
            var components = API.GetChannelPluginsSync(new GetChannelPluginsRequestVo(Channel));
            if (!components.Success)
            {
                return;
            }

            foreach (ComponentInfo comp in components.Data)
            {
                CheckCanceled();
                var id = comp.PluginId.ToString();
                if (CompHelper.HasInstalled(id))
                {
                    CompHelper.SetEnable(id);
                    continue;
                }
                DownloadIdSync(id);
            }
        }

        /// <summary>
        /// Looks up the plugin by id; a blank URL marks it as having no download URI and installs
        /// nothing. Otherwise the package is downloaded to the path from GetLocalInstallCompName
        /// once its folder exists, then installed with the server's name and description, enabled
        /// and marked as downloadable. Cancellation is checked just before the download, the
        /// slowest part.
        /// </summary>
        private async Task DownloadId(string id)
        {
            var dto = await API.GetPluginById(new GetPluginByIdRequestVo(id));
            var uri = dto.Info.Url;
            if (string.IsNullOrWhiteSpace(uri))
            {
                CompHelper.SetHasDownloadUri(id, false);
                return;
            }
            var packageName = CompHelper.GetLocalInstallCompName(id);
            var loc = CompHelper.GetLocalInstallCompDir(id);
            FileSystemHelper.CreateFolder(loc);
            CheckCanceled();

            await FileDownloadHelper.DownloadAsync(new Uri(uri), packageName);
            var name = dto.Info.PluginName;
            var description = dto.Info.Description;
            CompHelper.Install(packageName, id, name, description);
            CompHelper.SetEnable(id);
            CompHelper.SetHasDownloadUri(id, true);
        }

        /// <summary>
        /// Blocking copy of DownloadId with the same steps and order.
        /// </summary>
        private void DownloadIdSync(string id)
        {
            var dto = API.GetPluginByIdSync(new GetPluginByIdRequestVo(id));
            var uri = dto.Info.Url;
            if (string.IsNullOrWhiteSpace(uri))
            {
                CompHelper.SetHasDownloadUri(id, false);
                return;
            }
            var packageName = CompHelper.GetLocalInstallCompName(id);
            var loc = CompHelper.GetLocalInstallCompDir(id);
            FileSystemHelper.CreateFolder(loc);
            CheckCanceled();

            FileDownloadHelper.Download(new Uri(uri), packageName);
            var name = dto.Info.PluginName;
            var description = dto.Info.Description;
            CompHelper.Install(packageName, id, name, description);
            CompHelper.SetEnable(id);
            CompHelper.SetHasDownloadUri(id, true);
        }

        /// <summary>
        /// Overwrites Icons\channelIcon.png under targetPath with the stored bytes; FileMode.Create
        /// does not create folders, so the Icons folder must already exist there.
        /// </summary>
        private void SetChannelResource(string targetPath)
        {
            if (_channelImageBytes == null)
            {
                return;
            }

            using (FileStream file = new FileStream(Path.Combine(targetPath, @"Icons\channelIcon.png"), FileMode.Create))
            {
                using (MemoryStream imageStream = new MemoryStream(_channelImageBytes))
                {
                    imageStream.CopyTo(file);
                }
            }
        }

        /// <summary>
        /// Registers the animprotocol class in HKCR, whose open command runs the desktop exe with
        /// the opened file as argument (target C:\A gives "C:\A\IxtaVan.Desktop.exe" "%1") and
        /// whose icon is Icons\icon.ico. Four extensions then point their default value at this
        /// class, so opening such a file launches the desktop app. CreateSubKey opens keys that
        /// already exist, so a rerun overwrites the values in place.
        /// </summary>
        public void SetAnImPackAssociatedIcon(string targetPath)
        {
            var iconPath = Path.Combine(targetPath, @"Icons\icon.ico");
            var appName = Path.Combine(targetPath, "IxtaVan.Desktop.exe");
            var defaultUnpackApp = $"\"{appName}\" \"%1\"";
            var keyName = "animprotocol";
            using (var extKey = Registry.ClassesRoot.CreateSubKey(keyName, true))
            {
                using (var shellKey = extKey.CreateSubKey("shell", true))
                {
                    using (var shellKey2 = shellKey.CreateSubKey("open", true))
                    {
                        using (var shellKey3 = shellKey2.CreateSubKey("command", true))
                        {
                            shellKey3.SetValue("", defaultUnpackApp, RegistryValueKind.String);
                        }
                    }
                }
                using (var iconKey = extKey.CreateSubKey("DefaultIcon", true))
                {
                    iconKey.SetValue("", iconPath, RegistryValueKind.String);
                }
            }
            using (var extKey = Registry.ClassesRoot.CreateSubKey(@".anyi", true))
            {
                extKey.SetValue("", keyName, RegistryValueKind.String);
            }
            using (var extKey = Registry.ClassesRoot.CreateSubKey(@".anth", true))
            {
                extKey.SetValue("", keyName, RegistryValueKind.String);
            }
            using (var extKey = Registry.ClassesRoot.CreateSubKey(@".fanb", true))
            {
                extKey.SetValue("", keyName, RegistryValueKind.String);
            }
            using (var extKey = Registry.ClassesRoot.CreateSubKey(@".ppamproj", true))
            {
                extKey.SetValue("", keyName, RegistryValueKind.String);
            }
        }

        public void SetUpdater(string targetPath)
        {
            try
            {
                var dir = Path.Combine(FileIndex.PackageDir, "updaterbackup");
                var installerFilePath = Path.Combine(dir, "updater.exe");
                FileSystemHelper.CreateFolder(dir);
                using (MemoryStream zipStream = new MemoryStream(Resources.DorlatraUpdater))
                using (FileStream zipFile = new FileStream(installerFilePath, FileMode.Create, FileAccess.Write))
                {
                    zipStream.CopyTo(zipFile);
                }
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// The copy comes first so the path registered in the Uninstall entry exists.
        /// </summary>
        public void SetUninstaller(string targetPath)
        {
            CreateUninstallInAppData();
            CheckCanceled();
            RegisterUninstaller(targetPath);
            CheckCanceled();
        }

        private void CreateUninstallInAppData()
        {
            var packagesDir = FileIndex.PackageDir;
            var installerFile = Path.Combine(packagesDir, "uninstaller.exe");
            FileSystemHelper.CreateFolder(packagesDir);
            using (MemoryStream zipStream = new MemoryStream(Resources.uninstaller))
            using (FileStream zipFile = new FileStream(installerFile, FileMode.Create, FileAccess.Write))
            {
                zipStream.CopyTo(zipFile);
            }
        }

        /// <summary>
        /// Writes an HKCU Uninstall entry named after the add-in so it appears in the installed
        /// programs list. The uninstall strings point to the copy made by CreateUninstallInAppData,
        /// while DisplayIcon points into the target folder. InstallDate and LastUpdateCheckDate
        /// hold the local date as eight digits, year then month then day. The Uninstall key is
        /// opened, not created, so it must already exist.
        /// </summary>
        private void RegisterUninstaller(string targetPath)
        {
            var installedPath = Path.Combine(FileIndex.PackageDir, "uninstaller.exe");
            var keyPath = @"Software\Microsoft\Windows\CurrentVersion\Uninstall";
            using (var regUninstall = Registry.CurrentUser.OpenSubKey(keyPath, true))
            using (var uninstaller = regUninstall.CreateSubKey(AddInInstaller.AddInName, true))
            {
                uninstaller.SetValue("DisplayName", AddInInstaller.AddInName);
                uninstaller.SetValue("DisplayVersion", Version);
                uninstaller.SetValue("DisplayIcon", Path.Combine(targetPath, "uninstaller.exe"));
                uninstaller.SetValue("InstallDate", DateTime.Now.ToString("yyyyMMdd"));
                uninstaller.SetValue("LastUpdateCheckDate", DateTime.Now.ToString("yyyyMMdd"));
                uninstaller.SetValue("InstallLocation", targetPath);
                uninstaller.SetValue("Language", 2052);
                uninstaller.SetValue("NoModify", 1);
                uninstaller.SetValue("NoRepair", 1);
                uninstaller.SetValue("Publisher", AddInInstaller.AddInName);
                uninstaller.SetValue("QuietUninstallString", installedPath);
                uninstaller.SetValue("UninstallString", installedPath);
                uninstaller.SetValue("URLUpdateInfo", "https://www.community.example/circle/addin_community");
            }
        }

        /// <summary>
        /// Marks the animprotocol class as a URL protocol, storing the desktop exe path in the URL
        /// Protocol value.
        /// </summary>
        public void SetAnImProtocol(string targetPath)
        {
            var path = Path.Combine(targetPath, "IxtaVan.Desktop.exe");
            using (var subKey = Registry.ClassesRoot.CreateSubKey("animprotocol", true))
            {
                subKey.SetValue("", "URL:An_Im Protocol", RegistryValueKind.String);
                subKey.SetValue("URL Protocol", path, RegistryValueKind.String);
            }
        }

        /// <summary>
        /// Delegates to SysEnvironment.SetPathAfter with the target folder.
        /// </summary>
        public void AddInstallPath(string targetPath)
        {
            SysEnvironment.SetPathAfter(targetPath);
        }

        /// <summary>
        /// Maps .comp files to the DorlatraCompReg class, whose open command runs CompReg.exe with
        /// an unpack argument and the file path (for example "C:\A\CompReg.exe" unpack "%1") and
        /// whose icon is Icons\comp.ico. SetComponentProtocol later writes into the same class key,
        /// so that key serves both as file type and URL protocol.
        /// </summary>
        public void SetDorlatraComponentPackAssociatedIcon(string targetPath)
        {
            var iconPath = Path.Combine(targetPath, @"Icons\comp.ico");
            var appName = Path.Combine(targetPath, "CompReg.exe");
            var defaultUnpackApp = $"\"{appName}\" unpack \"%1\"";
            var keyName = "DorlatraCompReg";
            using (var extKey = Registry.ClassesRoot.CreateSubKey(keyName, true))
            {
                using (var shellKey = extKey.CreateSubKey("shell", true))
                {
                    using (var shellKey2 = shellKey.CreateSubKey("open", true))
                    {
                        using (var shellKey3 = shellKey2.CreateSubKey("command", true))
                        {
                            shellKey3.SetValue("", defaultUnpackApp, RegistryValueKind.String);
                        }
                    }
                }
                using (var iconKey = extKey.CreateSubKey("DefaultIcon", true))
                {
                    iconKey.SetValue("", iconPath, RegistryValueKind.String);
                }
            }
            using (var extKey = Registry.ClassesRoot.CreateSubKey(@".comp", true))
            {
                extKey.SetValue("", "DorlatraCompReg", RegistryValueKind.String);
            }
        }

        /// <summary>
        /// Sets only the default and URL Protocol values on the DorlatraCompReg key and leaves the
        /// shell and icon subkeys from SetDorlatraComponentPackAssociatedIcon untouched, so the two
        /// calls combine.
        /// </summary>
        public void SetComponentProtocol(string targetPath)
        {
            var regCompAppPath = Path.Combine(targetPath, "CompReg.exe");
            var keyName = "DorlatraCompReg";
            using (var protocolKey = Registry.ClassesRoot.CreateSubKey(keyName, true))
            {
                protocolKey.SetValue("", "DorlatraCompReg", RegistryValueKind.String);
                protocolKey.SetValue("URL Protocol", regCompAppPath, RegistryValueKind.String);
            }
        }

        /// <summary>
        /// Deletes the manifest's listed files relative to dir, except any ending in
        /// uninstaller.exe, then removes empty subfolders. A blank dir returns at once, and a
        /// missing dir yields no folders. On error it prints the message, waits for a key press,
        /// then rethrows so the install stops.
        /// </summary>
        private static void ClearOld(string dir)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(dir))
                {
                    return;
                }

                var files = Manifest.FilePathList;
                // Folders are listed before the files are deleted, but each one's emptiness is
                // checked afterwards.
                var dirs = Directory.Exists(dir) ? Directory.GetDirectories(dir, "*", SearchOption.AllDirectories) : Array.Empty<string>();
                foreach (var file in files)
                {
                    var fileToDel = Path.Combine(dir, file);
                    if (!fileToDel.EndsWith("uninstaller.exe")
                        && File.Exists(fileToDel))
                    {
                        File.Delete(fileToDel);
                    }
                }

                // Longest paths first puts children before parents: dir\a\b is removed before
                // dir\a is tested, so dir\a is empty by then if b was its only entry. Folders that
                // still hold anything, such as the kept uninstaller, stay.
                foreach (var directory in dirs.OrderByDescending(f => f.Length))
                {
                    if (Directory.GetFileSystemEntries(directory).Length == 0)
                    {
                        Directory.Delete(directory, false);
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                Console.ReadKey();
                throw;
            }
        }

        /// <summary>
        /// Unpacks the embedded zip into targetDir, creating it and each entry's folder as needed
        /// and overwriting existing files. Progress tracks finished entries: with 4 entries it goes
        /// 0.25, 0.5, 0.75, 1.0.
        /// </summary>
        private void Deflate(string targetDir)
        {
            using (MemoryStream zipStream = new MemoryStream(Resources.ZipArchive))
            using (var archive = new ZipArchive(zipStream))
            {
                if (!Directory.Exists(targetDir))
                {
                    Directory.CreateDirectory(targetDir);
                }

                var entryPaths = ZipHelper.GetEntries(archive).ToArray();
                var count = entryPaths.Count();
                for (var i = 0; i < count; i++)
                {
                    var entryPath = entryPaths[i];
                    var entry = archive.GetEntry(entryPath);
                    var file = Path.Combine(targetDir, entryPath);
                    FileSystemHelper.CreateFolder(Path.GetDirectoryName(file));
                    entry.ExtractToFile(file, true);
                    Progress = (i + 1) / (1.00 * count);
                }
            }
        }

        /// <summary>
        /// 1 信任VBA编程对象模型访问
        /// </summary>
        private void UnlockVBAAccess()
        {
            // Sets AccessVBOM to 1 under the PowerPoint Security key of three Office versions in
            // HKCU; keys that do not exist are skipped, not created. The loop bound of 3 matches
            // the array length.
            var versions = new string[] {
          "SOFTWARE\\Microsoft\\Office\\16.0\\PowerPoint\\Security",
          "SOFTWARE\\Microsoft\\Office\\15.0\\PowerPoint\\Security",
          @"SOFTWARE\Microsoft\Office\14.0\PowerPoint\Security"
            };
            using (var rootUserKey = Microsoft.Win32.Registry.CurrentUser)
            {
                for (var j = 0; j < 3; j++)
                {
                    using (var key = rootUserKey.OpenSubKey(versions[j], true))
                    {
                        if (key is null)
                        {
                            continue;
                        }
                        key.SetValue("AccessVBOM", 1, RegistryValueKind.DWord);
                    }
                }
            }
        }

        /// <summary>
        /// Terminates every process named powerpnt or IxtaVan.Desktop at once, without waiting for
        /// exit, so the files and settings about to be replaced are not held by a running instance.
        /// </summary>
        private static void KillPowerPointAndAddInProcesses()
        {
            var powerPointProcesses = Process.GetProcessesByName("powerpnt");
            if (powerPointProcesses.Any())
            {
                foreach (var powerPointProcess in powerPointProcesses)
                {
                    powerPointProcess.Kill();
                }
            }

            var addInProcesses = Process.GetProcessesByName("IxtaVan.Desktop");
            if (addInProcesses.Any())
            {
                foreach (var addInProcess in addInProcesses)
                {
                    addInProcess.Kill();
                }
            }
        }

        /// <summary>
        /// True when at least one PowerPoint process is running.
        /// </summary>
        public static bool IsPowerPointInProcesses()
        {
            var powerPointProcesses = Process.GetProcessesByName("powerpnt");
            return powerPointProcesses is not null && powerPointProcesses.Any();
        }

        /// <summary>
        /// 获取 HKCU 中的 manifest 键值，该目标保存了 Dorlatra PowerPoint 加载项的路径。
        /// 路径的位置可以变化，为了使用户能够修改 Dorlatra 加载项的路径，这里使用从注册表出进行读取。
        /// </summary>
        public string GetManifest()
        {
            using (var currentUser = Registry.CurrentUser)
            {
                using (var key = currentUser.OpenSubKey(@"software\microsoft\office\powerpoint\addins\Dorlatra"))
                {
                    // An empty string comes back when the add-in key is missing, but null when the
                    // key exists without a string Manifest value.
                    if (key is null) return string.Empty;
                    return key.GetValue(AddInInstaller.MANIFEST) as string;
                }
            }
        }

        public string GetInstalledPath()
        {
            var manifest = GetManifest();
            if (string.IsNullOrWhiteSpace(manifest))
            {
                return string.Empty;
            }

            var path = Path.GetDirectoryName(manifest.Replace('|', '_'));
            if (path.StartsWith(@"file:\"))
            {
                path = path.Substring(@"file:\".Length);
            }

            return path;
        }

        /// <summary>
        /// Registers the first *.vsto found directly in dirPath, without searching subfolders; if
        /// there are several, whichever GetFiles lists first is used. Throws when none exists,
        /// which stops the install.
        /// </summary>
        private void InstallFromDir(string name, string description, string dirPath)
        {
            var assemblyPath = Directory.GetFiles(dirPath, "*.vsto").FirstOrDefault();
            if (string.IsNullOrWhiteSpace(assemblyPath))
            {
                throw new Exception($"{dirPath} 中未找到入口文件。");
            }
            InstallCore(name, description, assemblyPath);
        }

        private void InstallCore(string name, string description, string assembyPath)
        {
            using (var currentUser = Registry.CurrentUser)
            {
                using var key = currentUser.CreateSubKey(@"software\microsoft\office\powerpoint\addins\Dorlatra");
                key.SetValue(AddInInstaller.DESCRIPTION, description);
                key.SetValue(AddInInstaller.FRIENDLYNAME, name);
                key.SetValue(AddInInstaller.MANIFEST, @"file:///" + assembyPath + "|vstolocal");
                key.SetValue(AddInInstaller.LOADBEHAVIOR, 3);
                key.SetValue(AddInInstaller.VERSION, Version);
                key.SetValue(AddInInstaller.CHANNEL, Channel);
                key.SetValue(AddInInstaller.CHANNELDISPLAYNAME, ChannelDisplayName);
            }
        }

        public void InstallConfig(string path)
        {
        }
    }
}
