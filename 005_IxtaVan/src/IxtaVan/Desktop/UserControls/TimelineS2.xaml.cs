/*
 * Hosts the animation timeline for the active slide. It loads the slide's cached XSequence model
 * into PART_Panel, turns toolbar, spin-box and popup actions into edits of that model, and pushes
 * changed timing or triggers into the slide's PowerPoint main sequence through Visitor macros.
 * currSequence is the state every handler shares: it is replaced whenever the slide is reloaded
 * and is null when no slide is bound, so most handlers then return early. Most edits change the
 * nodes, refresh the panel's selection block, sync the nodes to PowerPoint, and then either
 * schedule a delayed write into the shapes or only update the per-slide cache. Display settings
 * live in one LiteDB TimelineInfo record, read at start-up and rewritten by the settings dialog,
 * while time markers are stored on the slide through TagResolver.
 */
using Actions;
using IxtaVan.Core.Attributes;
using IxtaVan.Core.Helper;
using IxtaVan.Core.Interfaces;
using IxtaVan.Core.Model;
using IxtaVan.Core.PPTNative;
using IxtaVan.Core.Utils;
using IxtaVan.Desktop.Attributes;
using IxtaVan.Desktop.Controls;
using IxtaVan.Desktop.Database;
using IxtaVan.Desktop.GhostWindows;
using IxtaVan.Desktop.Helper;
using IxtaVan.Desktop.Models;
using IxtaVan.Desktop.OneScreen;
using TorriTro.OneScreen;
using IxtaVan.Desktop.Pages;
using IxtaVan.Desktop.Service;
using IxtaVan.Desktop.Timeline;
using IxtaVan.Theme.UI;
using App.Events.Weak;
using Events;
using TorriTro.TimeAxis;
using LiteDB;
using Microsoft.Office.Interop.PowerPoint;
using MonitorLayout;
using MonitorSupport;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Logger = IxtaVan.Core.Logger;
using Visitor = IxtaVan.Core.Visitor;

namespace IxtaVan.Desktop.UserControls;

/// <summary>
/// 时间轴2界面。
/// </summary>
[DialogID("TimeLineS2", IsTopmost = true)]
[DialogTitle("时间轴")]
[PageMinWidthSize(500)]
public partial class TimelineS2 : UserControl, IOnClosed
{
    #region 属性

    /// <summary>
    /// Timer that Slide_OnViewChanged starts; when its 200 ms delay elapses, DelayActionMethod
    /// reloads the panel from the current slide and clears the selection.
    /// </summary>
    private DelayMessageInvoker delaySaveInvoker = new DelayMessageInvoker(TimeSpan.FromMilliseconds(200));

    /// <summary>
    /// Timer that SaveSequenceToShapes starts with the save flag; after 500 ms,
    /// DelayActionSaveToShapesMethod writes the current model on the UI thread.
    /// </summary>
    private DelayMessageInvoker delaySaveToShapesInvoker = new DelayMessageInvoker(TimeSpan.FromMilliseconds(500));

    /// <summary>
    /// 当前在播放的序列。
    /// </summary>
    private XSequence currSequence = null;

    /// <summary>
    /// Time bounds of the current selection, reused by TimelineContextMenu_RandomDelay so that
    /// repeated clicks scatter within the same span. Every selection event sets it back to null, so
    /// the next random delay recomputes it from the nodes.
    /// </summary>
    private TimeRangeData? currSelectionRangeData = null;

    /// <summary>
    /// Moment of the latest save request or save, refreshed by every save path and compared with a
    /// 500 ms interval in AutoSaveThreadMethod.
    /// </summary>
    private DateTime lastSaveTime;

    private System.Threading.Thread autoTimingSaveThread;

    /// <summary>
    /// Cancelling this token ends the AutoSaveThreadMethod loop after its current 500 ms sleep.
    /// </summary>
    private CancellationTokenSource AutoSaveThreadMethodToken;

    /// <summary>
    /// 对确实更改的标记。
    /// </summary>
    private bool sequenceIsModified = false;

    /// <summary>
    /// Holds the right-click target (tick, marker or animation selection) and decides which popup
    /// items apply; when IsAllFalse reports that nothing applies, the popup is not opened.
    /// </summary>
    public TimelineMenuContext TimelineMenuContext { get; private set; } = new TimelineMenuContext();

    /// <summary>
    /// Identifies the presentation this panel was opened for. Group notifications and PowerPoint
    /// selection or view events that belong to another presentation are ignored by comparing
    /// against it.
    /// </summary>
    private PresURL CustomBinding_Page;

    #endregion 属性

    #region 构造函数

    public TimelineS2()
    {
        // Initialized is attached before InitializeComponent because loading the XAML raises that
        // event, and its handler performs the first slide load and all panel subscriptions.
        this.Initialized += TimelineWindow_Initialized;
        InitializeComponent();
        // The spin boxes' edit events are joined here rather than in XAML (their OnEditCompleted
        // hides the base control's event of the same name).
        this.PART_CurrentTime.OnValueChanged += this.PART_CurrentTime_OnValueChanged;
        this.PART_BlockDuration.OnEditCompleted += this.PART_BlockDuration_OnEditCompleted;
        this.PART_BlockStartTime.OnEditCompleted += this.PART_BlockStartTime_OnEditCompleted;
        CustomBinding_Page = PresURL.CreatePresURL();
    }

    #endregion 构造函数

    #region 事件处理

    #region 分组通知

    private void OnSlideChangedRefresh(object sender, string e)
    {
        // Reloads the panel for the slide now in view. The save scheduled first runs only after
        // its 500 ms delay, against whichever sequence and slide are current when it fires.
        SaveSequenceToShapes(true);

        Visitor.RunMacroForSlide(delegate (BaseMacroArguments args)
        {
            this.TimelineWindow_ReboundToNewSource(args.SlideRange.First());
        });
    }

    private void OnGroupDefinitionChanged(object sender, ValueEventArgs<GroupDefinition> e)
    {
        // The guards drop the event when no TimelineS2 page exists for this panel's presentation,
        // when the payload is incomplete, or when the event came from another presentation, so
        // several open panels do not act on each other's notifications.
        if (!AnImDomain.Instance.PageCreator.IsExist(typeof(TimelineS2), this.CustomBinding_Page)) return;

        if (e == null) return;

        if (e.Value == null) return;

        if (e.Source == null) return;

        if (!e.Source.Equals(this.CustomBinding_Page)) return;

        // None is ignored; Select only recomputes the panel's selection block without touching the
        // model.
        switch (e.Value.Type)
        {
            case NotifyKind.ActionKind.None:
                break;
            case NotifyKind.ActionKind.Apply:
                ApplyGroupDefinition(e.Value);
                break;
            case NotifyKind.ActionKind.Refresh:
                RefreshGroupDefinition(e.Value);
                break;
            case NotifyKind.ActionKind.Restore:
                RestoreGroupDefinition(e.Value);
                break;
            case NotifyKind.ActionKind.Select:
                UpdateGroupSelection();
                break;
        }
    }

    /// <summary>
    /// 按形状把对应的动画归入新的组，并将它们移到序列末尾后选中。
    /// </summary>
    private void ApplyGroupDefinition(GroupDefinition definition)
    {
        // The panel is reloaded first so OriginIndex values reflect the slide's current effect
        // order before they are compared with PowerPoint's Effect.Index.
        SaveSequenceToShapes(true);

        Visitor.RunMacroForSlide(delegate (BaseMacroArguments args)
        {
            this.TimelineWindow_ReboundToNewSource(args.SlideRange.First());
        });

        if (definition.ShapeEffectsPairs == null) return;

        XSequence sequence = this.currSequence;

        List<XGroup> groups = new List<XGroup>();

        List<XNode> movedNodes = new List<XNode>();

        int effectCount = definition.ShapeEffectsPairs.Sum(p => p.Effects.Count());

        int nodeCount = sequence.Nodes.OfType<XEffect>().Count();

        // Only top-level effects are matched; effects already inside an XGroup are not found here
        // and stay where they are.
        IEnumerable<XEffect> effects = sequence.Nodes.OfType<XEffect>();

        foreach (ShapeEffectsPair pair in definition.ShapeEffectsPairs)
        {
            XGroup group = new XGroup();

            foreach (Microsoft.Office.Interop.PowerPoint.Effect effect in pair.Effects)
            {
                // Effect.Index is the effect's 1-based position in the PowerPoint sequence, so an
                // effect with no model node of the same OriginIndex is skipped.
                XEffect node = effects.FirstOrDefault(n => n.OriginIndex == effect.Index);

                if (node != null)
                {
                    group.Children.Add(node);
                    movedNodes.Add(node);
                }
            }

            // Pairs whose effects matched nothing produce no group, so definition.Groups can be
            // shorter than ShapeEffectsPairs.
            if (group.Children.Count != 0) groups.Add(group);
        }

        // The groups are only recorded on the definition for a later Restore; they are not
        // inserted into the sequence, whose matched nodes stay loose.
        definition.Groups = groups;

        // Removing every matched node and appending them again moves them to the end in the order
        // they were matched: nodes a, b, c, d with d and b matched in that order become a, c, d,
        // b.
        if (movedNodes.Count != 0)
        {
            foreach (XNode node in movedNodes) sequence.Nodes.Remove(node);

            foreach (XNode node in movedNodes) sequence.Nodes.Add(node);

            // LoadSequence rebuilds the panel after the reorder, and the moved UIDs become the new
            // selection.
            PART_Panel.LoadSequence(sequence);

            PART_Panel.EffectRange = movedNodes.Select(n => n.UID).ToArray();

            PART_Panel.UpdateSelectionRangeData();
        }
        else
        {
            PART_Panel.EffectRange = null;
        }
    }

    private void RefreshGroupDefinition(GroupDefinition definition)
    {
        // Only redraws the panel and recomputes its selection block; the model is not changed.
        PART_Panel?.InvalidateArrange();
        PART_Panel?.UpdateSelectionRangeData();
    }

    /// <summary>
    /// 重新载入序列，并选中此前分组中的动画。
    /// </summary>
    private void RestoreGroupDefinition(GroupDefinition definition)
    {
        // Origin indices are collected before the reload because the reload replaces currSequence,
        // so the old XEffect objects no longer belong to it afterwards.
        List<int> originIndices = new List<int>();

        if (definition.Groups != null)
        {
            foreach (XGroup group in definition.Groups)
            {
                foreach (XEffect child in group.Children)
                {
                    originIndices.Add(child.OriginIndex);
                }
            }
        }

        SaveSequenceToShapes(true);

        Visitor.RunMacroForSlide(delegate (BaseMacroArguments args)
        {
            this.TimelineWindow_ReboundToNewSource(args.SlideRange.First());
        });

        // Nodes of the fresh sequence are matched by OriginIndex, so effects from the earlier
        // groups are reselected even though they are new objects; only top-level effects are
        // considered.
        int[] range = this.currSequence.Nodes
            .OfType<XEffect>()
            .Where(n => originIndices.Contains(n.OriginIndex))
            .Select(n => n.UID)
            .ToArray();

        PART_Panel.EffectRange = range;
        PART_Panel.SelectionRangeData = null;
    }

    private void UpdateGroupSelection()
    {
        PART_Panel.UpdateSelectionRangeData();
    }

    #endregion 分组通知

    #region 窗口

    private void TimelineWindow_Initialized(object sender, EventArgs e)
    {
        //调用总加载函数
        Visitor.RunMacroForPresentation(this.TimelineWindow_Extend);
        // The presentation-level preparation runs before the first slide load, and the panel,
        // timer and group events are wired only after that load.
        Visitor.RunMacroForSlide(this.TimelineWindow_init);

        this.PART_Panel.OnSelectionChanged += Panel_OnSelectionChanged_XNodeArray;
        this.PART_Panel.OnCurrentTimeChanged += Canvas_OnCurrentTimeChanged;
        this.PART_Panel.OnOrderChanged += Panel_OnOrderChanged;
        this.PART_Panel.OnEffectRangeSelectionChanged += Panel_OnEffectRangeSelectionChanged;
        this.PART_Panel.OnStartSelectionChanged += Panel_OnStartSelectionChanged;
        this.PART_Panel.OnEndSelectionChanged += Panel_OnEndSelectionChanged;
        this.PART_Panel.OnMainSelectionChanged += PART_Panel_OnMainSelectionChanged;
        this.PART_Panel.OnInformationDoubleClick += PART_Panel_OnInformationDoubleClick;
        this.PART_Panel.OnTagPosUpdated += PART_Panel_OnTagPosUpdated;
        this.PART_Panel.MouseRightButtonUp += PART_Panel_MouseRightButtonUp;

        delaySaveInvoker.OnTime += DelayActionMethod;
        delaySaveToShapesInvoker.OnTime += DelayActionSaveToShapesMethod;

        this.PART_Panel.OnMouseEnterControl += this.PART_Panel_OnMouseEnterControl;
        this.PART_Panel.OnMouseLeaveControl += this.PART_Panel_OnMouseLeaveControl;

        LazyWeakEventSource<GroupDefinition>.GetInstance().Subscribe(this.OnGroupDefinitionChanged);

        // Display settings come from the first TimelineInfo record in LiteDB; a default record is
        // used when none has been stored yet.
        Database.Access.Connect(delegate (LiteDatabase db)
        {
            var col = db.GetCollection<TimelineInfo>();
            TimelineInfo timelineInfo = col.Query().FirstOrDefault();
            if (timelineInfo == null)
            {
                timelineInfo = new TimelineInfo();
            }

            this.LoadingTimelineInfo(timelineInfo);
        });

        lastSaveTime = DateTime.Now;
        autoTimingSaveThread = new System.Threading.Thread(AutoSaveThreadMethod);
        AutoSaveThreadMethodToken = new CancellationTokenSource();

        // Both editors start blank (NaN) until a selection supplies values.
        PART_BlockDuration.IsNaN = true;
        PART_BlockStartTime.IsNaN = true;
    }

    private void PART_Panel_OnTagPosUpdated(object sender, EventArgs e)
    {
        // Marker moves on the panel are saved to the slide at once, not through the delayed save.
        SaveTagToSlide();
    }

    private void Panel_OnCurrentTimeChanged(object sender, double e)
    {
        XInteractivePanel panel = sender as XInteractivePanel;
        Point mousePos = Mouse.GetPosition(this.PART_Panel);
        if (!TimelineMenuContext.IsAllFalse())
        {
            this.PART_RightPopup.Tag = e;
            this.PART_RightPopup.IsOpen = true;
            this.PART_RightPopup.Focus();
        }
    }

