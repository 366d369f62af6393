/*
 * Implements drag-to-reorder for effect groups and for the effects inside them. A left press
 * records the pressed item's view models and shows a scaled VisualBrush preview on PART_Canvas. A
 * 200 ms timer then feeds mouse positions into LBItem_MouseMove until the button is released. Each
 * move hit-tests the item under the cursor, works out an insert index and passes it to a delay
 * invoker whose OnTime callback moves the item in the view-model collections. The fields
 * currentResult, mouseMoveResult and lastIndexResult are shared across these steps. The fields are
 * cleared when the button is released.
 */
using IxtaVan.Desktop.ViewModels.Anyi.Dragable;
using TorriTro.TimeAxis;
using Gestures.Drag;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Threading;

namespace IxtaVan.Desktop.UserControls.Anyi
{
    /// <summary>
    /// AnyiSingleEditEffectPanelUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class AnyiSingleEditEffectPanelUserControl : UserControl
    {
        /// <summary>
        /// Row height of one effect entry, 26 by default. It is the preview's target height for
        /// group drags, the row size in CalcIndex and CalcIndex's fallback when a height is
        /// invalid.
        /// </summary>
        public static double AnyiButtonRegularEffectInfoDataHeight { get; set; } = 26d;

        private DragDetector mouseMoveChecker;
        private DragableAnyiDataViewModel dragableAnyiDataViewModel;
        private DelayMessageInvoker delayMessageInvoker;
        /// <summary>
        /// The last result handed to delayMessageInvoker, used so that an unchanged target is not
        /// scheduled again on every move.
        /// </summary>
        private DragableAnyiItemViewModelResult lastIndexResult;
        /// <summary>
        /// What was pressed at mouse-down. It stays fixed for the whole drag and is cleared on
        /// release.
        /// </summary>
        private DragableAnyiItemViewModelResult currentResult;
        /// <summary>
        /// Where the dragged effect currently lives. It starts equal to currentResult and is
        /// replaced after each effect move, so the next removal targets the effect's new group.
        /// </summary>
        private DragableAnyiItemViewModelResult mouseMoveResult;
        private GroupHeightManager groupHeightManager;
        private DispatcherTimer dispatcherTimer;
        private FrameworkElement downElement;

        public AnyiSingleEditEffectPanelUserControl()
        {
            mouseMoveChecker = new DragDetector();
            // OnTime hands back, as its sender, the result that was passed to Start.
            // DelayMessageInvoker_OnTime relies on this.
            delayMessageInvoker = new DelayMessageInvoker(TimeSpan.FromMilliseconds(1));
            Loaded += UserControl_Loaded;
            InitializeComponent();
            delayMessageInvoker.OnTime += DelayMessageInvoker_OnTime;

            dispatcherTimer = new DispatcherTimer();
            // Polling every 200 ms keeps the drag going while the mouse is outside this control,
            // where this control gets no MouseMove events.
            dispatcherTimer.Interval = TimeSpan.FromMilliseconds(200);
            dispatcherTimer.Tick += DispatcherTimer_Tick;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void UserControl_Loaded1(object sender, RoutedEventArgs e)
        {
           
        }

        private void PART_EffectItemsControl_MouseMove(object sender, MouseEventArgs e)
        {
            LBItem_MouseMove(sender, e);
        }

        private void PART_EffectItemsControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            LBItem_MouseDown(sender, e);
        }

        private void LBItem_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // 释放鼠标的时候没进入GridEffect就去释放了所以根本释放不了
        }

        private void PART_EffectItemsControl_MouseLeftButtonDown_1(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement uiElement = GetTargetElement(e.OriginalSource as FrameworkElement);
            LBItem_MouseDown(uiElement, e);
        }

        private void PART_EffectItemsControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        private void PART_EffectItemsControl_MouseMove_1(object sender, MouseEventArgs e)
        {
            FrameworkElement uiElement = GetTargetElement(e.OriginalSource as FrameworkElement);
            LBItem_MouseMove(uiElement, e);
        }

        /// <summary>
        /// Fits an original size into a box while keeping its aspect ratio by using the smaller
        /// scale. For a 100 x 26 box and a 200 x 40 original, scaleX is 0.5 and scaleY is 0.65, so
        /// the result is 100 x 20.
        /// </summary>
        private Size GetUniformScaleSize(double actualWidth, double actualHeight, double originalWidth, double originalHeight)
        {
            // 计算宽度和高度的缩放比例
            double scaleX = actualWidth / originalWidth;
            double scaleY = actualHeight / originalHeight;

            // 计算均匀的缩放比例，通常使用较小的比例以确保内容可以完全适应
            if (scaleX < scaleY)
            {
                return new Size(originalWidth * scaleX, originalHeight * scaleX);
            }
            else
            {
                return new Size(originalWidth * scaleY, originalHeight * scaleY);
            }
        }

