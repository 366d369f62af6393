/*
 * Wraps one source pack for the draggable list and keeps two copies of its name, description and
 * icon: a committed one and a working one that edits go into. Every getter picks the copy by
 * IsEditing. Confirm copies working into committed, and cancel copies committed back into working.
 * Both then refresh the UI and leave editing. Export first writes the shown values and any changed
 * group/effect tree back into Source. It then saves Source and marks the file writable or
 * read-only.
 */
using IxtaVan.AccountCenter.Helpers;
using IxtaVan.Core.Utils;
using IxtaVan.Desktop.Animation.Anyi;
using IxtaVan.Desktop.Pages;
using IxtaVan.Desktop.Resources;
using IxtaVan.Desktop.Service;
using IxtaVan.Theme.Controls;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using ICommand = System.Windows.Input.ICommand;

namespace IxtaVan.Desktop.ViewModels.Anyi.Dragable
{
    public class DragableAnyiPackViewModel
        : BaseViewModel
    {
        // 原始数据对象
        public AnyiPackViewModel Source { get; set; }

        // 可拖拽组、片段对象
        public DragableAnyiDataViewModel Data { get; set; }

        // 是否已经应用
        private bool _isApplied = false;
        public bool IsApplied
        {
            get => _isApplied;
            set => SetProperty(ref _isApplied, value);
        }

        // 是否处于多选模式
        private bool _isMultiMode = false;
        public bool IsMultiMode
        {
            get => _isMultiMode;
            set => SetProperty(ref _isMultiMode, value);
        }

        private bool _isSelected = false;
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                SetProperty(ref _isSelected, value);
            }
        }

        /// <summary>
        /// Reads through to Data. Confirm sets Data.IsChanged, so a name or icon edit also makes
        /// export rebuild the groups.
        /// </summary>
        public bool IsChanged => Data.IsChanged;

        // 已经应用 / 端对外的属性值。原始值
        private PackResource _iconResource;
        // 编辑窗口属性值
        private PackResource _iconResourceWork;
        /// <summary>
        /// The setter writes whichever copy matches the current mode and raises no notice for
        /// IconResource itself. Only a Custom resource rebuilds Icon from its URL, through the Icon
        /// setter and into the same copy.
        /// </summary>
        public PackResource IconResource
        {
            get => IsEditing ? _iconResourceWork : _iconResource;
            set
            {
                if (IsEditing)
                {
                    _iconResourceWork = value;
                }
                else
                {
                    _iconResource = value;
                }

                if (value.Type == PackUrlEnum.Custom)
                {
                    Icon = new System.Windows.Media.Imaging.BitmapImage(new Uri(value.URL));
                }
            }
        }

        private System.Windows.Media.ImageSource _icon;
        private System.Windows.Media.ImageSource _iconWork;
        public System.Windows.Media.ImageSource Icon
        {
            get => IsEditing ? _iconWork : _icon;
            set
            {
                if (IsEditing)
                {
                    _iconWork = value;
                }
                else
                {
                    _icon = value;
                }
                RaiseEvent(nameof(Icon));
            }
        }

        private string _name;
        private string _nameWork;
        /// <summary>
        /// Example: while editing, setting "A" changes only _nameWork. The getter shows "A" until
        /// cancel restores _nameWork from _name, or confirm copies "A" into _name.
        /// </summary>
        public string Name
        {
            get => IsEditing ? _nameWork : _name;
            set
            {
                if (IsEditing)
                {
                    _nameWork = value;
                }
                else
                {
                    _name = value;
                }
                RaiseEvent(nameof(Name));
            }
        }
        private string _description;
        private string _descriptionWork;
        public string Description
        {
            get => IsEditing ? _descriptionWork : _description;
            set
            {
                if (IsEditing)
                {
                    _descriptionWork = value;
                }
                else
                {
                    _description = value;
                }
                RaiseEvent(nameof(Description));
            }
        }

        private bool _isReadOnly = false;
        public bool IsReadOnly
        {
            get => _isReadOnly;
            set
            {
                _isReadOnly = value;
                this.RaiseEvent(nameof(IsReadOnly));
            }
        }

        private bool _isEditing = false;
        /// <summary>
        /// 是否处于编辑状态
        /// </summary>
        public bool IsEditing
        {
            get => _isEditing;
            set
            {
                // Flipping this copies nothing. The getters switch copies, and that is safe
                // because confirm and cancel leave name, description and icon equal in both
                // copies.
                _isEditing = value;
                // 切换并显示修改标志
                RaiseEvent(nameof(IsEditing));
            }
        }

        #region 命令
        public ICommand EnterEditCommand { get; private set; }
        public ICommand ConfirmCommand { get; private set; }
        public ICommand CancelCommand { get; private set; }
        public ICommand UpdateIconCommand { get; private set; }
        public ICommand ApplyOrNotApplyCommand { get; private set; }
        public ICommand DeleteCommand { get; private set; }
        public ICommand ExportCommand { get; private set; }
        public ICommand ExportReadOnlyCommand { get; private set; }
        #endregion

        // 该对象所属的集合
        public DragableAnyiPackListViewModel? Collection;

        /// <summary>
        /// Both copies start from the source, so the first edit starts from the source's values.
        /// Data.Parent links the drag tree back to this pack.
        /// </summary>
        public DragableAnyiPackViewModel(AnyiPackViewModel source)
        {
            IsApplied = false;
            Source = source;
            Data = new DragableAnyiDataViewModel(source.Data);
            Data.Parent = this;
            _iconResource = _iconResourceWork = source.IconResource;
            _icon = _iconWork = source.Icon;

            _nameWork = _name = source.Name;
            _descriptionWork = _description = source.AnyiPack.Property.Description;
            IsReadOnly = source.IsReadOnly;

            EnterEditCommand = new RelayCommand(OnEnterEdit);
            ConfirmCommand = new RelayCommand(OnConfirm);
            CancelCommand = new RelayCommand(OnCancel);
            UpdateIconCommand = new RelayCommand(OnUpdateIcon);
            ApplyOrNotApplyCommand = new RelayCommand(OnApplyOrNotApply);
            DeleteCommand = new RelayCommand(Delete);
            // Export
            ExportCommand = new RelayCommand(OnExport);
            ExportReadOnlyCommand = new RelayCommand(OnExportReadOnly);
        }

        private void OnEnterEdit()
        {
            // Entering edit is ignored for read-only packs and when already editing.
            if (IsReadOnly)
                return;

            if (IsEditing)
                return;
            IsEditing = true;
        }

        private void OnCancel()
        {
            if (IsReadOnly)
                return;

            // Working copies are restored before Cancel turns editing off. The next edit therefore
            // starts from committed values.
            _iconWork = _icon;
            _nameWork = _name;
            _descriptionWork = _description;
            _iconResourceWork = _iconResource;

            Cancel();
        }

        private void OnConfirm()
        {
            if (IsReadOnly)
                return;

            _icon = _iconWork;
            _name = _nameWork;
            _description = _descriptionWork;
            _iconResource = _iconResourceWork;

            // Cancel raises the notices while IsEditing is still true. The UI still gets the right
            // values, because both copies were just made equal.
            Cancel();

            // 标记为已修改
            Data.IsChanged = true;
        }

        private void Cancel()
        {
            if (IsReadOnly)
                return;

            // 刷新 UI 中对应的属性。即使是字符串也建议进行此操作。因为改变属性值之后，依然有可能触发简单属性改变。此时产生事件通知，但是没有要求变更UI
            RaiseEventOnlyUI(nameof(Name));
            RaiseEventOnlyUI(nameof(Description));
            RaiseEventOnlyUI(nameof(Icon));

            IsEditing = false;
        }

        /// <summary>
        /// While editing, both assignments land in the working copies and are lost on cancel.
        /// Outside editing they change the committed values at once.
        /// </summary>
        private void OnUpdateIcon()
        {
            if (IsReadOnly)
                return;

            var dialog = new OpenFileDialog();
            dialog.Filter = "全部图片|*.png;*.jpg|PNG图片|*.png|JPG图片|*.jpg";
            if (dialog.ShowDialog() != true) return;

            var openPath = dialog.FileName;

            var image = new System.Windows.Media.Imaging.BitmapImage(new Uri(openPath));
            // Image 标签，上层进行了设置。无需再次设置尺寸

            IconResource = new PackResource()
            {
                Type = PackUrlEnum.Custom,
                URL = openPath,
            };
            // Overwrites the Icon that the IconResource setter already built from the same path.
            Icon = image;
        }

        private void OnApplyOrNotApply()
        {
            IsApplied = !IsApplied;
        }

        private void Delete()
        {
            // Nothing is removed unless the user confirms and the pack knows its owning list.
            var r = NoticeHelper.Show("您确定要删除该包吗");
            if (r != true) return;

            var owner = Collection;
            if (owner is null)
                return;

            owner.Packs?.Remove(this);
            // If the deleted pack was selected, the first remaining pack, or null, becomes
            // selected, which also restarts the list's delayed load.
            if (owner.SelectedPack == this)
                owner.SelectedPack = owner.Packs?.FirstOrDefault();
        }

        private void OnExport()
        {
            if (IsReadOnly)
            {
                WindowService.SendInfo("该功能仅PRO会员可用");
                return;
            }
            
            if (Source is null)
                return;

            var r = FileOutputPage.Show(this.Name, ".anyi");
            if (!r.IsOK)
                return;

            var path = r.FilePath;

            // Targets inside the program's package directory are refused before anything is
            // written.
            if (path.StartsWith(FileIndex.PackageDir))
            {
                NoticeHelper.ShowOk("错误", "不允许另存为到程序数据目录中");
                return;
            }

            // 首先 ViewModel 到 ViewModel 转换
            UpdateResourcePath(this, Source);
            CollectAnEffectPackViewModel(this, Source);
            // 保存
            Source.SaveAsCore(path);
            AnimHelperHost.AnimationHelper.MarkFileWritable(path);
            FileSystemHelper.StartProcessAndSelectFile(path);
        }

        private void UpdateResourcePath(DragableAnyiPackViewModel data, AnyiPackViewModel pack)
        {
            // 当前编辑对象中某些字段不会同步到当前包中
            pack.IconResource = data.IconResource;
            pack.Icon = data.Icon;
            pack.Name = data.Name;
            pack.AnyiPack.Property.Description = data.Description;
        }

        // 将受编辑影响的结果应用到结果
        private void CollectAnEffectPackViewModel(DragableAnyiPackViewModel data, AnyiPackViewModel pack)
        {
            if (data is null) return;
            if (pack is null) return;
            // Unchanged packs keep Source's group list as it is.
            if (!data.IsChanged) return;

            var groups = data.Data.Groups.Select(Call);
            // The lazy Select runs only here, as the new collection is filled. Groups keep their
            // order in the draggable list.
            pack.Data.Groups = new ObservableCollection<AnyiGroupViewModel>(groups);
        }

        /// <summary>
        /// Unchanged groups are returned untouched. Changed ones reuse the same source object, with
        /// Effects replaced in the draggable order.
        /// </summary>
        private AnyiGroupViewModel Call(DragableAnyiGroupViewModel c)
        {
            if (!c.IsChanged)
                return c.Source;

            var source = c.Source;

            var items = c.Effects.OfType<DragableAnyiEffectBaseViewModel>();

            var arr = new List<AnyiEffectBaseViewModel>();
            foreach (var item in items)
            {
                var cnts = Call(item);
                arr.Add(cnts);
            }

            source.Effects = new ObservableCollection<AnyiEffectBaseViewModel>(arr);

            return source;
        }

        private AnyiEffectBaseViewModel Call(DragableAnyiEffectBaseViewModel c)
        {
            // Grid containers have their children and layout written back. Entity effects map
            // straight to their source. Any other kind maps to null.
            if (c is DragableAnyiGridContainerEffectViewModel grid)
            {
                return Call(grid);
            }
            else if (c is DragableAnyiEffectEntityBaseViewModel entity)
            {
                return Call(entity);
            }
            else
                return null;
        }

        private AnyiEffectBaseViewModel Call(DragableAnyiGridContainerEffectViewModel c)
        {
            // The source object is changed in place, so the returned c.Source is the same
            // instance.
            var source = c.Source as AnyiGridContainerEffectViewModel;

            // 从 c.Children 中恢复 source.Children
            var arr = new List<AnyiGridItemEffectViewModel>();
            foreach (var item in c.Children)
            {
                var cnts = Call(item);
                arr.Add(cnts);
            }
            source.Children = arr;
            source.GridContainerLayout = c.Layout;
            source.PrimaryPosID = c.PrimaryPosID;

            return c.Source;
        }

        private AnyiEffectBaseViewModel Call(DragableAnyiEffectEntityBaseViewModel c)
        {
            // 实体类效果，一般进行拖拽排序操作，但是不会执行修改操作。因此直接返回对应数据
            return c.Source;
        }

        private AnyiGridItemEffectViewModel Call(DragableAnyiEffectGridContainerItemViewModel c)
        {
            // Empty cells become fresh placeholder items rather than any stored source item.
            if (c is DragableAnyiEffectGridContainerEmptyItemViewModel)
                return new Placeholders.EmptyGridItemEffectViewModel(null); // Empty
            else
                return c.GetOrCreateNewAnyiGridItemEffectViewModel();
        }

        /// <summary>
        /// Gated by the membership check instead of IsReadOnly. Otherwise it follows OnExport's
        /// steps, except the saved file is marked read-only.
        /// </summary>
        private async void OnExportReadOnly()
        {
            if (!await UserHelper.IsMember())
            {
                WindowService.SendInfo("该功能仅PRO会员可用");
                return;
            }

            if (Source is null)
                return;

            var r = FileOutputPage.Show(this.Name, ".anyi");
            if (!r.IsOK)
                return;

            var path = r.FilePath;

            if (path.StartsWith(FileIndex.PackageDir))
            {
                NoticeHelper.ShowOk("错误", "不允许另存为到程序数据目录中");
                return;
            }

            // 首先 ViewModel 到 ViewModel 转换
            UpdateResourcePath(this, Source);
            CollectAnEffectPackViewModel(this, Source);
            // 保存
            Source.SaveAsCore(path);
            AnimHelperHost.AnimationHelper.MarkFileReadOnly(path);
            FileSystemHelper.StartProcessAndSelectFile(path);
        }
    }
}