    private void DelayActionMethod(object sender, EventArgs e)
    {
        // Runs when delaySaveInvoker elapses after a view change and reloads the panel as the
        // refresh button does.
        TimelineS2_Refresh(sender, null);
    }

    /// <summary>
    /// 重制菜单状态机。
    /// </summary>
    private void PART_ContextMenu_Loaded(object sender, RoutedEventArgs e)
    {
        if (!(sender is StackPanel s))
        {
            return;
        }

        // The popup's items get TimelineMenuContext as their data context.
        s.DataContext = this.TimelineMenuContext;

        // Only children that are MenuItem get the close handler, in addition to the Click handler
        // each item declares.
        foreach (MenuItem item in s.Children.OfType<MenuItem>())
        {
            item.Click += ContextMenuItems_Click;
        }
    }

    private void ContextMenuItems_Click(object sender, RoutedEventArgs e)
    {
        PART_RightPopup.IsOpen = false;

        // 将焦点转移至时间轴的UserControl上来触发对应的同步事件
        this.Focus();
    }

    #region 右键菜单

    /// <summary>
    /// 处理容器的右键事件
    /// </summary>
    private void PART_Panel_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
    {
        var panel = sender as XInteractivePanel;
        Point mousePos = e.GetPosition(panel);

        // The marker strip runs from the panel's top edge down to ThumbAxisOffset, right of the
        // information area.
        const double rightClickTimingHeightStart = 0; // y=0开始就是右键视区开始
        double rightClickTimingHeightEnd = rightClickTimingHeightStart + panel.ThumbAxisOffset;

        // 时间轴右键调出右键菜单
        if (mousePos.Y > panel.TickAreaHeight && mousePos.Y < panel.ActualHeight - panel.ScrollerHorizontalHeight)
        {
            // A click in the track area, below the tick strip and above the horizontal scrollbar,
            // offers the animation commands for the current selection.
            TimelineMenuContext.UpdateAnimation(this.currSequence, this.PART_Panel.EffectRange);
            TimelineMenuContext.UpdateNotify(TimelineMenuType.Timeline);

            if (!TimelineMenuContext.IsAllFalse())
            {
                this.PART_RightPopup.IsOpen = true;
                this.PART_RightPopup.Focus();
            }
        }
        // 时标右键调出右键菜单
        else if (mousePos.Y > rightClickTimingHeightStart && mousePos.Y <= rightClickTimingHeightEnd && mousePos.X >= panel.InformationAreaWidth)
        {
            // 当选中的对象为时间轴时菜单
            if (e.OriginalSource is Border)
            {
                // Converts the click to a time: X is measured from the start of the track, and the
                // usable width excludes the information area and the vertical scrollbar before
                // GetTickByLen maps it through the visible view range.
                double panelX = mousePos.X - this.PART_Panel.InformationAreaWidth;

                double panelW = PART_Panel.ActualWidth - PART_Panel.InformationAreaWidth - PART_Panel.ScrollerVerticalWidth;

                double currentTick = this.PART_Panel.GetTickByLen(panelX, panelW, this.PART_Panel.ViewRangeData);
                // Clamped to 0 so a marker is never placed at a negative time.
                currentTick = Math.Max(0, currentTick);
                TimelineMenuContext.RightClickTick = currentTick;
                TimelineMenuContext.UpdateTag(false).UpdateNotify(TimelineMenuType.InformationPanel);

                if (!TimelineMenuContext.IsAllFalse())
                {
                    this.PART_RightPopup.IsOpen = true;
                    this.PART_RightPopup.Focus();
                }
            }
            else // 当选中的对象为标记时
            {
                // A hit on a marker lands on a child element, so the XTagItem is taken as the
                // grandparent of the original source; if the visual tree differs, SelectedItem
                // becomes null.
                var parent = VisualTreeHelper.GetParent(e.OriginalSource as DependencyObject); // 获取到原始对象的父元素
                var item = VisualTreeHelper.GetParent(parent) as XTagItem;
                TimelineMenuContext.SelectedItem = item;
                TimelineMenuContext.UpdateTag(true).UpdateNotify(TimelineMenuType.InformationPanel);

                if (!TimelineMenuContext.IsAllFalse())
                {
                    this.PART_RightPopup.IsOpen = true;
                    this.PART_RightPopup.Focus();
                }
            }
        }

        // Marked handled in every case so the right-click does not travel further up the element
        // tree.
        e.Handled = true;
    }

    /// <summary>
    /// 创建组合。
    /// </summary>
    private void TimelineContextMenu_CreateGroup(object sender, RoutedEventArgs e)
    {
        int[] effectRangeArr = PART_Panel.EffectRange;
        if (effectRangeArr == null)
        {
            return;
        }

        // Only top-level effects are gathered, in sequence order; selected groups and effects
        // already inside groups are not included.
        XEffect[] originEffects = this.currSequence.Nodes
            .Where(n => effectRangeArr.Contains(n.UID))
            .OfType<XEffect>()
            .ToArray();

        if (!originEffects.Any())
        {
            return;
        }

        // The new group takes the position of the earliest selected effect.
        int index = this.currSequence.Nodes.IndexOf(originEffects.First());
        // GetMaxUID() + 1 gives a UID that no node uses yet: with a largest UID of 17, the group
        // becomes UID 18 named 组合 18.
        int newUid = this.currSequence.GetMaxUID() + 1;
        XGroup group = new XGroup
        {
            UID = newUid,
            DisplayName = $"组合 {newUid}",
            IsExtend = false
        };

        // Inserting first and removing afterwards leaves the group at that position: the first
        // effect shifts one place right and is then removed, so the group ends where that effect
        // was.
        this.currSequence.Nodes.Insert(index, group);
        for (int i = 0; i < originEffects.Length; i++)
        {
            var childAnim = originEffects[i];
            this.currSequence.Nodes.Remove(childAnim);
        }

        group.Children.AddRange(originEffects);

        // The panel is redrawn from the changed model before the selection block is recomputed and
        // the save scheduled.
        this.PART_Panel.UpdateSequence();
        this.PART_Panel.UpdateSelectionRangeData();
        this.SaveSequenceToShapes(true);
    }

    /// <summary>
    /// 合并选中的组合与动画为一个新组合。
    /// </summary>
    private void MakeLargerGroupItem_OnClick(object sender, RoutedEventArgs e)
    {
        int[] effectRangeArr = PART_Panel.EffectRange;

        if (effectRangeArr == null) return;

        // The nodes returned here are the ones taken off the top level below and replaced by the
        // merged group.
        XNode[] temp = this.currSequence.GetNodeNotChild(effectRangeArr);

        if (temp == null) return;

        if (!temp.Any()) return;

        // The merged group goes where the first selected group sits; when no group is selected the
        // lookup finds nothing and the first returned node's position is used.
        int index = this.currSequence.Nodes.IndexOf(temp.OfType<XGroup>().FirstOrDefault());

        if (index < 0) index = this.currSequence.Nodes.IndexOf(temp.FirstOrDefault());

        int newUid = this.currSequence.GetMaxUID() + 1;

        // The name joins the selected groups' names: 组合 3 and 组合 5 give 组合 3; 组合 5.
        string name = string.Join("; ", temp.OfType<XGroup>().Select(n => n.DisplayName));

        XGroup group = new XGroup()
        {
            UID = newUid,
            DisplayName = name,
            IsExtend = false
        };

        List<XEffect> effects = new List<XEffect>();

        // Children are collected in sequence order, flattening each selected group so the new
        // group holds only effects and never a nested group.
        foreach (var item in this.currSequence.Nodes)
        {
            if (!effectRangeArr.Contains(item.UID))
            {
                continue;
            }

            if (item is XEffect)
            {
                effects.Add(item as XEffect);
            }
            else if (item is XGroup)
            {
                var groupTemp = item as XGroup;

                effects.AddRange(groupTemp.Children);
            }
        }

        group.Children.AddRange(effects);

        this.currSequence.Nodes.Insert(index, group);

        for (int i = 0; i < temp.Length; i++)
        {
            var childAnim = temp[i];

            this.currSequence.Nodes.Remove(childAnim);
        }

        this.PART_Panel.UpdateSequence();

        this.PART_Panel.UpdateSelectionRangeData();
        SaveSequenceToShapes(true);
    }

    /// <summary>
    /// 将选中的动画移出所在组合。
    /// </summary>
    private void PickAwayFromGroupItem_OnClick(object sender, RoutedEventArgs e)
    {
        int[] effectRangeArr = PART_Panel.EffectRange;

        if (effectRangeArr == null) return;

        // Each selected effect that sits inside a group is handed to RemoveToGroup, working from
        // the last to the first.
        XEffect[] effects = this.currSequence.GetEffectOnlyChild(effectRangeArr);

        if (effects == null) return;

        for (int i = effects.Length - 1; i >= 0; i--)
        {
            XEffect effect = effects[i];

            this.currSequence.RemoveToGroup(effect);
        }

        this.PART_Panel.UpdateSequence();
        this.PART_Panel.UpdateSelectionRangeData();
        SaveSequenceToShapes(true);
    }

    /// <summary>
    /// 取消选中的组合。
    /// </summary>
    private void UngroupItem_OnClick(object sender, RoutedEventArgs e)
    {
        int[] effectRangeArr = PART_Panel.EffectRange;

        if (effectRangeArr == null) return;

        XGroup[] groups = this.currSequence.Nodes
            .Where(n => effectRangeArr.Contains(n.UID))
            .OfType<XGroup>()
            .ToArray();

        foreach (XGroup group in groups)
        {
            int count = group.Children.Count;
            int index = this.currSequence.Nodes.IndexOf(group);

            // Children are inserted at the group's index from last to first, so they keep their
            // order ahead of the group: a group at index 2 with children a, b, c leaves a, b, c, G
            // starting at index 2.
            for (int i = count - 1; i >= 0; i--)
            {
                XEffect child = group.Children[i];
                group.Children.RemoveAt(i);
                this.currSequence.Nodes.Insert(index, child);
            }
        }

        // The emptied groups are removed only after all children are placed, so each group's index
        // is looked up while it is still in the list.
        for (int i = 0; i < groups.Length; i++)
        {
            this.currSequence.Nodes.Remove(groups[i]);
        }

        this.PART_Panel.UpdateSequence();
        // The selection is cleared because the dissolved groups' UIDs no longer exist.
        this.PART_Panel.EffectRange = null;
        this.PART_Panel.SelectionRangeData = null;
        this.PART_Panel.UpdateSelectionRangeData();
        SaveSequenceToShapes(true);
    }

    /// <summary>
    /// 删除选中的动画。
    /// </summary>
    private void DeleteItem_OnClick(object sender, RoutedEventArgs e)
    {
        int[] effectRangeArr = PART_Panel.EffectRange;

        if (effectRangeArr == null)
        {
            PART_Panel.EffectRange = null;
            PART_Panel.UpdateSelectionRangeData();
            return;
        }

        XNode[] nodesToDelete = this.currSequence.GetNodesGroupChildNotTogether(effectRangeArr);

        // The selection is cleared before deleting so the panel does not keep UIDs of removed
        // nodes.
        PART_Panel.EffectRange = null;
        PART_Panel.SelectionRangeData = null;

        if (nodesToDelete == null) return;

        // The PowerPoint effects are deleted first, while the nodes still describe them, and the
        // model nodes afterwards.
        Visitor.RunMacroForSlide(delegate (BaseMacroArguments args)
        {
            Microsoft.Office.Interop.PowerPoint.Sequence sequence = args.SlideRange.First().TimeLine.MainSequence;
            XNodeHelper.DeleteNodes(sequence, nodesToDelete);
        });

        foreach (XNode node in nodesToDelete)
        {
            this.currSequence.RemoveNode(node);
        }

        // The shapes are written and the panel is rebuilt from the slide, so the model is reloaded
        // against the slide as it stands after the deletion.
        Visitor.RunMacroForSlide(delegate (BaseMacroArguments args)
        {
            Microsoft.Office.Interop.PowerPoint.Presentation presentation = args.ActivePresentation;
            Microsoft.Office.Interop.PowerPoint.Slide slide = args.SlideRange.First();
            this.SaveToShapes(presentation, slide, this.currSequence, true);
            this.TimelineWindow_ReboundToNewSource(slide);
        });

        PART_Panel.SelectionRangeData = null;
    }

    /// <summary>
    /// 重命名选中的节点。
    /// </summary>
    private void RenameItem_OnClick(object sender, RoutedEventArgs e)
    {
        if (this.currSequence == null) return;

        int[] effectRangeArr = PART_Panel.EffectRange;

        if (effectRangeArr == null) return;

        // Default text for a rename of several nodes; a single selection prefills its current name
        // instead.
        string name = "自定义名称";

        if (effectRangeArr.Length == 1)
        {
            string oldName = this.currSequence.GetNode(effectRangeArr[0])?.DisplayName;
            if (oldName != null) name = oldName;
        }

        InputTextResult result = InputTextPage.CreateInputBox("重命名", "请输入新的名称", name);

        // Cancelling leaves every name unchanged.
        if (!result.IsOK) return;

        name = result.Content;

        XNode[] nodes = this.currSequence.GetNodes(effectRangeArr);

        if (nodes == null) return;

        // Every selected node gets the same name.
        foreach (XNode node in nodes)
        {
            node.DisplayName = name;
        }

        // UpdateInformations redraws the name column; the names reach the shapes with the delayed
        // save.
        PART_Panel.UpdateInformations();
        SaveSequenceToShapes(true);
    }