        /// <summary>
        /// Returns the nearest ancestor, or the element itself, named PART_GroupGrid2 or
        /// PART_EffectGrid, or null when there is none.
        /// </summary>
        private FrameworkElement GetTargetElement(FrameworkElement sourceUiElement)
        {
            sourceUiElement = FindNamedAncestor(sourceUiElement);
            if (sourceUiElement == null) return null;
            else if (sourceUiElement.Name == "PART_EffectGrid") return sourceUiElement;
            else return sourceUiElement;
        }

        private void ContentPresenter_Loaded_2(object sender, RoutedEventArgs e)
        {
            ItemsControl itc = sender as ItemsControl;
            if (itc == null) return;
            itc.ItemContainerGenerator.ItemsChanged += ItemContainerGenerator_ItemsChanged;
        }

        private void ContentPresenter_Loaded(object sender, RoutedEventArgs e)
        {
            if (!(sender is ContentPresenter cp))
                return;
            // Unhooking at once means each container fades in only on its first Loaded after it
            // was hooked in ItemContainerGenerator_ItemsChanged.
            cp.Loaded -= ContentPresenter_Loaded;
            var cpContent = cp.Content;
            if (cpContent == null) return;
            // The fade needs content and a FrameworkElement first visual child. Otherwise the
            // presenter is left at its current opacity.
            if (VisualTreeHelper.GetChildrenCount(cp) == 0) return;
            var child = VisualTreeHelper.GetChild(cp, 0);
            if (child is not FrameworkElement childFe)
            {
                return;
            }
            var drationTime = TimeSpan.FromMilliseconds(400);
            var doubleAnimation = new DoubleAnimation()
            {
                From = 0,
                To = 1,
                Duration = new Duration(drationTime),
                EasingFunction = new QuinticEase() { EasingMode = EasingMode.EaseOut }
            };
            // Animates the presenter's opacity from 0 to 1 over 400 ms with a quintic ease-out.
            cp.BeginAnimation(UIElement.OpacityProperty, doubleAnimation);
        }

        private void FadeInContentPresenter(ContentPresenter cp)
        {
            if (cp == null)
                return;
            var cpContent = cp.Content;
            if (cpContent == null) return;
            if (VisualTreeHelper.GetChildrenCount(cp) == 0) return;
            var child = VisualTreeHelper.GetChild(cp, 0);
            if (child is not FrameworkElement childFe)
            {
                return;
            }
            var drationTime = TimeSpan.FromMilliseconds(400);
            var doubleAnimation = new DoubleAnimation()
            {
                From = 0,
                To = 1,
                Duration = new Duration(drationTime),
                EasingFunction = new QuinticEase() { EasingMode = EasingMode.EaseOut }
            };
            cp.BeginAnimation(UIElement.OpacityProperty, doubleAnimation);
        }

        private void CollapseItem(FrameworkElement c, double actuallyHeight)
        {
        }

