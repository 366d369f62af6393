/*
 * Hosts the pack library panel: a slide-out list of animation packs with drag reordering, and
 * buttons that record, create, load, export and apply animations or run presentation commands. The
 * left border slides out by a negative margin animation, either after a click reported by the
 * click queue or after the delay invoker fires, and slides back when the mouse leaves it.
 * Reordering shares one state field between the press, move and release handlers. Pack edits go
 * through a shared view model and the effect manager, and effect options are written into the
 * domain's shared effect settings.
 */
using IxtaVan.Desktop.Animation;
using IxtaVan.Desktop.Animation.Anyi;
using IxtaVan.Desktop.Helper;
using IxtaVan.Desktop.Service;
using IxtaVan.Desktop.ViewModels.Anyi;
using IxtaVan.Theme.Controls;
using TorriTro.TimeAxis;
using Microsoft.Win32;
using PackLibraryEditor;
using SharpVectors.Converters;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using IxtaVan.Core;
using IxtaVan.Core.Animation;
using IxtaVan.Core.Attributes;
using IxtaVan.Core.Interfaces;
using IxtaVan.Core.Plugin;
using IxtaVan.Core.PPTNative;
using IxtaVan.Core.Utils;
using IxtaVan.Desktop.Pages;
using IxtaVan.Desktop.Resources;
using IxtaVan.AccountCenter.Helpers;

namespace IxtaVan.Desktop.UserControls
{
    [DialogID("AnyiPackLibUserControl"), DialogTitle("动画库")]
    public partial class AnyiPackLibUserControl : UserControl, IOnClosed
    {
        // 延时事件调度器
        private readonly DelayMessageInvoker _delayMessageInvoker;
        // 单点击队列
        private readonly ClickQuene _singleClickQuene;
        /// <summary>
        /// Shared view model taken from the effect manager; the pack handlers read and change its
        /// Packs, SelectedPack and CurrentData.
        /// </summary>
        private readonly AnyiPackLibViewModel _viewModel;
        // 阴影对象
        private DropShadowEffect _dropShadowEffect;

        /// <summary>
        /// Data context of the row whose drag icon was pressed; it is non-null only while a drag is
        /// active, and PackListBox_MouseMove reads it on every move.
        /// </summary>
        private object _draggingItem;

        public AnyiPackLibUserControl()
        {
            // When the 2500 ms delay elapses, OnTime is raised and the panel expands.
            _delayMessageInvoker = new DelayMessageInvoker(TimeSpan.FromMilliseconds(2500));
            _singleClickQuene = new ClickQuene();
            // Any failure during setup is logged rather than thrown, so the control is still
            // created even if some fields stay unset.
            try
            {
                InitializeComponent();

                // 初始化阴影参数*这里必须先执行，因为可能正在等待加载*
                InitPadding();

                _delayMessageInvoker.OnTime += DelayMessageInvoker_DispatchSubscribedTime;
                _singleClickQuene.OnSingleClick += SingleClickQuene_OnSingleClick;

                // This is assigned last, after every subscription, so it is set only when all
                // earlier steps succeeded.
                _viewModel = AnImDomain.Instance.EffectManager.PackLibViewModel;
                DataContext = _viewModel;
            }
            catch (Exception e)
            {
                Logger.Error($"AnyiPackLibUserControl.ctor: {e}");
            }
        }

        /// <summary>
        /// The shadow is built once and reused by every expand. The background gets a new brush,
        /// which ExpandContent and FoldContentFrom then animate in place.
        /// </summary>
        private void InitPadding()
        {
            // [1] 阴影配置
            _dropShadowEffect = new DropShadowEffect();
            _dropShadowEffect.BlurRadius = 20;
            _dropShadowEffect.Direction = 180;
            _dropShadowEffect.Opacity = 0.1;
            // With ShadowDepth 0 the shadow has no offset, so Direction has no visible effect and
            // the blur spreads evenly around the border.
            _dropShadowEffect.ShadowDepth = 0;

            // [2] 背景配置
            byte[] defaultBack = ColorHelper.HexToRGB("EEEEEE");
            System.Windows.Media.Color defaultColor = System.Windows.Media.Color.FromRgb(defaultBack[0], defaultBack[1], defaultBack[2]);
            PART_ShadowBackBorder.Background = new SolidColorBrush(defaultColor);
        }

        /// <summary>
        /// Read from the resources on each use; the cast throws if the resource is not a double.
        /// </summary>
        private double expandWidth => (double) Resources["ExpandWidth"];