    /// <summary>
    /// 将选中的动画设为与上一项同时开始。
    /// </summary>
    private void EditBeforeItem_OnClick(object sender, RoutedEventArgs e)
    {
        if (this.currSequence == null) return;

        int[] effectRangeArr = PART_Panel.EffectRange;

        if (effectRangeArr == null) return;

        XNode[] nodes = null;

        if (this.GetEditMode() == TimelineEditMode.RangeMode)
            nodes = this.currSequence.GetNodesGroupChildNotTogether(effectRangeArr);
        else
            nodes = this.currSequence.GetNodesGroupChildNotTogether(effectRangeArr);

        // Nodes are processed in Index order, so a node whose predecessor is also selected sees
        // that predecessor's new start.
        nodes = nodes.OrderBy(n => n.Index).ToArray();

        if (nodes == null) return;

        if (nodes.Length == 0) return;

        // Flattened list, holding groups as well as their children, that GetPreviousNode searches
        // for each node's predecessor.
        XNode[] descendants = this.currSequence.GetDesendantsWithExtend();

        foreach (XNode node in nodes)
        {
            XNode previous = GetPreviousNode(descendants, node);

            // An item with no predecessor, such as the first one, is left unchanged.
            if (previous == null) continue;

            // Keeps the node's duration and moves its start onto the previous item's start: a
            // previous item at 1.0–2.5 s and a 0.8 s node give 1.0–1.8 s.
            double start = previous.GetTimeRangeData().Start;
            double duration = node.GetTimeRangeData().GetDuration();
            node.SetTimeRangeData(TimeRangeData.FromDelayDuration(start, duration));
        }

        PART_Panel.UpdateSelectionRangeData();

        Visitor.RunMacroForSlide(delegate (BaseMacroArguments args)
        {
            Microsoft.Office.Interop.PowerPoint.Sequence sequence = args.SlideRange.First().TimeLine.MainSequence;
            XNodeHelper.SyncSequence(sequence, nodes);
        });

        // A usage counter is read, incremented, stored and logged each time the command runs.
        string key = "Timeline.EditBeforeItem.cmd";
        int count = CounterHelper.GetCount(key);
        count++;
        CounterHelper.SaveCount(key, count);
        Logger.Info($"TimelineS2.EditBeforeItem: usecount {count}");

        // The editors and scroll position follow the moved nodes before the model save is
        // scheduled.
        UpdateBlockEditors();
        PART_Panel.ScrollToEffectRange();
        SaveSequenceToShapes(true);
    }

    /// <summary>
    /// 将选中的动画设为在上一项之后开始。
    /// </summary>
    private void EditAfterItem_OnClick(object sender, RoutedEventArgs e)
    {
        if (this.currSequence == null) return;

        int[] effectRangeArr = PART_Panel.EffectRange;

        if (effectRangeArr == null) return;

        XNode[] nodes = null;

        if (this.GetEditMode() == TimelineEditMode.RangeMode)
            nodes = this.currSequence.GetNodesGroupChildNotTogether(effectRangeArr);
        else
            nodes = this.currSequence.GetNodesGroupChildNotTogether(effectRangeArr);

        nodes = nodes.OrderBy(n => n.Index).ToArray();

        if (nodes == null) return;

        if (nodes.Length == 0) return;

        XNode[] descendants = this.currSequence.GetDesendantsWithExtend();

        foreach (XNode node in nodes)
        {
            XNode previous = GetPreviousNode(descendants, node);

            if (previous == null) continue;

            // Starts the node at the previous item's end while keeping its duration: a previous
            // item at 1.0–2.5 s and a 0.8 s node give 2.5–3.3 s.
            double start = previous.GetTimeRangeData().End;
            double duration = node.GetTimeRangeData().GetDuration();
            node.SetTimeRangeData(TimeRangeData.FromDelayDuration(start, duration));
        }

        PART_Panel.UpdateSelectionRangeData();

        Visitor.RunMacroForSlide(delegate (BaseMacroArguments args)
        {
            Microsoft.Office.Interop.PowerPoint.Sequence sequence = args.SlideRange.First().TimeLine.MainSequence;
            XNodeHelper.SyncSequence(sequence, nodes);
        });

        string key = "Timeline.EditAfterItem.cmd";
        int count = CounterHelper.GetCount(key);
        count++;
        CounterHelper.SaveCount(key, count);
        UpdateBlockEditors();
        Logger.Info($"TimelineS2.EditAfterItem: usecount {count}");

        PART_Panel.ScrollToEffectRange();
        SaveSequenceToShapes(true);
    }

    /// <summary>
    /// 选中形状后打开PowerPoint的效果选项。
    /// </summary>
    private void OpenClassicEffectPanelItem_OnClick(object sender, RoutedEventArgs e)
    {
        if (this.currSequence == null) return;

        int[] effectRangeArr = PART_Panel.EffectRange;

        if (effectRangeArr == null) return;

        IEnumerable<XEffect> effects = this.currSequence.GetNodes(effectRangeArr).OfType<XEffect>();

        // Each shape is listed once even when several selected effects animate it.
        int[] shapeIds = effects.Select(n => n.ShapeID).Distinct().ToArray();

        if (!shapeIds.Any()) return;

        Visitor.RunMacroForSlide(delegate (BaseMacroArguments args)
        {
            Microsoft.Office.Interop.PowerPoint.Shapes shapes = args.SlideRange.First().Shapes;
            // The slide selection is cleared and msoFalse adds each shape to it, so exactly the
            // selected effects' shapes are selected when PowerPoint's Effect Options dialog opens.
            args.Application.ActiveWindow.Selection.Unselect();

            Microsoft.Office.Interop.PowerPoint.Shape shape = null;
            foreach (int id in shapeIds)
            {
                // Shapes no longer on the slide are skipped.
                if (Visitor.TryGetShapeById(shapes, id, out shape))
                {
                    shape.Select(Microsoft.Office.Core.MsoTriState.msoFalse);
                }
            }

            string code = "EffectOptionsDialog";
            args.Application.CommandBars.ExecuteMso(code);
        });
    }

    /// <summary>
    /// 设置为点击触发。
    /// </summary>
    private void IsClickTriggerItem_OnClick(object sender, RoutedEventArgs e)
    {
        // The macro acts on the panel's current selection and updates the cache afterwards.
        Visitor.RunMacroForSlide(this.TimelineInstructional_Clicktrigger);
    }

    /// <summary>
    /// 设置为自动触发。
    /// </summary>
    private void IsAutoTriggerItem_OnClick(object sender, RoutedEventArgs e)
    {
        Visitor.RunMacroForSlide(this.TimelineInstructional_AutoTrigger);
    }

    private void IsCheckShapesItem_OnClick(object sender, RoutedEventArgs e)
    {
        // Same as the extend bar's select-shape button.
        SelectShapeButton_OnClick(sender, e);
    }

    /// <summary>
    /// 切换按钮至展开时间轴。
    /// </summary>
    private void ButtonGroup_Checked(object sender, RoutedEventArgs e)
    {
        // Skipped before initialization, when the named parts may not be ready; ScaleY 1 turns the
        // arrow icon upright here and -1 flips it back when unchecked.
        if (!this.IsInitialized) return;
        this.PART_ExtendFunctionsPanel.Visibility = Visibility.Visible;
        this.ExtendIconScale.ScaleY = 1.0;
    }

    /// <summary>
    /// 切换按钮至收起时间轴。
    /// </summary>
    private void ButtonGroup_Unchecked(object sender, RoutedEventArgs e)
    {
        if (!this.IsInitialized) return;
        this.PART_ExtendFunctionsPanel.Visibility = Visibility.Collapsed;
        this.ExtendIconScale.ScaleY = -1.0;
    }

    private void OnClickPreview(object sender, RoutedEventArgs e)
    {
        // Starts PowerPoint's animation preview for the slide, then refreshes the cache.
        Visitor.RunMacroForSlide(this.TimelineInstructional_PreviewRange);
    }

    /// <summary>
    /// 水平滚动特效按钮。
    /// </summary>
    private void Buttons_ScrollDown(object sender, MouseWheelEventArgs e)
    {
        ScrollViewer s = sender as ScrollViewer;
        if (s == null)
        {
            return;
        }

        // Turns the vertical wheel into horizontal scrolling: wheel up (positive Delta) scrolls
        // one line left, wheel down one line right, and a zero Delta does nothing.
        if (e.Delta > 0)
        {
            //向左箭头
            s.LineLeft();
        }
        else if (e.Delta < 0)
        {
            //向右箭头
            s.LineRight();
        }
    }

    #endregion 右键菜单

    /// <summary>
    /// 打开时间轴设置。
    /// </summary>
    private void PART_Help_Click(object sender, RoutedEventArgs e)
    {
        // Reads the single stored TimelineInfo record, or a default when none exists.
        TimelineInfo newTimelineInfo = new TimelineInfo();
        Database.Access.Connect(db =>
        {
            var col = db.GetCollection<TimelineInfo>();
            newTimelineInfo = col.Query().FirstOrDefault();
            if (newTimelineInfo == null)
            {
                newTimelineInfo = new TimelineInfo();
            }

        });

        // The information width is taken from the panel, since the splitter may have been dragged
        // since it was last stored.
        newTimelineInfo.InformationPanelWidth = this.PART_Panel.InformationAreaWidth;

        TimelineS2ConfigDialogDataContext datacontext = new TimelineS2ConfigDialogDataContext(newTimelineInfo);
        TimelineS2ConfigDialog dialog = new TimelineS2ConfigDialog(datacontext);

        bool? q = WindowService.CreateDialog(dialog, true, null, null);
        // On OK the changed settings are applied to the panel first and then copied into the
        // record.
        if (q == true)
        {
            TimelineWindow_DataChanged(datacontext);
            datacontext.Update(newTimelineInfo);
        }

        // The record is upserted even when the dialog is cancelled, which still stores the current
        // information width.
        Database.Access.Connect(db =>
        {
            var col = db.GetCollection<TimelineInfo>();
            col.Upsert(newTimelineInfo);

        });
    }

    /// <summary>
    /// 重排序列。
    /// </summary>
    private void ResortButton_OnClick(object sender, RoutedEventArgs e)
    {
        // Setting the flag makes ResortSequenceIfModified reorder the PowerPoint sequence to match
        // the model; the save is scheduled afterwards.
        sequenceIsModified = true;
        ResortSequenceIfModified();
        SaveSequenceToShapes(true);
    }

    #endregion 窗口

    #region 时间轴

    private void PART_Panel_OnMouseLeaveControl(object sender, EventArgs e)
    {
        // Hides the on-slide highlight shown while Ctrl was held over an effect.
        TimelineEnterLeaveMarkWindow.Instance.HideRect();
    }

    private void PART_Panel_OnMouseEnterControl(object sender, TorriTro.TimeAxis.XNode e)
    {
        // Only while left Ctrl is held does hovering an effect outline its shape on the slide;
        // groups and other nodes are ignored.
        if (!Keyboard.IsKeyDown(Key.LeftCtrl)) return;

        XEffect anim = e as XEffect;

        if (anim == null) return;

        // The monitor is read at the cursor's position before the macro runs.
        var info = MonitorLocator.GetMonitorUnderCursor();

        Visitor.RunMacroForSlide(delegate (BaseMacroArguments args)
        {
            DocumentWindow window = args.Application.ActiveWindow;

            SessionMaskConnector connect =
                MonitorExtensionMethods.ToSessionMask(info, args.Application);

            Microsoft.Office.Interop.PowerPoint.Shapes shapes =
                args.SlideRange.First().Shapes;

            Microsoft.Office.Interop.PowerPoint.Shape sp = null;

            bool b =
                Visitor.TryGetShapeById(shapes, anim.ShapeID, out sp);

            if (!b) return;

            // The shape's bounds are drawn over the slide window identified by its HWND.
            RectInfo rect =
                new RectInfo(sp);

            TimelineEnterLeaveMarkWindow.Instance.ShowRect(connect, rect, window.HWND);
        });
    }

    private void Canvas_OnCurrentTimeChanged(object sender, double e)
    {
        // Mirrors the panel's playhead into the current-time box.
        this.PART_CurrentTime.Value = e;
    }

    private void PART_Panel_OnInformationDoubleClick(object sender, EventArgs e)
    {
        // Double-clicking a row's information selects its shapes on the slide.
        SelectShapeButton_OnClick(sender, null);
    }

    private void PART_Panel_OnMainSelectionChanged(object sender, TimeRangeData? e)
    {
        if (e.HasValue)
        {
            // In range mode the editors show the selection block's start and length; in classic
            // mode they show a value only when every selected node shares it and otherwise go
            // blank (NaN).
            if (this.GetEditMode() == TimelineEditMode.RangeMode)
            {
                TimeRangeData t = e.Value;

                this.PART_BlockStartTime.Value = t.Start;

                this.PART_BlockDuration.Value = t.GetDuration();
            }
            else
            {
                TimeRangeData t = e.Value;

                XNode[] nodes = this.currSequence.GetNodes(PART_Panel.EffectRange);

                // Classic example: two nodes starting at 1 s with durations 0.5 s and 2 s show a
                // start of 1 and a blank duration.
                double start = 0;
                double duration = 0;
                bool hasStart = XNode.TryGetSameRangeStart(nodes, out start);
                bool hasDuration = XNode.TryGetSameRangeDuration(nodes, out duration);

                this.PART_BlockStartTime.IsNaN = !hasStart;
                this.PART_BlockDuration.IsNaN = !hasDuration;

                this.PART_BlockStartTime.Value = start;

                this.PART_BlockDuration.Value = duration;
            }
        }
        else
        {
            // With no selection both editors read 0.
            this.PART_BlockStartTime.Value = 0;

            this.PART_BlockDuration.Value = 0;
        }

        // Dropping the cached bounds makes the next random delay recompute them from the nodes.
        this.currSelectionRangeData = null;
    }

    private void Panel_OnStartSelectionChanged(object sender, TimeRangeData? e)
    {
        // Same display rule as the main selection handler, applied when the block's start edge
        // changes.
        if (this.GetEditMode() == TimelineEditMode.RangeMode)
        {
            TimeRangeData t = e.Value;

            this.PART_BlockStartTime.Value = t.Start;

            this.PART_BlockDuration.Value = t.GetDuration();
        }
        else
        {
            TimeRangeData t = e.Value;

            XNode[] nodes = this.currSequence.GetNodes(PART_Panel.EffectRange);

            double start = 0;
            double duration = 0;
            bool hasStart = XNode.TryGetSameRangeStart(nodes, out start);
            bool hasDuration = XNode.TryGetSameRangeDuration(nodes, out duration);

            this.PART_BlockStartTime.IsNaN = !hasStart;
            this.PART_BlockDuration.IsNaN = !hasDuration;

            this.PART_BlockStartTime.Value = start;

            this.PART_BlockDuration.Value = duration;
        }

        this.currSelectionRangeData = null;
    }

    private void Panel_OnEndSelectionChanged(object sender, TimeRangeData? e)
    {
        // Same display rule as the main selection handler, applied when the block's end edge
        // changes.
        if (this.GetEditMode() == TimelineEditMode.RangeMode)
        {
            TimeRangeData t = e.Value;

            this.PART_BlockStartTime.Value = t.Start;

            this.PART_BlockDuration.Value = t.GetDuration();
        }
        else
        {
            TimeRangeData t = e.Value;

            XNode[] nodes = this.currSequence.GetNodes(PART_Panel.EffectRange);

            double start = 0;
            double duration = 0;
            bool hasStart = XNode.TryGetSameRangeStart(nodes, out start);
            bool hasDuration = XNode.TryGetSameRangeDuration(nodes, out duration);

            this.PART_BlockStartTime.IsNaN = !hasStart;
            this.PART_BlockDuration.IsNaN = !hasDuration;

            this.PART_BlockStartTime.Value = start;

            this.PART_BlockDuration.Value = duration;
        }

        this.currSelectionRangeData = null;
    }