        /// <summary>
        /// Starts a drag. It builds the preview brush from the pressed item's text or icon panel,
        /// resolves the pressed view models and places the preview at the cursor. It then starts
        /// the polling timer.
        /// </summary>
        private void LBItem_MouseDown(object sender, MouseEventArgs e)
        {
            if (!(sender is FrameworkElement senderUiElement))
                return;

            var winElement = senderUiElement;
            Size uniformScaleSizeByGrid = Size.Empty;
            VisualBrush visualBrush = null;

            // Grid Text Text
            if (senderUiElement.Name == "PART_GroupGrid2")
            {
                winElement = senderUiElement.FindName("PART_TextBlock") as FrameworkElement;
                visualBrush = new VisualBrush(winElement);
                // Group previews are fitted into a 100 x row-height box. A group drag also creates
                // the groupHeightManager that MouseMoveFromEffect uses for its index.
                uniformScaleSizeByGrid = GetUniformScaleSize(100, AnyiButtonRegularEffectInfoDataHeight, winElement.ActualWidth, winElement.ActualHeight);
                this.groupHeightManager = GroupHeightManager.Create(this);
            }
            // Grid Effect
            else if (senderUiElement.Name == "PART_EffectGrid")
            {
                winElement = senderUiElement.FindName("PART_IconTextStackPanel") as FrameworkElement;
                visualBrush = new VisualBrush(winElement);
                // Effect previews keep the icon-and-text panel's own size.
                uniformScaleSizeByGrid = new Size(winElement.ActualWidth, winElement.ActualHeight);
            }
            visualBrush.Stretch = Stretch.Uniform;

            this.PART_Border.Width = uniformScaleSizeByGrid.Width;
            this.PART_Border.Height = uniformScaleSizeByGrid.Height;
            this.PART_Border.Background = visualBrush;

            // winElement is a child of the pressed grid, so GetItemViewModelResult walks up from
            // it back to the named grid.
            this.currentResult = GetItemViewModelResult(winElement);
            this.mouseMoveResult = this.currentResult;
            if (currentResult == null) return;
            // 鼠标拖动的时候 该属性为true ==》 正在拖动的一方保留原位置但是透明度半透明 其他position受影响
            if (currentResult.PreEffect != null)
                currentResult.PreEffect.IsMoving = true;

            // 基于PART_Canvas计算 找到绝对Canvas定位
            Point relativePoint = e.GetPosition(this.PART_Canvas);

            // 开始拖动检测
            this.mouseMoveChecker.Begin(relativePoint);

            // 显示拖动预览
            this.PART_BorderContainer.Visibility = Visibility.Visible;

            // 记录按下的元素 供定时器使用
            this.downElement = senderUiElement;

            Canvas.SetLeft(this.PART_BorderContainer, relativePoint.X);
            Canvas.SetTop(this.PART_BorderContainer, relativePoint.Y);
            // The timer keeps running until the button is seen released.
            this.dispatcherTimer.Start();
        }

        /// <summary>
        /// When the button is up, the drag is ended. Otherwise a synthetic move is sent with null
        /// event args. LBItem_MouseMove reads only Mouse.GetPosition, so the null args are never
        /// read.
        /// </summary>
        private void DispatcherTimer_Tick(object sender, EventArgs e)
        {
            // 鼠标移动坐标 解决无法触发鼠标移动范围AnyiSingleEditEffectPanelUserControl之外的块!
            if (Mouse.LeftButton == MouseButtonState.Released)
            {
                // 参与在鼠标按下释放状态的时候发送鼠标释放回执
                this.Environment_LBItem_PreviewMouseLeftButtonUp(this.downElement);
                this.dispatcherTimer.Stop();
            }
            else
            {
                // 注入强制侵入鼠标moveEvent
                this.LBItem_MouseMove(this.downElement, null);
            }
        }

        /// <summary>
        /// Runs on real and synthetic moves. It updates the preview position, finds the named item
        /// under the cursor and sends effect drags and group drags to their own index calculation.
        /// </summary>
        private void LBItem_MouseMove(object sender, MouseEventArgs e)
        {
            // 鼠标不是按着的情况下 不用触发后续的鼠标效果
            if (Mouse.LeftButton != MouseButtonState.Pressed) return;

            if (this.currentResult == null)
                return;

            // 不是效果是Group组的时候 没必要触发后续逻辑
            if (this.currentResult.Group == null) return;

            // 如果是可作用区域 那么才触发后续逻辑 否则逻辑实在太多了
            if (!(sender is FrameworkElement c))
                return;

            // 基于PART_Canvas计算 找到绝对Canvas定位
            Point relativePoint = Mouse.GetPosition(this.PART_Canvas);

            this.mouseMoveChecker.Move(relativePoint);
            // Until mouseMoveChecker.HasMoved is true, the preview is not moved and no
            // reorder is scheduled.
            if (!this.mouseMoveChecker.HasMoved) return;

            Canvas.SetLeft(this.PART_BorderContainer, relativePoint.X);
            Canvas.SetTop(this.PART_BorderContainer, relativePoint.Y);

            PointHitTestParameters pointparams = new PointHitTestParameters(relativePoint);
            // 这个container确定了Effect范围...
            var hitTestResult = HitTestCore(pointparams);
            if (hitTestResult == null) return;
            var elementResult = hitTestResult.VisualHit as FrameworkElement;
            var trueResult = GetTargetElement(elementResult);

            if (trueResult == null) return;
            // 包含效果的
            if (this.currentResult.PreEffect != null)
            {
                this.MouseMoveFromEffectPanel(trueResult);
            }
            // 不包含效果的 拖动
            else
            {
                this.MouseMoveFromEffect(trueResult);
            }
        }