        private void OnClickEvent(object? sender, EventArgs e)
        {
            ExpandContent();
        }

        private void SingleClickQuene_OnSingleClick(object? sender, EventArgs e)
        {
            ExpandContent();
        }

        public void OnClose()
        {
            _singleClickQuene.OnDoubleClick -= OnClickEvent;
            _singleClickQuene.OnSingleClick -= SingleClickQuene_OnSingleClick;
            _delayMessageInvoker.Stop();
        }

        /// <summary>
        /// OnTime is handled through the application dispatcher, because WPF animations and effects
        /// must be started on the UI thread.
        /// </summary>
        private void DelayMessageInvoker_DispatchSubscribedTime(object? sender, EventArgs e)
        {
            Application.Current.Dispatcher.Invoke(() => ExpandContent());
        }

        /// <summary>
        /// Slides the panel out by a negative left margin, e.g. a width of 160 gives Margin
        /// (-160,0,0,0). Because the animation holds its end value, the panel stays there until
        /// FoldContentFrom starts a new animation from the current value.
        /// </summary>
        private void ExpandContent()
        {
            var expand = new ThicknessAnimation();
            expand.Duration = new Duration(TimeSpan.FromMilliseconds(300));
            expand.To = new Thickness(-expandWidth, 0, 0, 0); // 举行左边框外，我们写负数
            expand.EasingFunction = new QuinticEase
            {
                EasingMode = EasingMode.EaseOut
            };
            PART_Padding.BeginAnimation(MarginProperty, expand);
            var colorAnimation = new ColorAnimation();
            colorAnimation.Duration = new Duration(TimeSpan.FromMilliseconds(300));
            byte[] defaultBack = ColorHelper.HexToRGB("F4F4F4");
            colorAnimation.To = System.Windows.Media.Color.FromRgb(defaultBack[0], defaultBack[1], defaultBack[2]);
            // This animates the brush created in InitPadding, while the shadow below appears at
            // once without a transition.
            PART_ShadowBackBorder.Background.BeginAnimation(SolidColorBrush.ColorProperty, colorAnimation);

            PART_ShadowBackBorder.Effect = _dropShadowEffect;
        }

        private void PART_Padding_MouseEnter(object sender, MouseEventArgs e)
        {
            // Starts the delay countdown; when it elapses,
            // DelayMessageInvoker_DispatchSubscribedTime expands the panel.
            _delayMessageInvoker.Start(DateTime.Now, "expand");
        }

        // 悬木时可以隐藏的东西
        private void PART_Padding_MouseLeave(object sender, MouseEventArgs e)
        {
            FoldContentFrom();
        }

        /// <summary>
        /// Stops the countdown first, so a pending expand cannot fire after the mouse has left. The
        /// margin then animates back to zero and the shadow is removed at once.
        /// </summary>
        private void FoldContentFrom()
        {
            _delayMessageInvoker.Stop();
            var expand = new ThicknessAnimation();
            expand.Duration = new Duration(TimeSpan.FromMilliseconds(300));
            expand.To = new Thickness(0, 0, 0, 0);
            expand.EasingFunction = new QuinticEase
            {
                EasingMode = EasingMode.EaseOut
            };
            PART_Padding.BeginAnimation(MarginProperty, expand);
            var colorAnimation = new ColorAnimation();
            colorAnimation.Duration = new Duration(TimeSpan.FromMilliseconds(300));
            byte[] defaultBack = ColorHelper.HexToRGB("EEEEEE");
            colorAnimation.To = System.Windows.Media.Color.FromRgb(defaultBack[0], defaultBack[1], defaultBack[2]);
            PART_ShadowBackBorder.Background.BeginAnimation(SolidColorBrush.ColorProperty, colorAnimation);
            PART_ShadowBackBorder.Effect = null;
        }

        private void PART_Padding_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Press and release positions are given relative to this control; the click queue
            // pairs them and raises OnSingleClick, which expands the panel.
            _singleClickQuene.UpdateSinglePressed(e.GetPosition(this));
        }