    /// <summary>
    /// 更新PowerPoint端和App端中的序列
    /// </summary>
    private void Panel_OnOrderChanged(object sender, EventArgs e)
    {
        // A drag reorder marks the model modified and schedules a save; the PowerPoint order
        // itself is rearranged only by ResortSequenceIfModified.
        sequenceIsModified = true;
        SaveSequenceToShapes(true);
    }

    /// <summary>
    /// 时间轴选区改变的回调。
    /// </summary>
    private void Panel_OnEffectRangeSelectionChanged(object sender, EventArgs e)
    {
        // Also runs when the edit mode toggles, so the editors and trigger box are refreshed for
        // the new mode.
        this.currSelectionRangeData = null;
        // The menu context follows every selection change so the popup reflects the current
        // selection.
        TimelineMenuContext.UpdateAnimation(currSequence, this.PART_Panel.EffectRange);

        bool valid = this.currSequence != null && this.PART_Panel.EffectRange != null;

        if (valid)
        {
            XNode[] nodes = this.currSequence.GetNodesGroupChildNotTogether(PART_Panel.EffectRange);

            valid = (nodes != null);

            if (valid)
            {
                XNode[] temp = nodes.ToArray();

                if (this.GetEditMode() == TimelineEditMode.RangeMode)
                {
                    // Range mode treats the selection as one block from the earliest start to the
                    // latest end, and caches that block for random delay.
                    TimeRangeData targetData = XNode.GetNodesRange(temp);

                    this.PART_BlockStartTime.Value = targetData.Start;

                    this.PART_BlockDuration.Value = targetData.GetDuration();

                    this.PART_BlockStartTime.IsNaN = false;
                    this.PART_BlockDuration.IsNaN = false;

                    this.currSelectionRangeData = targetData;
                }
                else
                {
                    // Classic mode caches the first node's own range as the bounds for random
                    // delay.
                    TimeRangeData targetData = nodes.FirstOrDefault().GetTimeRangeData();

                    double start = 0;
                    double duration = 0;
                    bool hasStart = XNode.TryGetSameRangeStart(nodes, out start);
                    bool hasDuration = XNode.TryGetSameRangeDuration(nodes, out duration);

                    this.PART_BlockStartTime.Value = start;

                    this.PART_BlockDuration.Value = duration;

                    this.PART_BlockStartTime.IsNaN = !hasStart;
                    this.PART_BlockDuration.IsNaN = !hasDuration;

                    this.currSelectionRangeData = targetData;
                }


                // The trigger box shows Click or Auto when all nodes agree and nothing when they
                // differ; it is set without raising its handler, so no trigger is rewritten.
                bool? clickTriggered = XNode.GetClickTriggered(nodes);

                // 无法获取
                if (!clickTriggered.HasValue)
                    SetTriggerTypeComboBoxSelectedIndex(-1);
                // 点击
                else if (clickTriggered == true)
                    SetTriggerTypeComboBoxSelectedIndex(0);
                // 自动
                else if (clickTriggered == false)
                    SetTriggerTypeComboBoxSelectedIndex(1);
            }
        }

        if (!valid)
        {
            this.PART_BlockStartTime.Value = 0;

            this.PART_BlockDuration.Value = 0;

            this.PART_BlockStartTime.IsNaN = true;
            this.PART_BlockDuration.IsNaN = true;

            SetTriggerTypeComboBoxSelectedIndex(-1);
        }

        this.PART_Panel.UpdateSelectionRangeData();

        // An open popup is closed because its items were computed for the old selection.
        this.PART_RightPopup.IsOpen = false;
    }

    /// <summary>
    /// 处理选择区改变的回调函数。
    /// </summary>
    private void Panel_OnSelectionChanged_XNodeArray(object sender, XNode[] e)
    {
        // Receives the nodes whose timing just changed, from the panel or from the editors, writes
        // their timing into the PowerPoint main sequence and updates the cache without writing the
        // shapes. A null array, returned when an edit found nothing to change, only clears the
        // cached bounds.
        this.currSelectionRangeData = null;

        if (e == null) return;

        Visitor.RunMacroForSlide(delegate (BaseMacroArguments args)
        {
            Microsoft.Office.Interop.PowerPoint.Presentation presentation = args.ActivePresentation;

            Microsoft.Office.Interop.PowerPoint.Slide slide = args.SlideRange.First();

            Microsoft.Office.Interop.PowerPoint.Sequence sequence = slide.TimeLine.MainSequence;

            int count = sequence.Count;

            XNodeHelper.SyncSequence(sequence, e);

            this.SaveToShapes(
                        presentation,
                        slide,
                        this.currSequence,
                        false);
        });
    }

    private void PART_CurrentTime_OnValueChanged(object sender, double e)
    {
        // Moves the playhead when the current-time box changes.
        PART_Panel.CurrentTime = e;
    }

    /// <summary>
    /// 当播放进度增减按钮增减播放进度后调用这个函数。
    /// </summary>
    private void PART_CurrentTimeButton_OnClick(object sender, TimeSpan e)
    {
        // The spin button's time span is used as an absolute playhead time in seconds.
        PART_Panel.CurrentTime = e.TotalSeconds;
    }

    private void PART_CurrentTimeButton_OnWheel(object sender, TimeSpan e)
    {
        PART_Panel.CurrentTime = e.TotalSeconds;
    }

    /// <summary>
    /// 当编辑区的进度文本框内容改变时调用该函数，接受文本框中的输入，增加计算和响应功能。
    /// </summary>
    private void PART_BlockDuration_OnEditCompleted(object sender, SpinTextBoxEditCompletedArguments e)
    {
        XNode[] temp = null;

        // Range mode applies the typed duration to the whole block; classic mode hands the raw
        // text to XNodeHelper.SetNodesDurationExp, so the expression itself, not only its value,
        // is applied. The changed nodes are then synced to PowerPoint.
        if (this.GetEditMode() == TimelineEditMode.RangeMode)
        {
            temp = this.PART_BlockDuration_OnValueChanged(e.NewValue.TotalSeconds);
        }
        else
        {
            temp = this.PART_BlockDuration_RebaseToExpression(e.RawString);
        }

        Panel_OnSelectionChanged_XNodeArray(sender, temp);
    }

    private void PART_BlockDuration_OnValueChanged(object sender, double e)
    {
        // Applies an absolute duration to the model and panel without syncing to PowerPoint.
        this.PART_BlockDuration_OnValueChanged(e);
    }

    private XNode[] PART_BlockDuration_OnValueChangedCore(double value, bool rebase = false)
    {
        Logger.Trace("TimelineS2.BlockDurationChangeCore: enter");

        if (this.currSequence == null) return null;

        int[] effectRangeArr = PART_Panel.EffectRange;

        if (effectRangeArr == null) return null;

        // Durations below 10 ms are raised to 0.01 s so a block never collapses to zero length.
        double durationValue = Math.Max(0.01, value);

        XNode[] nodes = null;

        nodes = this.currSequence.GetNodesGroupChildNotTogether(effectRangeArr);

        if (nodes == null) return null;

        XNode[] tempArr = nodes.ToArray();

        // The start comes from the selection's overall range, so only the length changes.
        TimeRangeData dateRange = XNode.GetNodesRange(nodes);

        double start = dateRange.Start;

        // With rebase the value is a delta added to the current duration: 2 s plus -0.25 gives
        // 1.75 s, and 2 s plus -3 clamps to 0.01 s. A current duration of 0.01 s or less counts as
        // 0, so adding 0.5 to a minimal block gives 0.5 s rather than 0.51 s.
        if (rebase)
        {
            if (this.GetEditMode() == TimelineEditMode.RangeMode)
            {
                double oldDuration = dateRange.GetDuration();
                if (oldDuration <= 0.01) oldDuration = 0;
                durationValue = Math.Max(0.01, oldDuration + value);
            }
            else
            {
                // Classic mode steps from the first node's own duration, not from the whole
                // block's.
                double oldDuration = nodes.FirstOrDefault().GetTimeRangeData().GetDuration();
                if (oldDuration <= 0.01) oldDuration = 0;
                durationValue = Math.Max(0.01, oldDuration + value);
            }
        }

        TimeRangeData result = TimeRangeData.FromDelayDuration(start, durationValue);

        // Range mode sets the whole block to the new range; classic mode applies the duration
        // through SetNodesDurationClassic and reads the resulting block range back for display.
        if (this.GetEditMode() == TimelineEditMode.RangeMode)
        {
            XNode.SetNodesRange(tempArr, result);
        }
        else
        {
            XNode.SetNodesDurationClassic(nodes, result);
            result = XNode.GetNodesRange(nodes);
        }

        this.PART_Panel.SelectionRangeData = result;

        // 强制刷新一次
        this.PART_Panel.InvalidateArrange();

        return tempArr;
    }

    private XNode[] PART_BlockDuration_RebaseToExpressionCore(string c)
    {
        if (this.currSequence == null) return null;

        int[] effectRangeArr = PART_Panel.EffectRange;

        if (effectRangeArr == null) return null;

        XNode[] nodes = this.currSequence.GetNodesGroupChildNotTogether(effectRangeArr);

        if (nodes == null) return null;

        XNode[] tempArr = nodes.ToArray();

        nodes = tempArr;

        // The raw editor text goes to SetNodesDurationExp, and the block's resulting range is read
        // back for the panel.
        XNodeHelper.SetNodesDurationExp(nodes, c);

        TimeRangeData result = XNode.GetNodesRange(nodes);

        this.PART_Panel.SelectionRangeData = result;

        // 强制刷新一次
        this.PART_Panel.InvalidateArrange();

        return tempArr;
    }

    private XNode[] PART_BlockDuration_RebaseToExpression(string c)
    {
        XNode[] result = this.PART_BlockDuration_RebaseToExpressionCore(c);

        // A null result means nothing was edited, and the editor is then left blank (NaN).
        this.PART_BlockDuration.IsNaN = (result == null);

        return result;
    }

    /// <summary>
    /// 管理绑定UI后的节点重设逻辑。
    /// </summary>
    private XNode[] PART_BlockDuration_OnValueChanged(double value, bool rebase = false)
    {
        XNode[] result = this.PART_BlockDuration_OnValueChangedCore(value, rebase);

        // Same blank-on-null rule as the expression path.
        this.PART_BlockDuration.IsNaN = (result == null);

        return result;
    }

    private void PART_BlockDurationButton_OnClick(object sender, TimeSpan e)
    {
        DoublePointChanged(sender, e);
    }

    private void PART_BlockDurationButton_OnWheel(object sender, TimeSpan e)
    {
        DoublePointChanged(sender, e);
    }

    private void DoublePointChanged(object sender, TimeSpan e)
    {
        SpinButton c = sender as SpinButton;

        if (c == null) return;

        // The spin button turns its time span into a signed delta in seconds, which is added to
        // the current duration.
        double thisDelta = c.GetDoubleDeltaChange(e);

        XNode[] temp = this.PART_BlockDuration_OnValueChanged(thisDelta, true);

        if (temp != null)
        {
            // The editor then shows the resulting duration: the whole block's in range mode, the
            // first node's in classic mode.
            if (this.GetEditMode() == TimelineEditMode.RangeMode)
                this.PART_BlockDuration.Value = XNode.GetNodesRange(temp).GetDuration();
            else
                this.PART_BlockDuration.Value = temp.FirstOrDefault().GetTimeRangeData().GetDuration();
            // Syncs the changed nodes to PowerPoint and updates the cache.
            Panel_OnSelectionChanged_XNodeArray(sender, temp);
        }
    }

    /// <summary>
    /// 当编辑区的进度文本框内容改变时调用该函数，接受文本框中的输入，增加计算和响应功能。
    /// </summary>
    private void PART_BlockStartTime_OnEditCompleted(object sender, SpinTextBoxEditCompletedArguments e)
    {
        XNode[] temp = null;

        // Same split as the duration editor: a typed value moves the block in range mode, while
        // classic mode applies the raw expression through SetNodesStartExp.
        if (this.GetEditMode() == TimelineEditMode.RangeMode)
        {
            temp = this.PART_BlockStartTime_OnValueChanged(e.NewValue.TotalSeconds);
        }
        else
        {
            temp = this.PART_BlockStartTime_RebaseToExpression(e.RawString);
        }

        Panel_OnSelectionChanged_XNodeArray(sender, temp);
    }

    private void PART_BlockStartTime_OnValueChanged(object sender, double e)
    {
        this.PART_BlockStartTime_OnValueChanged(e);
    }

    /// <summary>
    /// 管理绑定UI后的节点重设逻辑。
    /// </summary>
    private XNode[] PART_BlockStartTime_OnValueChangedCore(double value, bool rebase = false)
    {
        if (this.currSequence == null) return null;

        int[] effectRangeArr = PART_Panel.EffectRange;

        if (effectRangeArr == null) return null;

        double startValue = value;

        XNode[] nodes = null;

        if (this.GetEditMode() == TimelineEditMode.RangeMode)
            nodes = this.currSequence.GetNodesGroupChildNotTogether(effectRangeArr);
        else
            nodes = this.currSequence.GetNodesGroupChildNotTogether(effectRangeArr);

        if (nodes == null) return null;

        XNode[] tempArr = nodes.ToArray();

        TimeRangeData dateRange = XNode.GetNodesRange(nodes);

        // The block's duration is kept, so the block only moves.
        double duration = dateRange.GetDuration();

        // Negative starts are clamped to 0.
        double start = Math.Max(0, startValue);

        // With rebase the value is a delta from the block's current start: 1.2 s plus 0.5 gives
        // 1.7 s, and 1.2 s plus -2 clamps to 0.
        if (rebase)
        {
            start = Math.Max(0, dateRange.Start + value);
        }

        TimeRangeData result = TimeRangeData.FromDelayDuration(start, duration);

        // Range mode sets the block to the new range through SetNodesRange; classic mode passes it
        // to SetNodesStartClassic and reads the resulting block range back.
        if (this.GetEditMode() == TimelineEditMode.RangeMode)
        {
            XNode.SetNodesRange(tempArr, result);
        }
        else
        {
            XNode.SetNodesStartClassic(nodes, result);
            result = XNode.GetNodesRange(nodes);
        }

        this.PART_Panel.SelectionRangeData = result;

        return tempArr;
    }