        /// <summary>
        /// Computes where a dragged effect would go in the hovered group. It finds that group's
        /// PART_EffectItemsControl and converts the cursor Y into a row index there. This handles
        /// dropping into another group as well as reordering within one.
        /// </summary>
        private void MouseMoveFromEffectPanel(FrameworkElement c)
        {
            var result = GetItemViewModelResult(c);
            if (result == null || result.Group == null) return;
            var container = PART_ItemsControl.ItemContainerGenerator.ContainerFromItem(result.Group) as ContentPresenter;
            var childContainer = VisualTreeHelper.GetChild(container, 0) as FrameworkElement;
            var eeic = childContainer.FindName("PART_EffectItemsControl") as FrameworkElement;
            // 基于PART_EffectItemsControl计算鼠标位置
            Point t22 = Mouse.GetPosition(eeic);

            // For example, with 26 px rows and Y = 40, the index is floor((40 + 13) / 26) = 2.
            int index = CalcIndex(AnyiButtonRegularEffectInfoDataHeight, t22.Y);
            result.InsertIndex = index;

            // timer
            if (this.lastIndexResult == null || !this.lastIndexResult.Equals(result))
            {
                this.lastIndexResult = result;
                this.delayMessageInvoker.Start(DateTime.Now, result);
            }
            this.groupHeightManager = null;
        }

        /// <summary>
        /// Computes a new position for a dragged group from the cursor Y in the outer
        /// PART_ItemsControl. groupHeightManager, created at mouse-down, supplies the index.
        /// </summary>
        private void MouseMoveFromEffect(FrameworkElement c)
        {
            var result = GetItemViewModelResult(c);
            if (result == null || result.Group == null) return;

            // 外层PART_ItemsControl ==  group Container
            Point t2 = Mouse.GetPosition(this.PART_ItemsControl);

            int index = this.groupHeightManager.GetIndex(this.currentResult.Group, t2.Y);
            result.InsertIndex = index;

            // timer
            if (this.lastIndexResult == null || !this.lastIndexResult.Equals(result))
            {
                this.lastIndexResult = result;
                this.delayMessageInvoker.Start(DateTime.Now, result);
            }
        }

        /// <summary>
        /// Runs when the delay elapses and moves the dragged item in the view models. A negative
        /// InsertIndex leaves everything unchanged.
        /// </summary>
        private void ApplyDragResult(DragableAnyiItemViewModelResult result)
        {
            if (this.currentResult == null) return;

            var preEffect = this.mouseMoveResult.PreEffect;
            var group = this.mouseMoveResult.Group;

            // 如果是组级别的
            if (preEffect == null)
            {
                int index = result.InsertIndex;
                if (index < 0) return;
                var dragableAnyiDataViewModel = this.DataContext as DragableAnyiDataViewModel;
                if (dragableAnyiDataViewModel == null) return;
                // Remove followed by Insert on Groups moves the dragged group to the index.
                dragableAnyiDataViewModel.Groups.Remove(this.currentResult.Group);
                dragableAnyiDataViewModel.Groups.Insert(index, this.currentResult.Group);
            }
            // 如果是效果级别的
            else
            {
                int index = result.InsertIndex;
                if (index < 0) return;
                // The effect is removed from the group it currently sits in, which is taken from
                // mouseMoveResult rather than from the pressed state.
                group.Effects.Remove(preEffect);
                // The clamp turns a past-the-end index into an append. For example, with three
                // effects in the target group, an index of 5 becomes 3.
                index = Math.Min(index, result.Group.Effects.Count);
                result.Group.Effects.Insert(index, preEffect);
                preEffect.Parent = result.Group;
                // 发现不是用一份数据描述原始数据 导致后面删除报错 因为本来的数据没改变索引位置 数据前后不一致
                this.mouseMoveResult = new DragableAnyiItemViewModelResult();
                this.mouseMoveResult.Group = result.Group;
                this.mouseMoveResult.PreEffect = preEffect;
            }
        }

        /// <summary>
        /// Rounds the cursor to the nearest row boundary by adding half a row before dividing. With
        /// 26 px rows, Y = 12 gives 0 and Y = 40 gives 2. A Y of -20 gives -1, which
        /// ApplyDragResult ignores.
        /// </summary>
        private int CalcIndex(double actualHeight, double actualY)
        {
            // 高度无效时 变为默认高度
            if (double.IsInfinity(actualHeight) || double.IsNaN(actualHeight) || actualHeight == 0)
            {
                actualHeight = AnyiButtonRegularEffectInfoDataHeight;
            }
            int index = (int)Math.Floor((actualY + actualHeight / 2) / actualHeight);
            return index;
        }

        private void DelayMessageInvoker_OnTime(object sender, EventArgs e)
        {
            var result = sender as DragableAnyiItemViewModelResult;

            this.ApplyDragResult(result);
        }