        private void PART_Padding_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            _singleClickQuene.UpdateSingleReleased(e.GetPosition(this));
        }


        // 添加数据动作
        private void PART_CreateGroupButton_Click(object sender, RoutedEventArgs e)
        {
        }

        // 创建效果
        private void PART_CreateEffectButton_Click(object sender, RoutedEventArgs e)
        {
            // For the current selection, records the effects on the first selected shape into a
            // new effect and adds it to the first group of the current pack data.
            Visitor.RunMacroForShape(arg =>
            {
                var data = _viewModel.CurrentData;
                if (data == null)
                {
                    return;
                }

                // Only group 0 is ever targeted, so with no groups there is nowhere to put the
                // effect.
                if (data.Groups.Count == 0)
                {
                    WindowService.SendWarn("无法找到组。", "请先创建一个组。");
                    return;
                }

                AnyiGroupViewModel group = data.Groups[0];

                var effect = new AnImClassicEffect();
                effect.Name = "fanbal的录制动画";
                effect.Description = "我录制的动画";

                var sequence = arg.SlideRange.First().TimeLine.MainSequence;
                var shape = arg.ShapeRange.First();
                // Only effects on the first shape of the first slide's main sequence are
                // collected.
                var effects = Visitor.GetEffectsOnShape(sequence, shape);

                effect.EffectInformation = Recorder.Record(effects);
                var vm = new AnyiEffectViewModel(effect);

                group.Effects.Add(vm);
            });
        }

        // 创建动画效果
        private void PART_CreateEffectButton2_Click(object sender, RoutedEventArgs e)
        {
            // Uses the same guards as the recording path, but adds an effect view model with no
            // recorded information.
            var data = _viewModel.CurrentData;
            if (data == null)
            {
                return;
            }

            if (data.Groups.Count == 0)
            {
                WindowService.SendWarn("无法找到组。", "请先创建一个组。");
                return;
            }

            AnyiGroupViewModel group = data.Groups[0];
            var testEffect = new TestEffect();
            var vm = new AnyiEffectViewModel { AnyiEffect = testEffect };
            group.Effects.Add(vm);
        }

        private void PART_LoadAndCreatePackButton_Click(object sender, RoutedEventArgs e)
        {
            var loader = new PPTPackAutoLoader();
            // Builds a pack from the open presentation; a null result means there is no animation
            // to record.
            var currentPack = loader.ExtractPack();
            if (currentPack == null)
            {
                WindowService.SendWarn("无法录制此包", "当前没有任何动画信息");
                return;
            }

            currentPack.Property.Name = "Lumina动画包";

            // 该包无任何内容，不予添加
            if (currentPack.Data.Groups.Count == 0)
            {
                return;
            }

            var newPack = new AnyiPackViewModel(currentPack);
            // The new pack is appended to the end of the shared list.
            _viewModel.Packs.Add(newPack);
        }

        private void PART_ExportPackFileButton_Click(object sender, RoutedEventArgs e)
        {
            // Exports the selected pack; both the view model and its underlying pack must be
            // present.
            var vm = _viewModel.SelectedPack;
            if (vm == null)
            {
                return;
            }

            var pack = vm.AnyiPack;
            if (pack == null)
            {
                return;
            }

            // The dialog suggests a default name and extension, and the pack is saved only when
            // the user confirms.
            var result = FileOutputPage.Show("animations.anyi", ".anyi");
            if (result.IsOK)
            {
                vm.SaveAs(result.FilePath);
            }
        }

        private void PART_LoadPackFileButton_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new OpenFileDialog();
            dialog.Filter = "临时动画包文件|*.anyi";
            if (dialog.ShowDialog() == true)
            {
                var fileName = dialog.FileName;
                // Cancelling the dialog adds nothing; otherwise the effect manager loads the
                // chosen file.
                AnImDomain.Instance.EffectManager.AddPack(fileName);
            }
        }

        private void PART_OpenDefaultStorageButton_Click(object sender, RoutedEventArgs e)
        {
            FileSystemHelper.StartProcessAndFolder(FileIndex.PackageDir);
        }

        private void Setting_Click(object sender, RoutedEventArgs e)
        {
            PackLibraryActions.GetInstance().OpenPackLibraryDialog();
        }

        // 为动画包列表挂载拖拽事件
        private void PART_PackListBox_Loaded(object sender, RoutedEventArgs e)
        {
            var element = sender as FrameworkElement;
            if (element == null)
            {
                return;
            }

            // PreviewMouseLeftButtonDown tunnels before ListBoxItem handles the press for
            // selection, so the drag icon press is still seen.
            element.PreviewMouseLeftButtonDown += PackListBox_PreviewMouseLeftButtonDown;
            element.MouseLeftButtonUp += PackListBox_MouseLeftButtonUp;
            element.MouseMove += PackListBox_MouseMove;
        }

        private void DragIcon_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void PackListBox_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Every press first clears any earlier drag, so a drag begins only when the press
            // lands on the drag icon.
            _draggingItem = null;
            var source = e.OriginalSource as FrameworkElement;
            // OriginalSource may be a child drawn inside the SvgViewbox, so the search walks
            // upward to the viewbox itself.
            source = FindSvgViewbox(source);
            if (source == null)
            {
                return;
            }

            if (source.Name != "PART_DragIcon")
            {
                return;
            }

            // Under the item template, the icon's data context is the row's pack view model.
            _draggingItem = source.DataContext;
            UpdateDragStyle(_draggingItem as AnyiPackViewModel);
        }

        // 向上查找拖拽图标
        private FrameworkElement FindSvgViewbox(FrameworkElement element)
        {
            // Checks at most 11 elements (depths 0 to 10) via logical parents, and returns null at
            // the top of the tree or when no SvgViewbox is found.
            int maxDepth = 10;
            for (int depth = 0; depth <= maxDepth; depth++)
            {
                if (element == null)
                {
                    return null;
                }

                if (element is SvgViewbox)
                {
                    return element;
                }

                element = element.Parent as FrameworkElement;
            }

            return null;
        }

        private void PackListBox_MouseMove(object sender, MouseEventArgs e)
        {
            // If the button was released where the release event was missed, the drag is ended
            // here; the end handler ignores its event argument, so null is passed.
            if (Mouse.LeftButton != MouseButtonState.Pressed)
            {
                if (_draggingItem != null)
                {
                    PackListBox_MouseLeftButtonUp(sender, null);
                }

                return;
            }

            var pack = _draggingItem as AnyiPackViewModel;
            if (pack == null)
            {
                return;
            }

            // The target row is derived from the pointer height over a fixed row height.
            Point position = Mouse.GetPosition(PART_PackListBox);
            double itemHeight = (double) Resources["PaddingStackWidth"];
            int index = GetIndexAt(itemHeight, position.Y);
            // Removing the pack first shrinks the list, so the index is clamped to the new count.
            // Example: with 3 packs and y = 200, the index is 4, which becomes 2 after removal, so
            // the pack lands at the end.
            _viewModel.Packs.Remove(pack);
            index = Math.Min(index, _viewModel.Packs.Count);
            _viewModel.Packs.Insert(index, pack);
            // Removing the pack can clear the selection, so it is selected again after the insert.
            _viewModel.SelectedPack = pack;
            // The reinserted item gets a new container with the default style, so the drag style
            // is applied again.
            UpdateDragStyle(pack);
        }

        /// <summary>
        /// Passing null gives every row the default style; containers that have not been generated
        /// are skipped.
        /// </summary>
        private void UpdateDragStyle(AnyiPackViewModel draggingPack)
        {
            var generator = PART_PackListBox.ItemContainerGenerator;
            int count = generator.Items.Count;
            var defaultStyle = Resources["ListBoxDefaultStyle"] as Style;
            var dragStyle = Resources["ListBoxDragStyle"] as Style;
            for (int i = 0; i < count; i++)
            {
                var container = generator.ContainerFromIndex(i) as FrameworkElement;
                if (container == null)
                {
                    continue;
                }

                container.Style = generator.Items[i] == draggingPack ? dragStyle : defaultStyle;
            }
        }

        private void PackListBox_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            _draggingItem = null;
            UpdateDragStyle(null);
        }

        /// <summary>
        /// Negative heights map to row 0, and there is no upper bound here because the caller
        /// clamps. Example: y = 100 with 48-high rows gives (int)2.08 = 2.
        /// </summary>
        private int GetIndexAt(double itemHeight, double y)
        {
            if (y < 0)
            {
                return 0;
            }

            return (int) (y / itemHeight);
        }

        private void TriggerModeButton_OnCurrentValueChanged(object? sender, int e)
        {
            // The toggle's integer value is cast directly to the enum; the event argument is not
            // used.
            AnImDomain.Instance.TempData.EffectSetting.TriggerMode =
                (EffectTriggerMode)PART_TriggerModeButton.CurrentValue;
        }

        // 将所选形状的动画替换为跷跷板
        private void PART_ChangeEffectButton_Click(object sender, RoutedEventArgs e)
        {
            // Takes the first effect on the first selected shape, records it, changes its native
            // type to Teeter and applies it to the same shape and sequence.
            Visitor.RunMacroForShape(args =>
            {
                var shape = args.ShapeRange.FirstOrDefault();
                var sequence = args.SlideRange.FirstOrDefault().TimeLine.MainSequence;
                var effects = Visitor.GetEffectsOnShape(sequence, shape);
                var information = Recorder.RecordArtificialEffect(effects.FirstOrDefault());
                information.NativeType = NativeAnimEffects.Teeter;
                information.Apply(sequence, shape);
            });
        }

        private void PreviewButton_Click(object sender, RoutedEventArgs e)
        {
            // ExecuteMso runs a built-in Office command by its control ID.
            Visitor.RunMacroForSlide(args => args.Application.CommandBars.ExecuteMso("AnimationPreview"));
        }

        private void PART_OpenAnimTaskPaneButton_Click(object sender, RoutedEventArgs e)
        {
            Visitor.RunMacroForPresentation(args => args.Application.CommandBars.ExecuteMso("AnimationCustom"));
        }

        private void PART_OpenTimelineButton_Click(object sender, RoutedEventArgs e)
        {
            // The timeline button is found by its caption in the command bar, and its code is then
            // executed.
            var code = AnImDomain.Instance.CommandBar.GetButtonCode("时间轴");
            AnImDomain.Instance.CommandBar.ExecuteCode(code);
        }

        private void Help_Click(object sender, RoutedEventArgs e)
        {
            // Opens the help page through the shell's default handler.
            Process.Start(new ProcessStartInfo("https://docs.example/wiki/anim-pack-library") { UseShellExecute = true });
        }

        private void PART_BuildStackPanel_Loaded(object sender, RoutedEventArgs e)
        {
            // The build buttons are shown only when the file at FileIndex.GaldemexVIPPath exists,
            // and this is checked only when the panel loads.
            if (File.Exists(FileIndex.GaldemexVIPPath))
            {
                PART_BuildStackPanel.Visibility = Visibility.Visible;
            }
        }

        private void AddModeButton2_OnCurrentValueChanged(object? sender, int e)
        {
            // A value of 0 selects AfterPrevious; any other value selects ManualClick.
            if (e == 0)
            {
                AnImDomain.Instance.TempData.EffectSetting.AddMode = EffectAddMode.AfterPrevious;
            }
            else
            {
                AnImDomain.Instance.TempData.EffectSetting.AddMode = EffectAddMode.ManualClick;
            }
        }

        private void PART_ByWordButton_OnCurrentValueChanged(object? sender, int e)
        {
            // A value of 0 selects ByCharacter; any other value selects ByParagraph.
            if (e == 0)
            {
                AnImDomain.Instance.TempData.EffectSetting.WordMode = EffectTriggerWordMode.ByCharacter;
            }
            else
            {
                AnImDomain.Instance.TempData.EffectSetting.WordMode = EffectTriggerWordMode.ByParagraph;
            }
        }

        // 启动临时动画包
        private void AddTempPackButton_OnClick(object sender, RoutedEventArgs e)
        {
            var dialog = new OpenFileDialog();
            dialog.Filter = "动画包文件|*.anyi";
            if (dialog.ShowDialog() == true)
            {
                var fileName = dialog.FileName;
                // Same as PART_LoadPackFileButton_Click except for the filter label.
                AnImDomain.Instance.EffectManager.AddPack(fileName);
            }
        }

        // 弹出末尾菜单栏
        private void AddPackTailButton_OnClick(object sender, RoutedEventArgs e)
        {
            var button = sender as Button;
            if (button == null)
            {
                return;
            }

            // A left click opens the same context menu that a right click shows.
            button.ContextMenu.IsOpen = true;
        }

        // 动画包创建用户动画
        private async void CreateUserAnimButton_OnClick(object sender, RoutedEventArgs e)
        {
            // The method is async void, so the membership check runs without blocking the UI, and
            // non-members stop here with a notice.
            var isMember = await UserHelper.IsMember();
            if (!isMember)
            {
                WindowService.SendNotice("缺少权限", "仅PRO用户允许使用");
                return;
            }

            var result = FileOutputPage.Show("新建动画包.anyi", ".anyi");
            if (result.IsOK)
            {
                // Creates an empty pack at the chosen path; cancelling shows a notice instead.
                AnImDomain.Instance.EffectManager.AddEmptyPack(result.FilePath);
            }
            else
            {
                NoticeHelper.ShowOk("创建动画包", "选择路径操作已取消");
            }
        }
    }
}