    private XNode[] PART_BlockStartTime_RebaseToExpressionCore(string c)
    {
        if (this.currSequence == null) return null;

        int[] effectRangeArr = PART_Panel.EffectRange;

        if (effectRangeArr == null) return null;

        XNode[] nodes = null;

        nodes = this.currSequence.GetNodesGroupChildNotTogether(effectRangeArr);

        if (nodes == null) return null;

        XNode[] tempArr = nodes.ToArray();

        TimeRangeData dateRange = XNode.GetNodesRange(nodes);

        double oldDuration = dateRange.GetDuration();

        // The expression is applied by SetNodesStartExp, and the editor then shows the resulting
        // block start.
        XNodeHelper.SetNodesStartExp(nodes, c);

        TimeRangeData test = XNode.GetNodesRange(nodes);

        this.PART_BlockStartTime.Value = test.Start;

        this.PART_Panel.SelectionRangeData = test;

        return tempArr;
    }

    private XNode[] PART_BlockStartTime_RebaseToExpression(string c)
    {
        XNode[] result = this.PART_BlockStartTime_RebaseToExpressionCore(c);

        PART_BlockStartTime.IsNaN = (result == null);

        return result;
    }

    /// <summary>
    /// 管理绑定UI后的节点重设逻辑。
    /// </summary>
    private XNode[] PART_BlockStartTime_OnValueChanged(double value, bool rebase = false)
    {
        XNode[] result = this.PART_BlockStartTime_OnValueChangedCore(value, rebase);

        PART_BlockStartTime.IsNaN = (result == null);

        return result;
    }

    private void PART_BlockStartTimeButton_OnClick(object sender, TimeSpan e)
    {
        TimeRangeChanged(sender, e);
    }

    private void PART_BlockStartTimeButton_OnWheel(object sender, TimeSpan e)
    {
        TimeRangeChanged(sender, e);
    }

    private void TimeRangeChanged(object sender, TimeSpan e)
    {
        SpinButton c = sender as SpinButton;

        if (c == null) return;

        // The spin delta moves the block's start; the editor then shows the new start and the
        // nodes are synced to PowerPoint.
        double thisDelta = c.GetDoubleDeltaChange(e);

        XNode[] temp = this.PART_BlockStartTime_OnValueChanged(thisDelta, true);

        if (temp != null)
        {
            this.PART_BlockStartTime.Value = XNode.GetNodesRange(temp).Start;

            Panel_OnSelectionChanged_XNodeArray(sender, temp);
        }
    }

    /// <summary>
    /// 处理随机延时按钮事件。
    /// </summary>
    private void TimelineContextMenu_RandomDelay(object sender, RoutedEventArgs e)
    {
        if (this.currSequence == null) return;

        int[] effectRangeArr = PART_Panel.EffectRange;

        if (effectRangeArr == null) return;

        XNode[] nodes = null;

        if (this.GetEditMode() == TimelineEditMode.RangeMode)
            nodes = this.currSequence.GetNodesGroupChildNotTogether(effectRangeArr);
        else
            nodes = this.currSequence.GetNodesGroupChildNotTogether(effectRangeArr);

        if (nodes == null) return;

        if (nodes.Length == 0) return;

        // Bounds come from the cached selection range when present, otherwise from the nodes'
        // overall range, and are cached so repeated clicks keep scattering within the same span.
        if (!this.currSelectionRangeData.HasValue)
            this.currSelectionRangeData = XNode.GetNodesRange(nodes);

        Random random = new Random();

        double maxEnd = this.currSelectionRangeData.Value.End;

        double minStart = this.currSelectionRangeData.Value.Start;

        double limitMove = maxEnd - minStart;

        double minBlockStart = double.MaxValue;

        double maxBlockEnd = double.MinValue;

        foreach (var item in nodes)
        {
            TimeRangeData timeRange = item.GetTimeRangeData();

            double blockDuration = timeRange.GetDuration();

            // Each block may start anywhere that keeps its end inside the span: a 1–5 s span and a
            // 1.5 s block leave 2.5 s of room, so a random factor of 0.4 starts it at 2.0 s and
            // ends it at 3.5 s. A block longer than the span gets negative room and starts at or
            // before the span's start.
            double anotherLimit = limitMove - blockDuration;

            double random_anim_start = anotherLimit * random.NextDouble();

            double start = random_anim_start + minStart;

            TimeRangeData result = TimeRangeData.FromDelayDuration(start, blockDuration);

            item.SetTimeRangeData(result);

            minBlockStart = Math.Min(minBlockStart, start);

            maxBlockEnd = Math.Max(maxBlockEnd, start + blockDuration);
        }

        // The panel's selection block is set to the scattered nodes' actual extent.
        this.PART_Panel.SelectionRangeData = new TimeRangeData(minBlockStart, maxBlockEnd);

        // 强制刷新一次
        this.PART_Panel.InvalidateArrange();

        // Only the moved nodes are synced to PowerPoint's main sequence.
        Visitor.RunMacroForSlide(delegate (BaseMacroArguments args)
        {
            Microsoft.Office.Interop.PowerPoint.Sequence sequence = args.SlideRange.First().TimeLine.MainSequence;
            XNodeHelper.SyncSequence(sequence, nodes);
        });
    }

    private void LeftAlignButton_OnClick(object sender, RoutedEventArgs e)
    {
        if (this.currSequence == null) return;

        int[] effectRangeArr = PART_Panel.EffectRange;

        if (effectRangeArr == null) return;

        XNode[] nodes = null;

        if (this.GetEditMode() == TimelineEditMode.RangeMode)
            nodes = this.currSequence.GetNodesGroupChildNotTogether(effectRangeArr);
        else
            nodes = this.currSequence.GetEffectsGroupChildNotTogetherClassic(effectRangeArr);

        if (nodes == null) return;

        if (nodes.Length == 0) return;

        TimeRangeData dateRange = XNode.GetNodesRange(nodes);

        double maxEnd = dateRange.End;

        double minStart = dateRange.Start;

        double limitMove = maxEnd - minStart;

        double minBlockStart = double.MaxValue;

        double maxBlockEnd = double.MinValue;

        foreach (var item in nodes)
        {
            TimeRangeData timeRange = item.GetTimeRangeData();

            double blockDuration = timeRange.GetDuration();

            // Every node starts at the earliest start in the selection and keeps its duration:
            // nodes at 1–2 s and 3–5 s become 1–2 s and 1–3 s.
            double start = minStart;

            TimeRangeData result = TimeRangeData.FromDelayDuration(start, blockDuration);

            item.SetTimeRangeData(result);

            minBlockStart = Math.Min(minBlockStart, start);

            maxBlockEnd = Math.Max(maxBlockEnd, start + blockDuration);
        }

        this.PART_Panel.SelectionRangeData = new TimeRangeData(minBlockStart, maxBlockEnd);

        // 强制刷新一次
        this.PART_Panel.InvalidateArrange();

        Visitor.RunMacroForSlide(delegate (BaseMacroArguments args)
        {
            Microsoft.Office.Interop.PowerPoint.Sequence sequence = args.SlideRange.First().TimeLine.MainSequence;
            XNodeHelper.SyncSequence(sequence, nodes);
        });
    }

    private void RightAlignButton_OnClick(object sender, RoutedEventArgs e)
    {
        if (this.currSequence == null) return;

        int[] effectRangeArr = PART_Panel.EffectRange;

        if (effectRangeArr == null) return;

        XNode[] nodes = null;

        if (this.GetEditMode() == TimelineEditMode.RangeMode)
            nodes = this.currSequence.GetNodesGroupChildNotTogether(effectRangeArr);
        else
            nodes = this.currSequence.GetEffectsGroupChildNotTogetherClassic(effectRangeArr);

        if (nodes == null) return;

        if (nodes.Length == 0) return;

        TimeRangeData dateRange = XNode.GetNodesRange(nodes);

        double maxEnd = dateRange.End;

        double minStart = dateRange.Start;

        double limitMove = maxEnd - minStart;

        double minBlockStart = double.MaxValue;

        double maxBlockEnd = double.MinValue;

        foreach (var item in nodes)
        {
            TimeRangeData timeRange = item.GetTimeRangeData();

            double blockDuration = timeRange.GetDuration();

            // Every node ends at the latest end in the selection and keeps its duration: nodes at
            // 1–2 s and 3–5 s become 4–5 s and 3–5 s.
            double start = maxEnd - blockDuration;

            TimeRangeData result = TimeRangeData.FromDelayDuration(start, blockDuration);

            item.SetTimeRangeData(result);

            minBlockStart = Math.Min(minBlockStart, start);

            maxBlockEnd = Math.Max(maxBlockEnd, start + blockDuration);
        }

        this.PART_Panel.SelectionRangeData = new TimeRangeData(minBlockStart, maxBlockEnd);

        // 强制刷新一次
        this.PART_Panel.InvalidateArrange();

        Visitor.RunMacroForSlide(delegate (BaseMacroArguments args)
        {
            Microsoft.Office.Interop.PowerPoint.Sequence sequence = args.SlideRange.First().TimeLine.MainSequence;
            XNodeHelper.SyncSequence(sequence, nodes);
        });
    }

    private void DelayAlignButton_OnClick(object sender, RoutedEventArgs e)
    {
        if (this.currSequence == null) return;

        int[] effectRangeArr = PART_Panel.EffectRange;

        if (effectRangeArr == null) return;

        XNode[] nodes = null;

        if (this.GetEditMode() == TimelineEditMode.RangeMode)
            nodes = this.currSequence.GetNodesGroupChildNotTogether(effectRangeArr);
        else
            nodes = this.currSequence.GetEffectsGroupChildNotTogetherClassic(effectRangeArr);

        if (nodes == null) return;

        if (nodes.Length == 0) return;

        TimeRangeData dateRange = XNode.GetNodesRange(nodes);

        double maxEnd = dateRange.End;

        double minStart = dateRange.Start;

        double limitMove = maxEnd - minStart;

        // Initial extents come from the first node, which is never moved.
        double minBlockStart = nodes[0].GetTimeRangeData().Start;

        double maxBlockEnd = nodes[0].GetTimeRangeData().End;

        // Chains the nodes in array order: each following node starts at the end of the one before
        // it, which has already been moved. Nodes at 0–1 s, 5–7 s and 2–2.5 s become 0–1 s, 1–3 s
        // and 3–3.5 s.
        for (int i = 0; i < nodes.Length - 1; i++)
        {
            var nextEffect = nodes[i + 1];

            TimeRangeData timeRange = nextEffect.GetTimeRangeData();

            double blockDuration = timeRange.GetDuration();

            double start = nodes[i].GetTimeRangeData().End;

            TimeRangeData result = TimeRangeData.FromDelayDuration(start, blockDuration);

            nextEffect.SetTimeRangeData(result);

            minBlockStart = Math.Min(minBlockStart, start);

            maxBlockEnd = Math.Max(maxBlockEnd, start + blockDuration);
        }

        this.PART_Panel.SelectionRangeData = new TimeRangeData(minBlockStart, maxBlockEnd);

        // 强制刷新一次
        this.PART_Panel.InvalidateArrange();

        Visitor.RunMacroForSlide(delegate (BaseMacroArguments args)
        {
            Microsoft.Office.Interop.PowerPoint.Sequence sequence = args.SlideRange.First().TimeLine.MainSequence;
            XNodeHelper.SyncSequence(sequence, nodes);
        });
    }

    /// <summary>
    /// 平均对齐方法处理。
    /// </summary>
    private void AvaAlignButton_OnClick(object sender, RoutedEventArgs e)
    {
        if (this.currSequence == null) return;

        int[] effectRangeArr = PART_Panel.EffectRange;

        if (effectRangeArr == null) return;

        XNode[] nodes = null;

        if (this.GetEditMode() == TimelineEditMode.RangeMode)
            nodes = this.currSequence.GetNodesGroupChildNotTogether(effectRangeArr);
        else
            nodes = this.currSequence.GetEffectsGroupChildNotTogetherClassic(effectRangeArr);

        if (nodes == null) return;

        if (nodes.Length == 0) return;

        TimeRangeData dateRange = XNode.GetNodesRange(nodes);

        double maxEnd = dateRange.End;

        double minStart = dateRange.Start;

        // The spacing spans the earliest and the latest start, not the latest end.
        double minBlockStart = nodes.Min(n => n.GetTimeRangeData().Start);

        double maxBlockEnd = nodes.Max(n => n.GetTimeRangeData().Start);

        double fullDuration = maxBlockEnd - minBlockStart;

        // Node i starts at the earliest start plus i equal steps: starts 0, 1 and 4 s over three
        // nodes give a 2 s step, so the second and third nodes start at 2 s and 4 s. The first
        // node keeps its start, a single node skips the loop, and the step passes through float,
        // so it has single precision.
        for (int i = 1; i < nodes.Length; i++)
        {
            var nextEffect = nodes[i];

            TimeRangeData timeRange = nextEffect.GetTimeRangeData();

            double blockDuration = timeRange.GetDuration();

            double start = minBlockStart + ((float)fullDuration / (nodes.Length - 1)) * i;

            TimeRangeData result = TimeRangeData.FromDelayDuration(start, blockDuration);
            nextEffect.SetTimeRangeData(result);

            minBlockStart = Math.Min(minBlockStart, start);
            maxBlockEnd = Math.Max(maxBlockEnd, start + blockDuration);
        }

        this.PART_Panel.SelectionRangeData = new TimeRangeData(minBlockStart, maxBlockEnd);

        // 强制刷新一次
        this.PART_Panel.InvalidateArrange();

        Visitor.RunMacroForSlide(delegate (BaseMacroArguments args)
        {
            Microsoft.Office.Interop.PowerPoint.Sequence sequence = args.SlideRange.First().TimeLine.MainSequence;
            XNodeHelper.SyncSequence(sequence, nodes);
        });
    }

