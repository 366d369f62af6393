/*
 * Wraps an installed component for the market's local list, adding a selection flag, commands to
 * enable, disable or toggle it, and a download-address flag. Enabled state is read from and
 * written to CompHelper by plugin id. The download flag comes from CompHelper's cached answer when
 * one exists, and otherwise from an asynchronous server lookup whose result is cached.
 */
using IxtaVan.MEFComponent;
using Dorlatra.CyteLor.API;
using Dorlatra.CyteLor.Dto.Plugins;
using Dorlatra.CyteLor.Vo.Plugins;
using System;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using IxtaVan.InstallCore;
using IxtaVan.Core;


namespace IxtaVan.ComponentMarket.ViewModels
{
    /// <summary>
    /// 插件视图模型
    /// </summary>
    public class LocalComponentViewModel : ComponentViewModel
    {
        #region 属性

        private bool isSelected = false;

        /// <summary>
        /// 是否已选中
        /// </summary>
        public bool IsSelected
        {
            get => isSelected;
            set => SetProperty(ref isSelected, value);
        }

        private bool _hasDownloadUri;
        /// <summary>
        /// 是否有远程地址
        /// </summary>
        public bool HasDownloadUri
        {
            get => _hasDownloadUri;
            private set
            {
                SetProperty(ref _hasDownloadUri, value);
            }
        }

        #endregion

        public ICommand SetEnableCommand { get; private set; }
        public ICommand SetDisableCommand { get; private set; }
        public ICommand SwitchEnableCommand { get; private set; }

        public LocalComponentViewModel(ComponentInfo componentInfo) : base(componentInfo)
        {
            // 初始化命令
            SetEnableCommand = new RelayCommand(SetEnable);
            SetDisableCommand = new RelayCommand(SetDisable);
            SwitchEnableCommand = new RelayCommand(SwicthDisable);
            // CompHelper stores a disabled marker keyed by the plugin id string, so the value is
            // inverted here.
            IsLocalEnable = !CompHelper.GetDisable(componentInfo.PluginId.ToString());
            // Line breaks become spaces so the description stays on one line.
            Description = Description.Replace('\n', ' ').Replace('\r', ' ');
            // Not awaited: the constructor returns before any server answer, and HasDownloadUri
            // stays false until the answer arrives.
            SetHasDownloadUri(componentInfo);
        }

        private async void SetHasDownloadUri(ComponentInfo c)
        {
            // A cached answer for this id skips the server query entirely.
            if (CompHelper.ExistDownloadUri(c.PluginId))
            {
                this.HasDownloadUri = CompHelper.HasDownloadUri(c.PluginId);
                return;
            }
            var res = await API.GetPluginById(new GetPluginByIdRequestVo(c.PluginId));
            if (res.Success)
            {
                // A successful reply with a blank or whitespace URL counts as no download address,
                // and either result is cached for later instances.
                if (string.IsNullOrWhiteSpace(res.Info.Url))
                {
                    CompHelper.SetHasDownloadUri(c.PluginId, false);
                    this.HasDownloadUri = false;
                }
                else
                {
                    CompHelper.SetHasDownloadUri(c.PluginId, true);
                    this.HasDownloadUri = true;
                }
            }
            else
            {
                // On failure nothing is cached, so the next instance for this id queries the
                // server again.
                Logger.Error("LocalComponentViewModel.SetHasDownloadUri: API.GetPluginById " + res.Message);
                this.HasDownloadUri = false;
            }
        }

        public void Install()
        {


        }

        public void SetDisable()
        {
            CompHelper.SetDisable(Id.ToString());
            IsLocalEnable = false;
        }

        public void SetDisableCore()
        {
            CompHelper.SetDisable(Id.ToString());
            IsLocalEnable = false;
        }

        /// <summary>
        /// Toggles by the current state; disabling always succeeds here, while enabling may leave
        /// the component disabled.
        /// </summary>
        public void SwicthDisable()
        {
            if (IsLocalEnable)
            {
                SetDisable();
                return;
            }
            SetEnable();
            // 如果没有找到安装包，则不能启用
            if (!IsLocalEnable)
            {
                // An enable that did not take is treated as having no installable package, so the
                // download flag is cleared both here and in the cache.
                HasDownloadUri = false;
                CompHelper.SetHasDownloadUri(Id, false);
            }
        }

        /// <summary>
        /// Copies only the id, name and enabled state; the selection and download flags are not
        /// exported.
        /// </summary>
        public InstallCore.Shared.LocalComponentInfo ExportLocalComponentInfo()
        {
            return new InstallCore.Shared.LocalComponentInfo
            {
                Id = Id,
                Name = Name,
                IsEnable = IsLocalEnable
            };
        }
    }
}