        /// <summary>
        /// Ends the drag. It hides the preview, stops polling, clears the half-transparent moving
        /// state on the pressed effect and drops currentResult.
        /// </summary>
        private void Environment_LBItem_PreviewMouseLeftButtonUp(object sender)
        {
            FrameworkElement c = sender as FrameworkElement;
            if (c == null)
                return;
            this.downElement = null;
            this.dispatcherTimer.Stop();
            this.PART_BorderContainer.Visibility = Visibility.Hidden;
            if (this.currentResult != null)
                if (this.currentResult.PreEffect != null)
                    this.currentResult.PreEffect.IsMoving = false;
            this.currentResult = null;
        }

        /// <summary>
        /// Maps an element to the drag result. An effect grid yields its own effect plus the group
        /// of the next named ancestor above it. A PART_GroupGrid2 yields only its group. Anything
        /// else yields null.
        /// </summary>
        private DragableAnyiItemViewModelResult GetItemViewModelResult(FrameworkElement c)
        {
            var senderUiElement = FindNamedAncestor(c);
            if (senderUiElement == null) return null;

            if (senderUiElement.Name == "PART_EffectGrid")
            {
                // PART_GroupGrid2
                var parent = FindNamedAncestor(VisualTreeHelper.GetParent(senderUiElement) as FrameworkElement);
                if (parent == null) return null;

                var result = new DragableAnyiItemViewModelResult();
                result.Group = parent.DataContext as DragableAnyiGroupViewModel;
                result.PreEffect = senderUiElement.DataContext as DragableAnyiEffectBaseViewModel;
                return result;
            }
            else if (senderUiElement.Name == "PART_GroupGrid2")
            {
                var result = new DragableAnyiItemViewModelResult();
                result.Group = senderUiElement.DataContext as DragableAnyiGroupViewModel;
                result.PreEffect = null;
                return result;
            }
            else return null;
        }

        /// <summary>
        /// 转换 删除可能的相对布局 找到真实控件
        /// </summary>
        private FrameworkElement FindNamedAncestor(FrameworkElement c)
        {
            // Checks the element itself and then up to ten ancestors, eleven elements in all,
            // before giving up with null.
            for (int i = 0, t = 10; i <= t; i++)
            {
                if (c == null) return null;
                if (this.IsTargetElement(c))
                    return c;
                c = (VisualTreeHelper.GetParent(c) as FrameworkElement);
            }
            return null;
        }

        private bool IsTargetElement(FrameworkElement c)
        {
            // 判断相对布局的元素 删除相对布局影响
            if (c == null) return false;
            string name = c.Name;
            return name == "PART_GroupGrid2" ||
                name == "PART_EffectGrid";
        }

        private DragableAnyiGroupViewModel GetGroupViewModel(FrameworkElement c)
        {
            return c.DataContext as DragableAnyiGroupViewModel;
        }

        /// <summary>
        /// Because this overrides the control's own hit test, WPF hit tests that reach this control
        /// are also resolved against PART_ItemsControl. VisualTreeHelper.HitTest reads the point in
        /// PART_ItemsControl's coordinates.
        /// </summary>
        protected override HitTestResult HitTestCore(PointHitTestParameters hitTestParameters)
        {
            HitTestResult result = VisualTreeHelper.HitTest(this.PART_ItemsControl, hitTestParameters.HitPoint);
            return result;
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            
        }

        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            
        }

        private void ItemContainerGenerator_ItemsChanged(object sender, ItemsChangedEventArgs e)
        {
            var generator = sender as ItemContainerGenerator;
            if (generator == null) return;

            // On an add, the container of the item at Position.Index + 1 is hooked for the
            // fade-in. Out-of-range positions are skipped.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                int index = e.Position.Index + 1;
                if (index >= generator.Items.Count) return;
                if (index < 0) return;
                var item = generator.Items[index];
                var container = generator.ContainerFromItem(item) as FrameworkElement;
                if (container == null) return;
                container.Loaded += ContentPresenter_Loaded;
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                // On a remove, the item now at the removed position is looked up. Positions
                // outside the remaining items are skipped.
                int index = e.Position.Index;
                if (generator.Items.Count == 0) return;
                if (index >= generator.Items.Count) return;
                if (index < 0) return;
                var item = generator.Items[index];
                var container = generator.ContainerFromItem(item) as FrameworkElement;
                if (container == null) return;
                double actualHeight = container.ActualHeight;
                CollapseItem(container, actualHeight);
            }
        }
    }
}