    /// <summary>
    /// 选中所选动画对应的形状。
    /// </summary>
    private void SelectShapeButton_OnClick(object sender, RoutedEventArgs e)
    {
        if (this.currSequence == null) return;

        int[] effectRangeArr = PART_Panel.EffectRange;

        if (effectRangeArr == null) return;

        XNode[] nodes = null;

        if (this.GetEditMode() == TimelineEditMode.RangeMode)
            nodes = this.currSequence.GetNodesGroupChildNotTogether(effectRangeArr);
        else
            nodes = this.currSequence.GetEffectsGroupChildNotTogetherClassic(effectRangeArr);

        if (nodes == null) return;

        if (nodes.Length == 0) return;

        Visitor.RunMacroForSlide(delegate (BaseMacroArguments args)
        {
            Microsoft.Office.Interop.PowerPoint.Slide slide = args.SlideRange.First();
            Microsoft.Office.Interop.PowerPoint.Sequence sequence = slide.TimeLine.MainSequence;
            // The slide selection is replaced by the shapes of the selected effects, including
            // every child of a selected group.
            args.Application.ActiveWindow.Selection.Unselect();
            int seqLen = sequence.Count;

            for (int i = 0; i < nodes.Length; i++)
            {
                XNode node = nodes[i];

                if (node is XEffect effectNode)
                {
                    var indexInSlide = effectNode.OriginIndex;

                    // OriginIndex is a 1-based position in the main sequence; values outside 1 to
                    // Count are skipped rather than indexed.
                    if (indexInSlide <= 0 || indexInSlide > seqLen)
                    {
                        continue;
                    }

                    sequence[indexInSlide].Shape.Select(Microsoft.Office.Core.MsoTriState.msoFalse);
                }
                else if (node is XGroup groupNode)
                {
                    foreach (XEffect child in groupNode.Children)
                    {
                        var indexInSlide = child.OriginIndex;

                        if (indexInSlide <= 0 || indexInSlide > seqLen)
                        {
                            continue;
                        }

                        sequence[indexInSlide].Shape.Select(Microsoft.Office.Core.MsoTriState.msoFalse);
                    }
                }
            }
        });
    }

    /// <summary>
    /// 按选中的形状自动创建组合。
    /// </summary>
    private void AutoGroupShapeButton_OnClick(object sender, RoutedEventArgs e)
    {
        if (this.currSequence == null) return;

        // Runs the macro overload on the selected shapes, then redraws the panel and schedules a
        // save.
        Visitor.RunMacroForShape(this.AutoGroupShapeButton_OnClick);

        this.PART_Panel.UpdateSequence();

        this.PART_Panel.UpdateSelectionRangeData();

        SaveSequenceToShapes(true);
    }

    /// <summary>
    /// 选中与所选动画类型相同的动画。
    /// </summary>
    private void SelectSameEffectButton_OnClick(object sender, RoutedEventArgs e)
    {
        if (this.currSequence == null) return;

        int[] effectRangeArr = PART_Panel.EffectRange;

        if (effectRangeArr == null) return;

        XNode[] selectedNodes = currSequence.GetNodes(effectRangeArr);

        // Candidates include groups and their children; a node is selected when its
        // EffectControlDefaultType matches that of any selected node.
        XNode[] allEffectNode = currSequence.GetDesendantsWithGroup();

        List<int> nodes = new List<int>();

        foreach (XNode node in allEffectNode)
        {
            if (IsEffectControlDefaultTypeExist(selectedNodes, node))
            {
                nodes.Add(node.UID);
            }
        }
        // The collected UIDs replace the previous selection.
        PART_Panel.EffectRange = nodes.ToArray();
        PART_Panel.UpdateSelectionRangeData();
    }

    /// <summary>
    /// 添加调用动画库按钮事件。
    /// </summary>
    private void OpenAnimLibButton_OnClick(object sender, RoutedEventArgs e)
    {
        // Looks up the command-bar code registered under 动画库 and executes it.
        string code = AnImDomain.Instance.CommandBar.GetButtonCode("动画库");

        AnImDomain.Instance.CommandBar.ExecuteCode(code);
    }

    /// <summary>
    /// 选中全部动画。
    /// </summary>
    private void SelectAllEffectButton_OnClick(object sender, RoutedEventArgs e)
    {
        if (this.currSequence == null) return;

        // Selects every top-level node by UID.
        int[] nodes = this.currSequence.Nodes.Select(n => n.UID).ToArray();

        PART_Panel.EffectRange = nodes;
    }

    private void OpenAnimTaskPaneButton_OnClick(object sender, RoutedEventArgs e)
    {
        Visitor.RunMacroForPresentation(delegate (BaseMacroArguments args)
        {
            // Runs PowerPoint's built-in AnimationCustom command.
            string code = "AnimationCustom";
            args.Application.CommandBars.ExecuteMso(code);
        });
    }

    private void ReloadButton_OnClick(object sender, RoutedEventArgs e)
    {
        // Rebuilds the model from the slide through ForceReback, then clears the selection.
        Visitor.RunMacroForSlide(this.TimelineWindow_ReloadSelection);

        PART_Panel.EffectRange = null;

        PART_Panel.SelectionRangeData = null;
    }

    private void ShapeGatherButton_OnClick(object sender, RoutedEventArgs e)
    {
        if (this.currSequence == null) return;

        // Passes the selected shapes' ids to GatherByShape and updates the cache, then redraws the
        // panel.
        Visitor.RunMacroForShape(this.ShapeGatherButton_OnClick);

        this.PART_Panel.UpdateSequence();

        this.PART_Panel.UpdateSelectionRangeData();
    }

    private void OpenOldTimelineButton_OnClick(object sender, RoutedEventArgs e)
    {
        WindowService.ToggleTimelineWindow();
    }

    #region 相当于Plugin
    private async void PART_Run_Click(object sender, RoutedEventArgs e)
    {
        Logger.Error("lua 脚本暂时未实装。");
    }
    #endregion

    /// <summary>
    /// 刷新时间轴并清除选区。
    /// </summary>
    private void TimelineS2_Refresh(object sender, RoutedEventArgs e)
    {
        // Reloads the current slide, refreshes the cache and clears the selection.
        Visitor.RunMacroForSlide(this.TimelineS2_Refresh);

        PART_Panel.EffectRange = null;

        PART_Panel.SelectionRangeData = null;
    }

    /// <summary>
    /// 编辑模式切换事件处理。
    /// </summary>
    private void ButtonCheckAndTrigger_Checked(object sender, RoutedEventArgs e)
    {
        Panel_OnEffectRangeSelectionChanged(sender, e);
    }

    /// <summary>
    /// 编辑模式切换事件处理。
    /// </summary>
    private void ButtonCheckAndTrigger_Unchecked(object sender, RoutedEventArgs e)
    {
        Panel_OnEffectRangeSelectionChanged(sender, e);
    }

    private void PART_TriggerTypeComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        ComboBox comboBox = sender as ComboBox;

        if (comboBox == null) return;

        ComboBoxItem item = comboBox.SelectedItem as ComboBoxItem;

        if (item == null) return;

        string tag = item.Tag as string;

        if (string.IsNullOrWhiteSpace(tag)) return;

        // Tag 0 applies a click trigger and tag 1 an automatic trigger to the selection; items
        // without a numeric tag do nothing.
        if (int.TryParse(tag, out int index))
        {
            if (index == 0)
            {
                IsClickTriggerItem_OnClick(sender, e);
            }
            else if (index == 1)
            {
                IsAutoTriggerItem_OnClick(sender, e);
            }
        }
    }

    private void SetTriggerTypeComboBoxSelectedIndex(int index)
    {
        // The handler is detached while the index is set, so showing a selection's trigger state
        // does not rewrite any trigger; -1 leaves the box empty.
        PART_TriggerTypeComboBox.SelectionChanged -= PART_TriggerTypeComboBox_SelectionChanged;
        PART_TriggerTypeComboBox.SelectedIndex = index;
        PART_TriggerTypeComboBox.SelectionChanged += PART_TriggerTypeComboBox_SelectionChanged;
    }

    #endregion 时间轴

    #region 菜单点击

    #region Tag

    /// <summary>
    /// 标记添加按钮被触发。
    /// </summary>
    private void ContextMenuItems_Click_7(object sender, RoutedEventArgs e)
    {
        // The marker is placed at the right-clicked time rounded to 2 decimals, e.g. 3.14159 s
        // becomes 3.14 s.
        PART_Panel.AddTag(Math.Round(TimelineMenuContext.RightClickTick, 2), $"新建标签");

        // 将数据储存
        SaveTagToSlide();
    }

    /// <summary>
    /// 从当前的Panel上拿到数据放到页面数据里。
    /// </summary>
    private void SaveTagToSlide()
    {
        // Collects every marker on the panel and saves the whole set to the first slide of the
        // range.
        IEnumerable<XTagItem> ts = PART_Panel.GetTags();

        IEnumerable<Tag> xs = ts.Select(t => new Tag()
        {
            Tick = t.CurrentTick,
            Content = t.Content?.ToString()
        });

        Visitor.RunMacroForSlide(delegate (BaseMacroArguments args)
        {
            TagResolver.SaveTag(args.SlideRange.First(), xs);
        });
    }

    /// <summary>
    /// 标记删除按钮被触发。
    /// </summary>
    private void ContextMenuItems_Click_8(object sender, RoutedEventArgs e)
    {
        var item = TimelineMenuContext.SelectedItem;

        // Nothing happens when the right-click did not resolve to a marker.
        if (item == null) return;

        PART_Panel.RemoveTag(item);
        SaveTagToSlide();
    }

    /// <summary>
    /// 标记编辑按钮被触发。
    /// </summary>
    private void ContextMenuItems_Click_9(object sender, RoutedEventArgs e)
    {
        var item = TimelineMenuContext.SelectedItem;

        TagEditDataContext context = new TagEditDataContext(item.CurrentTick, item.Content?.ToString());

        TagEditUserControl control = new TagEditUserControl(context);

        // Only on OK are the new time and text copied back, redrawn and saved.
        bool? c = WindowService.CreateDialog(control, true, "标签编辑", null);

        if (c == true)
        {
            item.CurrentTick = context.TickTime;

            item.Content = context.Content;

            PART_Panel.UpdateTag();

            SaveTagToSlide();
        }
    }

    /// <summary>
    /// 标记编辑时间按钮被触发。
    /// </summary>
    private void ContextMenuItems_Click_10(object sender, RoutedEventArgs e)
    {
        var item = TimelineMenuContext.SelectedItem;

        InputTextResult test = InputTextPage.CreateInputBox("请重新输入时间", "时间目前仅支持输入秒数，但是支持计算", Math.Round(item.CurrentTick, 3).ToString());

        if (test.IsOK)
        {
            // 设置时间
            double t;

            if (CalculateHelper.TryCalculate(test.Content, out t))
            {
                item.CurrentTick = t;

                PART_Panel.UpdateTag();

                SaveTagToSlide();
            }
            else
            {
                WindowService.SendError("输入错误！");
            }
        }
    }

    /// <summary>
    /// 标记编辑名称按钮被触发。
    /// </summary>
    private void ContextMenuItems_Click_11(object sender, RoutedEventArgs e)
    {
        var item = TimelineMenuContext.SelectedItem;

        InputTextResult test = InputTextPage.CreateInputBox("请重新输入名称", "请输入新的名称", item.Content?.ToString());

        if (test.IsOK)
        {
            item.Content = test.Content;

            PART_Panel.UpdateTag();

            SaveTagToSlide();
        }
    }

    /// <summary>
    /// 点模式按钮被选中时，切换编辑模式。
    /// </summary>
    private void PART_OpenPointDetailsButton_Checked(object sender, RoutedEventArgs e)
    {
        // The 点 button selects classic mode, which the hidden toggle represents as checked; its
        // Checked handler then refreshes the editors for that mode.
        PART_EditModeCheckBox.IsChecked = true;
    }

    /// <summary>
    /// 框模式按钮被选中时，切换编辑模式。
    /// </summary>
    private void PART_OpenRectDetailsButton_Checked(object sender, RoutedEventArgs e)
    {
        // The 框 button selects range mode by unchecking the hidden toggle, which again refreshes
        // the editors.
        PART_EditModeCheckBox.IsChecked = false;
    }

    /// <summary>
    ///  手册按钮
    /// </summary>
    private void PART_TimelineInstructional_Manual_Click(object sender, RoutedEventArgs e)
    {
        Process.Start(new ProcessStartInfo("https://docs.example/wiki/timeline-manual") { UseShellExecute = true });
    }
    #endregion
    #endregion 菜单点击

    #endregion 事件处理

    #region 方法

    private XSequence GetSequenceFromSlide(Microsoft.Office.Interop.PowerPoint.Slide slide)
    {
        // Returns the cached model for the slide's presentation and SlideID, or an empty sequence
        // when the slide's parent is not a presentation or nothing is cached.
        Microsoft.Office.Interop.PowerPoint.CustomerData data = slide.CustomerData;

        Microsoft.Office.Interop.PowerPoint.Presentation presentation = slide.Parent as Microsoft.Office.Interop.PowerPoint.Presentation;

        if (presentation == null)
        {
            return new XSequence();
        }
        string presName = Path.GetFileNameWithoutExtension(presentation.FullName);

        // 提取形状的内存存储模式
        XSequence sequence_a = AnImDomain.Instance.TempData.XSequenceCache.Get(presentation, slide.SlideID);

        if (sequence_a == null)
        {
            return new XSequence();
        }

        return sequence_a;
    }

    private XSequence GetPartSequence(Microsoft.Office.Core.CustomXMLPart part)
    {
        XSequence sequence_b = null;

        using (Stream stream = new MemoryStream(Encoding.UTF8.GetBytes(part.XML)))
        {
            sequence_b = XmlHelper.Deserialize<XSequence>(stream, false);
        }

        if (sequence_b == null)
        {
            return new XSequence();
        }

        return sequence_b;
    }

    private void BindCurrentSequenceToSlide(Microsoft.Office.Interop.PowerPoint.Sequence sequence, XSequence result)
    {
        // Sets click triggers for the selected nodes: a single effect starts on click, while a
        // group starts its first child on click and runs its other children with the previous one,
        // so the group plays on one click. Each node's model flag is set to click-triggered as
        // well.
        int[] effectRangeArr = PART_Panel.EffectRange;

        if (effectRangeArr == null) return;

        // OriginIndex values are 1-based positions in the main sequence; indices beyond Count are
        // skipped.
        int limit = sequence.Count;

        XNode[] correctNodes = result.GetNodesGroupChildNotTogether(effectRangeArr);

        foreach (var item in correctNodes)
        {
            XEffect effect = null;

            if (item is XGroup)
            {
                var group = item as XGroup;

                XEffect firstAnim = group.Children.FirstOrDefault();

                if (firstAnim == null)
                {
                    continue;
                }

                effect = firstAnim;

                int firstAnimSlideIndex = effect.OriginIndex;

                if (firstAnimSlideIndex > 0 && firstAnimSlideIndex <= limit)
                {
                    Microsoft.Office.Interop.PowerPoint.Effect firstPointEffect = sequence[firstAnimSlideIndex];

                    firstPointEffect.Timing.TriggerType = MsoAnimTriggerType.msoAnimTriggerOnPageClick;
                }

                foreach (var item2 in group.Children.Skip(1))
                {
                    int documentEffectIndex_2 = item2.OriginIndex;

                    if (documentEffectIndex_2 > 0 && documentEffectIndex_2 <= limit)
                    {
                        Microsoft.Office.Interop.PowerPoint.Effect pointEffect_2 = sequence[documentEffectIndex_2];

                        pointEffect_2.Timing.TriggerType = MsoAnimTriggerType.msoAnimTriggerWithPrevious;
                    }
                }
            }
            else if (item is XEffect)
            {
                effect = item as XEffect;

                int documentEffectIndex_2 = effect.OriginIndex;

                if (documentEffectIndex_2 <= 0 || documentEffectIndex_2 > limit)
                {
                    continue;
                }

                Microsoft.Office.Interop.PowerPoint.Effect pointEffect_2 = sequence[documentEffectIndex_2];

                pointEffect_2.Timing.TriggerType = MsoAnimTriggerType.msoAnimTriggerOnPageClick;
            }

            item.SetIsClickTriggered(true);
        }
    }

    private void AntiBindCurrentSequenceToSlide(Microsoft.Office.Interop.PowerPoint.Sequence sequence, XSequence result)
    {
        // Makes every selected effect, including all children of a selected group, run with the
        // previous item, and clears the click flag on each node in the model.
        int[] effectRangeArr = PART_Panel.EffectRange;

        if (effectRangeArr == null) return;

        int limit = sequence.Count;

        XNode[] correctNodes = result.GetNodesGroupChildNotTogether(effectRangeArr);

        foreach (var item in correctNodes)
        {
            XEffect effect = null;

            if (item is XGroup)
            {
                var group = item as XGroup;

                foreach (var item2 in group.Children)
                {
                    int documentEffectIndex_2 = item2.OriginIndex;

                    if (documentEffectIndex_2 <= 0 || documentEffectIndex_2 > limit)
                    {
                        continue;
                    }

                    Microsoft.Office.Interop.PowerPoint.Effect pointEffect_2 = sequence[documentEffectIndex_2];

                    pointEffect_2.Timing.TriggerType = MsoAnimTriggerType.msoAnimTriggerWithPrevious;
                }
            }
            else if (item is XEffect)
            {
                effect = item as XEffect;

                int documentEffectIndex_2 = effect.OriginIndex;

                if (documentEffectIndex_2 <= 0 || documentEffectIndex_2 > limit)
                {
                    continue;
                }

                Microsoft.Office.Interop.PowerPoint.Effect pointEffect_2 = sequence[documentEffectIndex_2];

                pointEffect_2.Timing.TriggerType = MsoAnimTriggerType.msoAnimTriggerWithPrevious;
            }

            item.SetIsClickTriggered(false);
        }
    }

    /// <summary>
    /// 延时将当前序列保存到形状。
    /// </summary>
    private void SaveSequenceToShapes(bool save = true)
    {
        // Starts the 500 ms timer with the save flag; the write happens in
        // DelayActionSaveToShapesMethod using whatever currSequence and slide are current when it
        // fires.
        lastSaveTime = DateTime.Now;
        delaySaveToShapesInvoker.Start(lastSaveTime, save);
    }

    private void DelayActionSaveToShapesMethod(object sender, EventArgs e)
    {
        // The flag arrives as the sender, and any other sender skips the write; Dispatcher.Invoke
        // runs the write on the UI thread, where the panel and the macro are used.
        if (sender is bool save)
        {
            System.Windows.Application.Current.Dispatcher.Invoke(() => this.SaveSequenceToSlide(this.currSequence, save));
        }
    }

    private void SaveSequenceToSlide(XSequence sequence, bool save = true)
    {
        lastSaveTime = DateTime.Now;

        // Nothing is saved while no slide is bound.
        if (sequence == null) return;

        Visitor.RunMacroForSlide(delegate (BaseMacroArguments args)
        {
            Microsoft.Office.Interop.PowerPoint.Presentation presentation = args.Application.ActivePresentation;
            Microsoft.Office.Interop.PowerPoint.Slide slide = args.SlideRange.First();
            this.SaveToShapes(presentation, slide, sequence, save);
        });
    }

    private void SaveToShapes(Microsoft.Office.Interop.PowerPoint.Presentation presentation, Microsoft.Office.Interop.PowerPoint.Slide slide, XSequence sequence, bool save = true)
    {
        lastSaveTime = DateTime.Now;

        // With save true the model is written into the slide's shapes by TimelineCore; false only
        // refreshes the cache, which callers use after changing PowerPoint directly.
        if (save) TimelineCore.SaveToShapes(slide, sequence);

        // The cache is keyed by presentation and SlideID, the same key GetSequenceFromSlide reads.
        AnImDomain.Instance.TempData.XSequenceCache.Update(presentation, slide.SlideID, sequence);
    }

    private void ResortSequenceIfModified()
    {
        if (sequenceIsModified)
        {
            if (this.currSequence == null) return;

            Visitor.RunMacroForSlide(this.ResortSequence);
        }

        sequenceIsModified = false;
    }

    /// <summary>
    /// 取得节点在展开列表中的上一项，跳过包含该节点的组合。
    /// </summary>
    private XNode GetPreviousNode(XNode[] nodes, XNode node)
    {
        // Finds the item just before the node in the flattened list; if that item is the group
        // holding the node, meaning the node is its first child, the item before the group is
        // used. In A, G, g1, g2 the predecessor of g1 is A and that of g2 is g1.
        int index = Array.IndexOf(nodes, node);

        // A node at the start of the list, or absent from it, has no predecessor.
        if (index <= 0) return null;

        int previousIndex = index - 1;

        XNode previous = nodes[previousIndex];

        if (previous is XGroup group)
        {
            if (Enumerable.Contains<XNode>(group.Children, node))
            {
                previousIndex = index - 2;

                if (previousIndex < 0) return null;

                previous = nodes[previousIndex];
            }
        }

        return previous;
    }

    private bool IsEffectControlDefaultTypeExist(IEnumerable<XNode> nodes, XNode node)
    {
        // True when any node in the list shares this node's EffectControlDefaultType.
        EffectControlDefaultType type = node.GetEffectControlDefaultType();

        foreach (XNode item in nodes)
        {
            EffectControlDefaultType itemType = item.GetEffectControlDefaultType();

            if (type == itemType) return true;
        }

        return false;
    }

    private TimelineEditMode GetEditMode()
    {
        // The hidden toggle holds the mode: checked means classic (point) mode, unchecked or
        // indeterminate means range mode.
        if (PART_EditModeCheckBox.IsChecked == true)
            return TimelineEditMode.ClassicMode;
        else
            return TimelineEditMode.RangeMode;
    }

    private void AutoSaveThreadMethod()
    {
        // Checks every 500 ms and, once more than 500 ms have passed since lastSaveTime, schedules
        // a save on the UI thread; the loop ends when the token is cancelled.
        while (!AutoSaveThreadMethodToken.IsCancellationRequested)
        {
            if (DateTime.Now > lastSaveTime + TimeSpan.FromMilliseconds(500))
            {
                System.Windows.Application.Current.Dispatcher.Invoke(() => this.SaveSequenceToShapes(true));
            }

            System.Threading.Thread.Sleep(500);
        }

        Logger.Info("TimelineS2.AutoSaveThreadMethod: 时间轴自动保存功能已关闭。");
    }

    public void OnClose()
    {
    }

    /// <summary>
    /// 刷新开始时间与持续时间编辑框。
    /// </summary>
    private void UpdateBlockEditors()
    {
        // Same display rules as Panel_OnEffectRangeSelectionChanged, except that the trigger box
        // is only cleared, when the selection is invalid.
        bool valid = this.currSequence != null && this.PART_Panel.EffectRange != null;

        if (valid)
        {
            XNode[] nodes = this.currSequence.GetNodesGroupChildNotTogether(PART_Panel.EffectRange);

            valid = (nodes != null);

            if (valid)
            {
                XNode[] temp = nodes.ToArray();

                if (this.GetEditMode() == TimelineEditMode.RangeMode)
                {
                    TimeRangeData targetData = XNode.GetNodesRange(temp);

                    this.PART_BlockStartTime.Value = targetData.Start;

                    this.PART_BlockDuration.Value = targetData.GetDuration();

                    this.PART_BlockStartTime.IsNaN = false;
                    this.PART_BlockDuration.IsNaN = false;

                    this.currSelectionRangeData = targetData;
                }
                else
                {
                    TimeRangeData targetData = nodes.FirstOrDefault().GetTimeRangeData();

                    double start = 0;
                    double duration = 0;
                    bool hasStart = XNode.TryGetSameRangeStart(nodes, out start);
                    bool hasDuration = XNode.TryGetSameRangeDuration(nodes, out duration);

                    this.PART_BlockStartTime.Value = start;

                    this.PART_BlockDuration.Value = duration;

                    this.PART_BlockStartTime.IsNaN = !hasStart;
                    this.PART_BlockDuration.IsNaN = !hasDuration;

                    this.currSelectionRangeData = targetData;
                }
            }
        }

        if (!valid)
        {
            this.PART_BlockStartTime.Value = 0;

            this.PART_BlockDuration.Value = 0;

            this.PART_BlockStartTime.IsNaN = true;
            this.PART_BlockDuration.IsNaN = true;

            SetTriggerTypeComboBoxSelectedIndex(-1);
        }
    }

    #endregion 方法

    /// <summary>
    /// Presentation-level start: PowerPoint's selection events reach the panel (shapes selected on
    /// the slide select their effects; another slide rebinds the panel).
    /// </summary>
    private void TimelineWindow_Extend(BaseMacroArguments args)
    {
        args.Application.WindowSelectionChange += this.Slide_OnSelectionChanged_Core;
        args.Application.SlideSelectionChanged += this.Slide_OnViewChanged;
    }

    private void TimelineWindow_init(BaseMacroArguments args)
    {
        // Binds the panel to the first slide of the current selection.
        TimelineWindow_ReboundToNewSource(args.SlideRange.First());
    }

    private void Slide_OnSelectionChanged_Core(Microsoft.Office.Interop.PowerPoint.Selection c)
    {
        // Ignored when the active presentation differs from the one this panel belongs to.
        if (this.CustomBinding_Page.PresName != PresURL.CreateSlideURL().PresName) return;

        this.currSelectionRangeData = null;

        if (this.currSequence == null) return;

        // 添加形状到选中元素的动画
        if (c.Type == (Microsoft.Office.Interop.PowerPoint.PpSelectionType.ppSelectionShapes))
        {
            // Selecting shapes on the slide selects every effect that animates them, including
            // effects inside groups, which are selected by their own UID rather than their
            // group's.
            int[] shapeIds = c.ShapeRange.OfType<Microsoft.Office.Interop.PowerPoint.Shape>()
                .Select(s => s.Id)
                .ToArray();

            List<int> rangeOs = new List<int>();

            foreach (XNode outRange in this.currSequence.Nodes)
            {
                if (outRange is XEffect)
                {
                    XEffect xEffect = outRange as XEffect;
                    if (shapeIds.Contains(xEffect.ShapeID))
                        rangeOs.Add(outRange.UID);
                }
                else if (outRange is XGroup)
                {
                    XGroup xGroup = outRange as XGroup;

                    foreach (XEffect xEffect in xGroup.Children)
                    {
                        if (shapeIds.Contains(xEffect.ShapeID))
                            rangeOs.Add(xEffect.UID);
                    }
                }
            }

            this.PART_Panel.EffectRange = rangeOs.ToArray();

            this.PART_Panel.UpdateSelectionRangeData();

            this.PART_Panel.ScrollToEffectRange();
        }
        //取消选中
        else
        {
            // Any other selection type clears the panel selection.
            this.PART_Panel.EffectRange = null;

            this.PART_Panel.SelectionRangeData = null;
        }
    }

    private void Slide_OnViewChanged(Microsoft.Office.Interop.PowerPoint.SlideRange c)
    {
        if (this.CustomBinding_Page.PresName != PresURL.CreateSlideURL().PresName) return;

        // Starts the 200 ms timer whose handler reloads the panel from the slide.
        this.delaySaveInvoker.Start(DateTime.Now, null);
    }

    private void PART_OptionsButton_OnClick(object sender, RoutedEventArgs e)
    {
        int[] effectRangeArr = PART_Panel.EffectRange;

        if (this.currSequence == null) return;

        if (effectRangeArr == null) return;

        XNode[] nodes = this.currSequence.GetNodesGroupChildNotTogether(effectRangeArr);

        // Nodes are ordered by their position in the sequence before the dialog receives them.
        nodes = nodes.OrderBy(n => this.currSequence.GetNodeIndex(n)).ToArray();

        if (nodes.Length == 0) return;

        OptionUserControlDataContext context = new OptionUserControlDataContext(nodes);
        Visitor.RunMacroForSlide(delegate (BaseMacroArguments args)
        {
            Microsoft.Office.Interop.PowerPoint.Presentation presentation = args.ActivePresentation;
            Microsoft.Office.Interop.PowerPoint.Slide slide = args.SlideRange.First();
            Microsoft.Office.Interop.PowerPoint.Sequence sequence = slide.TimeLine.MainSequence;
            // Smoothing and bounce are read from PowerPoint as fractions and shown as percentages,
            // e.g. 0.25 becomes 25.
            float smoothStart = XNodeHelper.GetSequenceSmoothStart(sequence, nodes);
            float smoothEnd = XNodeHelper.GetSequenceSmoothEnd(sequence, nodes);
            float bounce = XNodeHelper.GetSequenceBounce(sequence, nodes);

            context.SmoothStartValue = (smoothStart * 100);
            context.SmoothEndValue = (smoothEnd * 100);
            context.BounceEndValue = (bounce * 100);
        });
        // The delay tab starts from the earliest selected start and the stored delta duration.
        context.DelayDeltaTimeFrom = nodes.Min(n => n.GetTimeRangeData().Start);
        context.DelayDeltaTimeDelta = AnImDomain.Instance.TempData.TempTimelineDeltaStartDuration;
        context.DefaultStartPoint = nodes.Min(n => n.GetTimeRangeData().Start);
        context.XInteractivePanel = PART_Panel;
        EffectOptionUserControl control = new EffectOptionUserControl(context);
        // With a single node the delay tab is hidden.
        if (context.Nodes.Length == 1) control.SetDelayTabControlVisibility(false);

        bool? b = WindowService.CreateDialog(control, true, null, null);
        // OK applies the dialog's changes, syncs them into the PowerPoint sequence and updates the
        // cache; cancel calls Rebase on the context and refreshes the selection block.
        if (b == true)
        {
            Visitor.RunMacroForSlide(delegate (BaseMacroArguments args)
            {
                Microsoft.Office.Interop.PowerPoint.Presentation presentation = args.ActivePresentation;
                Microsoft.Office.Interop.PowerPoint.Slide slide = args.SlideRange.First();
                Microsoft.Office.Interop.PowerPoint.Sequence sequence = slide.TimeLine.MainSequence;
                context.ApplyBeforeSync();
                context.SyncToSequence(sequence);
                this.SaveToShapes(presentation, slide, this.currSequence, false);
            });

            this.PART_Panel.UpdateSelectionRangeData();
        }
        else
        {
            context.Rebase();
            PART_Panel.UpdateSelectionRangeData();
        }
    }

    #region ContextMenu

    /// <summary>
    /// 设置为点击触发并保存。
    /// </summary>
    private void TimelineInstructional_Clicktrigger(BaseMacroArguments args)
    {
        Microsoft.Office.Interop.PowerPoint.Presentation presentation = args.ActivePresentation;
        Microsoft.Office.Interop.PowerPoint.Slide slide = args.SlideRange.First();
        Microsoft.Office.Interop.PowerPoint.Sequence sequence = slide.TimeLine.MainSequence;
        // Triggers are written into PowerPoint directly, so the save that follows only refreshes
        // the cache.
        this.BindCurrentSequenceToSlide(slide.TimeLine.MainSequence, this.currSequence);

        this.PART_Panel.UpdateInformations();

        this.SaveToShapes(presentation, slide, this.currSequence, false);
    }

    /// <summary>
    /// 设置为自动触发并保存。
    /// </summary>
    private void TimelineInstructional_AutoTrigger(BaseMacroArguments args)
    {
        Microsoft.Office.Interop.PowerPoint.Presentation presentation = args.ActivePresentation;

        Microsoft.Office.Interop.PowerPoint.Slide slide = args.SlideRange.First();

        Microsoft.Office.Interop.PowerPoint.Sequence sequence = slide.TimeLine.MainSequence;

        // Same flow as the click trigger, with every selected effect set to run with the previous
        // one.
        AntiBindCurrentSequenceToSlide(slide.TimeLine.MainSequence, this.currSequence);
        this.PART_Panel.UpdateInformations();
        this.SaveToShapes(presentation, slide, this.currSequence, false);
    }

    private void ShapeGatherButton_OnClick(BaseMacroArguments args)
    {
        Microsoft.Office.Interop.PowerPoint.Presentation presentation = args.Application.ActivePresentation;
        Microsoft.Office.Interop.PowerPoint.Slide slide = args.SlideRange.First();
        IEnumerable<Microsoft.Office.Interop.PowerPoint.Shape> shapes = args.ShapeRange;

        // The selected shapes' ids go to GatherByShape, and only the cache is refreshed
        // afterwards.
        int[] ids = args.ShapeRange.Select(sp => sp.Id).ToArray();
        this.currSequence.GatherByShape(ids);

        this.SaveToShapes(presentation, slide, this.currSequence, false);
    }

    private void AutoGroupShapeButton_OnClick(BaseMacroArguments args)
    {
        Microsoft.Office.Interop.PowerPoint.Slide slide = args.SlideRange.First();

        Microsoft.Office.Interop.PowerPoint.Sequence sequence = slide.TimeLine.MainSequence;

        Dictionary<int, string> shapeDic = new Dictionary<int, string>();
        // The selected shape ids and a name lookup for every shape on the slide are passed to
        // MakeAutoGroup.
        int[] keys = args.ShapeRange.Select(n => n.Id).ToArray();

        foreach (Microsoft.Office.Interop.PowerPoint.Shape item in slide.Shapes.OfType<Microsoft.Office.Interop.PowerPoint.Shape>())
        {
            shapeDic.Add(item.Id, item.Name);
        }

        this.currSequence.MakeAutoGroup(keys, shapeDic);
    }

    private void ResortSequence(BaseMacroArguments args)
    {
        Microsoft.Office.Interop.PowerPoint.Slide slide = args.SlideRange.First();

        Microsoft.Office.Interop.PowerPoint.Sequence sequence = slide.TimeLine.MainSequence;

        // Reorders the slide's main sequence to follow currSequence.
        XNodeHelper.ResortSequence(sequence, this.currSequence);
    }

    private void TimelineWindow_ReloadSelection(BaseMacroArguments args)
    {
        Microsoft.Office.Interop.PowerPoint.Presentation presentation = args.Application.ActivePresentation;
        Microsoft.Office.Interop.PowerPoint.Slide slide = args.SlideRange.First();
        // ForceReback rebuilds the model for the slide, and the cache is updated without writing
        // shapes.
        this.TimelineWindow_ForceReboundToNewSource(slide);
        this.SaveToShapes(presentation, slide, this.currSequence, false);
    }

    private void LoadingTimelineInfo(TimelineInfo timelineInfo)
    {
        double viewStart = timelineInfo.ViewTimeRangeDataStart;
        double viewEnd = timelineInfo.ViewTimeRangeDataEnd;

        // A stored view range containing NaN falls back to 0–5 s.
        if (double.IsNaN(viewStart) || double.IsNaN(viewEnd))
        {
            viewStart = 0;
            viewEnd = 5;
        }

        this.PART_Panel.ViewRangeData = new TimeRangeData(viewStart, viewEnd);

        // Wallpaper and preview images are loaded only if their files still exist.
        if (File.Exists(timelineInfo.WallpaperPath))
        {
            this.PART_Panel.LoadWallpaper(new Uri(timelineInfo.WallpaperPath));
        }

        if (File.Exists(timelineInfo.PreviewPath))
        {
            this.PART_PreviewImage_RefreshSource(timelineInfo.PreviewPath);
        }

        this.PART_Panel.SetWallpaperOpacity(timelineInfo.WallpaperOpacity);
        // Preview opacity is stored as a percentage: 60 becomes 0.6.
        this.PART_PreviewButton.Opacity = timelineInfo.PreviewButtonOpacity / 100d;
        // The time-bar color is stored as text and parsed into a brush.
        this.PART_Panel.SetTickAreaBackground(SolidColorBrushHelper.FromCoreColor(IxtaVan.Core.Color.Parse(timelineInfo.TimeBarColor)));
        this.PART_Panel.SetTickAreaOpacity(timelineInfo.TimeBarOpacity);
        this.PART_Panel.SetBackgroundInformationBorderBrush(Brushes.White);
        this.PART_Panel.SetBackgroundInformationBorderOpacity(timelineInfo.InformationPanelOpacity);
        this.PART_Panel.SetInformationPanelSplitterLocked(timelineInfo.InformationPanelWidthLocked);
        this.PART_Panel.InformationAreaWidth = timelineInfo.InformationPanelWidth;
        this.PART_PreviewImage.Stretch = timelineInfo.PreviewStretch;
    }

    private void SaveViewInfo(LiteDatabase db)
    {
        var col = db.GetCollection<TimelineInfo>();
        TimelineInfo timelineInfo = col.Query().FirstOrDefault();
        if (timelineInfo == null)
        {
            timelineInfo = new TimelineInfo();
        }

        timelineInfo.ViewTimeRangeDataStart = this.PART_Panel.ViewRangeData.Start;
        timelineInfo.ViewTimeRangeDataEnd = this.PART_Panel.ViewRangeData.End;
        timelineInfo.InformationPanelWidth = this.PART_Panel.InformationAreaWidth;
        col.Upsert(timelineInfo);
    }

    private void TimelineWindow_DataChanged(TimelineS2ConfigDialogDataContext c)
    {
        // Applies only the settings the dialog marked as changed; a changed wallpaper or preview
        // path that does not point to an existing file clears that image instead.
        if (c.WallpaperPath.IsChanged)
        {
            if (File.Exists(c.WallpaperPath.Value))
            {
                this.PART_Panel.LoadWallpaper(new Uri(c.WallpaperPath.Value));
            }
            else
            {
                this.PART_Panel.ClearWallpaper();
            }
        }

        if (c.PreviewPath.IsChanged)
        {
            if (File.Exists(c.PreviewPath.Value))
            {
                this.PART_PreviewImage_RefreshSource(c.PreviewPath.Value);
            }
            else
            {
                this.PART_PreviewImage_RefreshSource(null);
            }
        }

        if (c.WallpaperOpacity.IsChanged)
        {
            this.PART_Panel.SetWallpaperOpacity(c.WallpaperOpacity.Value);
        }

        if (c.PreviewButtonOpacity.IsChanged)
        {
            this.PART_PreviewButton.Opacity = c.PreviewButtonOpacity.Value / 100d;
        }

        if (c.TimeBarColor.IsChanged)
        {
            this.PART_Panel.SetTickAreaBackground(SolidColorBrushHelper.FromCoreColor(c.TimeBarColor.Value));
        }

        if (c.TimeBarOpacity.IsChanged)
        {
            this.PART_Panel.SetTickAreaOpacity(c.TimeBarOpacity.Value);
        }

        if (c.InformationPanelOpacity.IsChanged)
        {
            this.PART_Panel.SetBackgroundInformationBorderOpacity(c.InformationPanelOpacity.Value);
        }

        if (c.InformationPanelWidthLocked.IsChanged)
        {
            this.PART_Panel.SetInformationPanelSplitterLocked(c.InformationPanelWidthLocked.Value);
        }

        if (c.InformationPanelWidth.IsChanged)
        {
            this.PART_Panel.InformationAreaWidth = c.InformationPanelWidth.Value;
        }

        if (c.PreviewStretch.IsChanged)
        {
            this.PART_PreviewImage.Stretch = c.PreviewStretch.Value;
        }

        // One arrange pass afterwards redraws the panel with all applied settings.
        this.PART_Panel.InvalidateArrange();
    }

    private void PART_PreviewImage_RefreshSource(string path)
    {
        // Only one of Source and the animated source is set at a time: GIFs go through
        // WpfAnimatedGif so they play, other images through Source, and an empty path clears both.
        if (string.IsNullOrWhiteSpace(path))
        {
            PART_PreviewImage.Source = null;

            WpfAnimatedGif.ImageBehavior.SetAnimatedSource(PART_PreviewImage, null);

            return;
        }

        if (path.EndsWith(".gif", StringComparison.OrdinalIgnoreCase))
        {
            PART_PreviewImage.Source = null;

            WpfAnimatedGif.ImageBehavior.SetAnimatedSource(PART_PreviewImage, ImageHelper.CreateImageSource(path, ImageQuality.Max));
        }
        else
        {
            WpfAnimatedGif.ImageBehavior.SetAnimatedSource(PART_PreviewImage, null);

            PART_PreviewImage.Source = ImageHelper.CreateImageSource(path, ImageQuality.Max);
        }
    }

    private void PART_PreviewImage_Clean()
    {
        WpfAnimatedGif.ImageBehavior.SetAnimatedSource(PART_PreviewImage, null);

        PART_PreviewImage.Source = null;
    }

    private void TimelineWindow_ReboundToNewSource(Microsoft.Office.Interop.PowerPoint.Slide slide)
    {
        // 当前是否可以操作
        if (slide == null)
        {
            // Without a slide the panel shows an empty sequence and currSequence becomes null,
            // which makes most handlers return early.
            XSequence sequence = new XSequence();

            this.currSequence = null;

            PART_Panel.LoadSequence(sequence);
        }
        else
        {
            // Markers are reloaded from the slide before the animations.
            IEnumerable<Tag> tags = TagResolver.GetTag(slide);

            PART_Panel.ClearTag();

            foreach (Tag item in tags)
            {
                PART_Panel.AddTag(item.Tick, item.Content);
            }

            Microsoft.Office.Interop.PowerPoint.Sequence mainSequence = slide.TimeLine.MainSequence;

            XSequence result = GetSequenceFromSlide(slide);

            // TimelineCore.Reback receives the cache, the slide and the cached model, and its
            // result becomes the model the panel shows.
            result = TimelineCore.Reback(AnImDomain.Instance.TempData.XSequenceCache, slide, result);

            PART_Panel.LoadSequence(result);

            this.currSequence = result;

            // The previous selection block is cleared with the new model.
            PART_Panel.SelectionRangeData = null;
        }
    }

    private void TimelineWindow_ForceReboundToNewSource(Microsoft.Office.Interop.PowerPoint.Slide slide)
    {
        IEnumerable<Tag> tags = TagResolver.GetTag(slide);

        PART_Panel.ClearTag();

        foreach (Tag item in tags)
        {
            PART_Panel.AddTag(item.Tick, item.Content);
        }

        // 当前是否可以操作
        if (slide == null)
        {
            XSequence sequence = new XSequence();

            this.currSequence = null;

            PART_Panel.LoadSequence(sequence);
        }
        else
        {
            XSequence result = GetSequenceFromSlide(slide);

            // Same as the plain reload, but through ForceReback.
            result = TimelineCore.ForceReback(AnImDomain.Instance.TempData.XSequenceCache, slide, result);

            PART_Panel.LoadSequence(result);

            this.currSequence = result;

            PART_Panel.SelectionRangeData = null;
        }
    }

    /// <summary>
    /// 重新载入当前页面并保存。
    /// </summary>
    private void TimelineS2_Refresh(BaseMacroArguments args)
    {
        Microsoft.Office.Interop.PowerPoint.Presentation presentation = args.Application.ActivePresentation;

        Microsoft.Office.Interop.PowerPoint.Slide slide = args.SlideRange.First();

        // Reloads the model for the slide and refreshes the cache without writing shapes.
        TimelineWindow_ReboundToNewSource(slide);

        SaveToShapes(presentation, slide, this.currSequence, false);
    }

    private void TimelineInstructional_PreviewRange(BaseMacroArguments args)
    {
        // Runs PowerPoint's AnimationPreview command before refreshing the cache.
        args.Application.CommandBars.ExecuteMso("AnimationPreview");

        Microsoft.Office.Interop.PowerPoint.Presentation presentation = args.ActivePresentation;

        Microsoft.Office.Interop.PowerPoint.Slide slide = args.SlideRange.First();

        Microsoft.Office.Interop.PowerPoint.Sequence sequence = slide.TimeLine.MainSequence;
        int animCount = sequence.Count;

        this.SaveToShapes(presentation, slide, this.currSequence, false);
    }

    #endregion ContextMenu
}
