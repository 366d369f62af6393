/*
 * Ribbon commands that select, move, hide and snapshot shapes on the current slide from the active
 * window. Most commands show a full-screen mask window where the user drags a rectangle or clicks,
 * then run a PowerPoint macro through Visitor on the active slide or selection. The dragged
 * rectangle is in screen terms, so it is converted before it is compared with shape bounds: to
 * slide coordinates through a session mask or ShapeToScreenHelper, or to screen pixels for the
 * hide command. The selection modes share one pattern: record the current selection if needed,
 * clear it, then re-select shapes one by one with Select(msoFalse), which adds to the selection.
 * The blur and crop commands export the slide to a temporary PNG and fill a new rectangle with it,
 * cropped so that it lines up with the slide beneath.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Forms;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;

using TorriTro.OneScreen;

using IxtaVan.Core;
using IxtaVan.Core.Model;
using IxtaVan.Core.PPTNative;
using IxtaVan.Core.Utils;
using IxtaVan.Desktop.GhostWindows;
using IxtaVan.Desktop.Helper;
using IxtaVan.Desktop.Models;
using IxtaVan.Desktop.OneScreen;
using IxtaVan.Desktop.Resources;
using IxtaVan.Desktop.Ribbon.Attributes;
using IxtaVan.Desktop.Service;
using IxtaVan.Desktop.UI.Mask;
using IxtaVan.Desktop.Win32API;
using IxtaVan.Desktop.Windows.OneScreen;

using MonitorLayout;
using MonitorSupport;
using PowerPointShapeMask;

namespace IxtaVan.Desktop.Ribbon.CommandInstances
{
    /// <summary>
    /// 参考标签组
    /// </summary>
    [Order(5)]
    [ID("ReferenceGroup")]
    [LabelAttribute("参考", "参考描述。")]
    public class ReferenceGroup
    {
        #region 按钮

        /// <summary>
        /// 调用屏吸功能
        /// </summary>
        [Order(2)]
        [ID("OpenAdsorb")]
        [LabelAttribute("参考吸附", "空")]
        [IsHidden]
        [IsLargeIcon]
        public void OpenAdsorb()
        {
            // The panel gets the selected shapes and returns a start and an end point. Only the
            // first shape of the selection is moved, by their difference; for example, start
            // (100,40) and end (130,25) move it 30 right and 15 up.
            Visitor.RunMacroForShape((args) =>
            {
                // Needs at least two selected shapes; with one or none, no panel is shown.
                if (args.ShapeRange.Count() <= 1) return;

                var nWin = args.Application.ActiveWindow;

                AbsorbShapeSelectionPanel absorbPanel = new AbsorbShapeSelectionPanel(args.ShapeRange);
                var rst = WindowService.ShowMaskWindow(absorbPanel, out var _);
                // Any result other than true, such as a cancelled or closed panel, leaves every
                // shape where it was.
                if (rst != true) return;

                double deltaX = absorbPanel.EndPoint.X - absorbPanel.StartPoint.X;
                double deltaY = absorbPanel.EndPoint.Y - absorbPanel.StartPoint.Y;

                var qShape = args.ShapeRange.First();

                qShape.IncrementLeft((float)deltaX);
                qShape.IncrementTop((float)deltaY);
            });
        }

        /// <summary>
        /// 框选参考选择
        /// </summary>
        [LabelAttribute("参考选择", "参考选择")]
        [ID("OpenRectSelection")]
        [Order(10)]
        [HasParent("OpenAdSelection")]
        public void OpenSelection()
        {
            // Declared outside the macro lambdas so that values assigned inside them can be read
            // after the macro returns.
            MonitorInfo monitorInfo = null;
            SessionMaskConnector sessionMask = null;

            // 请求屏幕矩形
            RectangleSelectionPowerPointMask mask = new RectangleSelectionPowerPointMask();
            mask.AllowOtherCommand = true;
            var rst = WindowService.ShowMaskWindow(mask, out var _);
            if (rst != true) return;

            // The drag rectangle is in the mask's screen terms; it is converted to canvas
            // coordinates further down, before any shape comparison.
            Rect rect = mask.GetMouseDragSelection();

            monitorInfo = mask.GetMonitorInfo();

            // Without monitor information the rectangle cannot be converted, so the command logs
            // and stops.
            if (monitorInfo == null)
            {
                Logger.Error("ReferenceGroup.OpenSelection: type RectangleSelectionPowerPointMask.GetMonitorInfo() => monitorInfo is null");
                return;
            }

            sessionMask = null;
            // 获取沉淀句柄
            Visitor.RunMacroForPresentation((args) =>
            {
                // 一定要这里切换焦点，禁止去掉
                args.Application.ActiveWindow.Panes[2].Activate();
                // The session mask is built inside the macro because it needs the Application
                // object. If the macro does not run, sessionMask stays null and the check below
                // ends the command.
                sessionMask = MonitorExtensionMethods.ToSessionMask(monitorInfo, args.Application);

            });

            if (sessionMask == null)
            {
                Logger.Error("ReferenceGroup.OpenSelection: sessionMask is null");
                return;
            }
            // 框选矩形转图形矩形
            Logger.Trace($"ReferenceGroup.OpenSelection: before TranslateToCanvasR rect {rect} ");
            // Maps the screen rectangle into the coordinates that IsInsideRect compares against
            // RectInfo bounds.
            rect = sessionMask.TranslateToCanvasR(rect);
            Logger.Trace($"ReferenceGroup.OpenSelection: after  TranslateToCanvasR rect {rect} ");

            // 切换选择模式
            switch (mask.SelectionMode)
            {
                // Each mode runs its own macro. A mode that is not listed matches no case, so the
                // selection stays as it is.
                case RectangleSelectionEnum.RegularMode:
                    RegularMode(rect);
                    break;
                case RectangleSelectionEnum.DeleteMode:
                    DeleteMode(rect);
                    break;
                case RectangleSelectionEnum.AdditionMode:
                    AdditionMode(rect);
                    break;
                case RectangleSelectionEnum.IntersectMode:
                    IntersectMode(rect);
                    break;
                case RectangleSelectionEnum.ReverseMode:
                    ReverseMode(rect);
                    break;
            }
        }

        /// <summary>
        /// 高级参考选择
        /// </summary>
        [LabelAttribute("A参考选择", "A参考选择")]
        [Toggle]
        [ID("OpenAdSelection")]
        [IsLargeIcon]
        [Order(11)]
        public void OpenAdSelection()
        {
            // Filled inside the slide macro. They stay null when the macro does not run or when
            // the shape limit below returns early.
            string[] names = null;
            RectInfo[] rectInfos = null;

            Visitor.RunMacroForSlide((args) =>
            {
                var nWin = args.Application.ActiveWindow;
                nWin.Panes[2].Activate();
                var mSlide = args.SlideRange.First();
                var mShapes = mSlide.Shapes;
                // When no file exists at FileIndex.GaldemexVIPPath, a slide with more than 300
                // shapes returns here. The arrays then stay null and the null checks below end the
                // command before any mask is shown.
                if (File.Exists(FileIndex.GaldemexVIPPath) == false)
                {
                    if (mShapes.Count > 300) return;
                }

                List<RectInfo> rectangleInfos = new List<RectInfo>();
                List<string> shapeNames = new List<string>();

                // Shapes is 1-based, so Shapes[i] lands at array position i-1. That zero-based
                // order is what the click modes later use as shape indexes; for example, Shapes[3]
                // is index 2.
                for (int i = 1; i <= mShapes.Count; i++)
                {
                    var rectf = new RectInfo(mShapes[i]);

                    rectangleInfos.Add(rectf);
                    shapeNames.Add(mShapes[i].Name);
                }

                rectInfos = rectangleInfos.ToArray();
                names = shapeNames.ToArray();
            });


            // 请求屏幕矩形
            AdvanceRectangleSelectionPowerPointMask mask = new AdvanceRectangleSelectionPowerPointMask();


            // Reached with null arrays after the early return above; the mask object created just
            // before is then not shown.
            if (rectInfos == null) return;
            if (names == null) return;

            // The mask gets every shape's rectangle and name, in slide order, before it opens, so
            // the user can click shapes inside it.
            mask.LoadRectInfos(rectInfos, names);

            var rst = WindowService.ShowMaskWindow(mask, out var _);
            if (rst != true) return;
            Rect rect = mask.GetMouseDragSelection();

            MonitorInfo monitorInfo = mask.GetMonitorInfo();

            if (monitorInfo == null)
            {
                Logger.Error("ReferenceGroup.OpenAdSelection: type RectangleSelectionPowerPointMask.GetMonitorInfo() => monitorInfo is null");
                return;
            }

            SessionMaskConnector sessionMask = null;
            Visitor.RunMacroForPresentation((args) =>
            {
                // 一定要这里切换焦点，禁止去掉
                args.Application.ActiveWindow.Panes[2].Activate();
                sessionMask = MonitorExtensionMethods.ToSessionMask(monitorInfo, args.Application);
            });

            if (sessionMask == null)
            {
                Logger.Error("ReferenceGroup.OpenAdSelection: sessionMask is null");
                return;
            }

            // 框选矩形转图形矩形
            Logger.Trace($"ReferenceGroup.OpenAdSelection: before TranslateToCanvasR rect {rect} ");
            rect = sessionMask.TranslateToCanvasR(rect);
            Logger.Trace($"ReferenceGroup.OpenAdSelection: after  TranslateToCanvasR rect {rect} ");
            // 切换选择模式
            if (mask.TriggerMode == RectangleSelectionTriggerModeEnum.Rect)
            {
                // The rectangle trigger uses the same five modes as OpenSelection.
                switch (mask.SelectionMode)
                {
                    case RectangleSelectionEnum.RegularMode:
                        RegularMode(rect);
                        break;
                    case RectangleSelectionEnum.DeleteMode:
                        DeleteMode(rect);
                        break;
                    case RectangleSelectionEnum.AdditionMode:
                        AdditionMode(rect);
                        break;
                    case RectangleSelectionEnum.IntersectMode:
                        IntersectMode(rect);
                        break;
                    case RectangleSelectionEnum.ReverseMode:
                        ReverseMode(rect);
                        break;
                }
            }
            else if (mask.TriggerMode == RectangleSelectionTriggerModeEnum.Click)
            {
                // In click mode, SelectedIndexsDefault is a list of zero-based shape indexes,
                // while SelectedItem is a position within that list, not a shape index. Example:
                // list [4,7,9] with SelectedItem 1 resolves to shape index 7, the eighth shape.
                // The rectangle converted above is not used on this path.
                var selectInedxes = mask.SelectedIndexsDefault;
                if (selectInedxes == null) return;
                int selectedInedx = mask.SelectedItem;
                switch (mask.ClickSelectionMode)
                {
                    case ClickSelectionEnum.SingleAdditionMode:
                        AdSingleAdditionMode(selectInedxes, selectedInedx);
                        break;
                    case ClickSelectionEnum.RangeAdditionMode:
                        AdRangeAdditionMode(selectInedxes);
                        break;
                    case ClickSelectionEnum.SingleReverseMode:
                        AdSingleReverseMode(selectInedxes, selectedInedx);
                        break;
                    case ClickSelectionEnum.RangeReverseMode:
                        AdRangeReverseMode(selectInedxes);
                        break;
                }
            }
        }

        /// <summary>
        /// 范围反选
        /// </summary>
        void AdRangeReverseMode(IEnumerable<int> selectInedxes)
        {
            // Keeps only the previously selected visible shapes whose index is not in the list.
            // Example: shapes at indexes 1, 3 and 5 selected with list [3] leaves 1 and 5
            // selected.
            Visitor.RunMacroForShape((args) =>
            {
                var mApp = args.Application;
                var mSlide = args.SlideRange.First();
                var mShapes = mSlide.Shapes;
                var shapeRange = args.ShapeRange;

                var nWin = mApp.ActiveWindow;

                // The ids are captured first because the selection is cleared right after.
                HashSet<int> selectShapeIds = new HashSet<int>();
                foreach (Microsoft.Office.Interop.PowerPoint.Shape item in shapeRange)
                {
                    selectShapeIds.Add(item.Id);
                }

                // Clears the selection and activates the slide pane before shapes are selected one
                // by one.
                nWin.Selection.Unselect();
                mSlide.Select();
                nWin.Panes[2].Activate();


                // Starts at -1 and is increased before any skip. It therefore equals the shape's
                // zero-based position in Shapes, even for hidden shapes, which matches the order
                // collected in OpenAdSelection.
                int index = -1;
                foreach (Microsoft.Office.Interop.PowerPoint.Shape item in mShapes)
                {
                    index++;
                    if (item.Visible == MsoTriState.msoFalse) continue;
                    if (!selectShapeIds.Contains(item.Id)) continue;
                    if (selectInedxes.Contains(index)) continue;

                    item.Select(MsoTriState.msoFalse);
                }
            });
        }

        /// <summary>
        /// 单个反选
        /// </summary>
        void AdSingleReverseMode(IEnumerable<int> selectInedxes, int selectedInedx)
        {
            // Re-selects every previously selected visible shape except the one shape the clicked
            // list entry points to.
            Visitor.RunMacroForShape((args) =>
            {
                var mApp = args.Application;
                var mSlide = args.SlideRange.First();
                var mShapes = mSlide.Shapes;
                var shapeRange = args.ShapeRange;

                var nWin = mApp.ActiveWindow;

                HashSet<int> selectShapeIds = new HashSet<int>();
                foreach (Microsoft.Office.Interop.PowerPoint.Shape item in shapeRange)
                {
                    selectShapeIds.Add(item.Id);
                }

                nWin.Selection.Unselect();
                mSlide.Select();
                nWin.Panes[2].Activate();


                // ElementAtOrDefault returns 0 when selectedInedx is outside the list, which then
                // resolves to the first shape on the slide.
                int index = selectInedxes.ElementAtOrDefault(selectedInedx);

                var shape = mShapes.OfType<Microsoft.Office.Interop.PowerPoint.Shape>().ElementAtOrDefault(index);

                int shapeId = shape.Id;

                // Compares by Id rather than by position, so the clicked shape is left out however
                // the loop reaches it.
                foreach (Microsoft.Office.Interop.PowerPoint.Shape item in mShapes)
                {
                    if (item.Visible == MsoTriState.msoFalse) continue;
                    if (!selectShapeIds.Contains(item.Id)) continue;
                    if (item.Id == shapeId) continue;

                    item.Select(MsoTriState.msoFalse);
                }
            });
        }

        /// <summary>
        /// 范围添加
        /// </summary>
        private void AdRangeAdditionMode(IEnumerable<int> selectInedxes)
        {
            // Starts from an empty selection and selects every shape whose zero-based index
            // appears in the list. The Contains call scans the list once per shape, so the cost
            // grows with the number of shapes times the list length.
            Visitor.RunMacroForSlide((args) =>
            {
                var mApp = args.Application;
                var mSlide = args.SlideRange.First();
                var mShapes = mSlide.Shapes;

                var nWin = mApp.ActiveWindow;
                nWin.Selection.Unselect();
                mSlide.Select();
                nWin.Panes[2].Activate();

                int index = -1;

                foreach (var item in mShapes.OfType<Microsoft.Office.Interop.PowerPoint.Shape>())
                {
                    index++;
                    if (selectInedxes.Contains(index))
                        item.Select(MsoTriState.msoFalse);
                }

            });
        }

        /// <summary>
        /// 单个添加选
        /// </summary>
        private void AdSingleAdditionMode(IEnumerable<int> selectInedxes, int selectedInedx)
        {
            // Resolves the clicked list position to a shape index the same way as
            // AdSingleReverseMode, then selects that single shape.
            Visitor.RunMacroForSlide((args) =>
            {
                var mApp = args.Application;
                var mSlide = args.SlideRange.First();
                var mShapes = mSlide.Shapes;

                var nWin = mApp.ActiveWindow;
                nWin.Selection.Unselect();
                mSlide.Select();
                nWin.Panes[2].Activate();


                int index = selectInedxes.ElementAtOrDefault(selectedInedx);

                var shape = mShapes.OfType<Microsoft.Office.Interop.PowerPoint.Shape>().ElementAtOrDefault(index);

                // An index past the last shape gives null, and the command then does nothing.
                if (shape == null) return;

                // msoTrue replaces the selection, so this shape ends up as the only one selected.
                shape.Select(MsoTriState.msoTrue);
            });
        }

        /// <summary>
        /// 反向选择（包含反选）比如原来选中的 10 8 三个，框选了7814，则选中的有 7456
        /// </summary>
        private void ReverseMode(Rect rect)
        {
            // Records the current selection, clears it, then re-selects visible shapes so that
            // previously selected shapes outside the rectangle stay selected and shapes fully
            // inside the rectangle have their selection toggled.
            Visitor.RunMacroForShape((args) =>
            {
                var mApp = args.Application;
                var mSlide = args.SlideRange.First();
                var mShapes = mSlide.Shapes;
                var shapeRange = args.ShapeRange;

                var nWin = mApp.ActiveWindow;

                HashSet<int> selectShapeIds = new HashSet<int>();
                foreach (Microsoft.Office.Interop.PowerPoint.Shape item in shapeRange)
                {
                    selectShapeIds.Add(item.Id);
                }

                nWin.Selection.Unselect();
                mSlide.Select();
                nWin.Panes[2].Activate();


                foreach (Microsoft.Office.Interop.PowerPoint.Shape item in mShapes)
                {
                    if (item.Visible == MsoTriState.msoFalse) continue;
                    // Previously selected shapes are kept outside the rectangle and toggled
                    // inside it.
                    bool wasSelected = selectShapeIds.Contains(item.Id);


                    var shapeRect = new RectInfo(item);

                    if (IsInsideRect(rect, shapeRect) != wasSelected)
                    {
                        item.Select(MsoTriState.msoFalse);
                    }
                }

            });
        }
        /// <summary>
        /// 叠加模式（选择范围内的图形，并叠加到默认范围内）
        /// </summary>
        private void AdditionMode(Rect rect)
        {
            // The selection is not cleared here, so each visible shape fully inside the rectangle
            // is added to whatever was already selected.
            Visitor.RunMacroForSlide((args) =>
            {
                var mApp = args.Application;
                var mSlide = args.SlideRange.First();
                var mShapes = mSlide.Shapes;

                var nWin = mApp.ActiveWindow;
                mSlide.Select();
                nWin.Panes[2].Activate();


                foreach (Microsoft.Office.Interop.PowerPoint.Shape item in mShapes)
                {
                    if (item.Visible == MsoTriState.msoFalse) continue;

                    var shapeRect = new RectInfo(item);

                    if (IsInsideRect(rect, shapeRect) == true)
                    {
                        item.Select(MsoTriState.msoFalse);
                    }
                }

            });
        }

        /// <summary>
        /// 交集（从原来默认选择的图形范围内，交集属于框选矩形内的图形）
        /// </summary>
        private void IntersectMode(Rect rect)
        {
            // Walks only the current selection, after clearing it and without a visibility
            // filter. It calls Select(msoFalse) on each selected shape whose bounds lie fully
            // inside the rectangle.
            Visitor.RunMacroForShape((args) =>
            {
                var mApp = args.Application;
                var mSlide = args.SlideRange.First();
                var shapeRange = args.ShapeRange;

                var nWin = mApp.ActiveWindow;
                nWin.Selection.Unselect();


                foreach (Microsoft.Office.Interop.PowerPoint.Shape item in shapeRange)
                {
                    var shapeRect = new RectInfo(item);

                    if (IsInsideRect(rect, shapeRect) == true)
                    {
                        item.Select(MsoTriState.msoFalse);
                    }
                }

            });
        }

        /// <summary>
        /// 删除模式（选择范围内的图形，并从默认范围内删除）
        /// </summary>
        void DeleteMode(Rect rect)
        {
            // Clears the selection, then re-selects the visible, previously selected shapes that
            // are not fully inside the rectangle. Example: A, B and C selected, with only B inside
            // the rectangle, leaves A and C. Hidden shapes in the old selection are dropped.
            Visitor.RunMacroForShape((args) =>
            {
                var mApp = args.Application;
                var mSlide = args.SlideRange.First();
                var shapeRange = args.ShapeRange;

                var nWin = mApp.ActiveWindow;
                nWin.Selection.Unselect();

                foreach (Microsoft.Office.Interop.PowerPoint.Shape item in shapeRange)
                {
                    if (item.Visible == MsoTriState.msoFalse) continue;

                    var shapeRect = new RectInfo(item);

                    if (IsInsideRect(rect, shapeRect) == false)
                    {
                        item.Select(MsoTriState.msoFalse);
                    }
                }
            });
        }

        /// <summary>
        /// 常规模式（选择范围内的图形）
        /// </summary>
        void RegularMode(Rect rect)
        {
            // Replaces the selection with the visible shapes that lie fully inside the rectangle.
            // Shapes that only partly overlap it are not selected.
            Visitor.RunMacroForSlide((args) =>
            {
                var mApp = args.Application;
                var mSlide = args.SlideRange.First();
                var mShapes = mSlide.Shapes;

                var nWin = mApp.ActiveWindow;
                nWin.Selection.Unselect();
                mSlide.Select();
                nWin.Panes[2].Activate();

                foreach (Microsoft.Office.Interop.PowerPoint.Shape item in mShapes)
                {
                    if (item.Visible == MsoTriState.msoFalse) continue;

                    var shapeRect = new RectInfo(item);

                    if (IsInsideRect(rect, shapeRect) == true)
                    {
                        item.Select(MsoTriState.msoFalse);
                    }
                }

            });
        }

        /// <summary>
        /// 矩阵是否为目标矩形的子矩阵
        /// </summary>
        private bool IsInsideRect(Rect rect, RectInfo item)
        {


            // Requires full containment, and touching edges count as inside. Example: rect from
            // (0,0) to (100,100) and bounds left 10, top 10, right 100, bottom 50 return true; a
            // right edge of 101 returns false.
            var shapeRect = item.GetBounds();

            if (shapeRect.Left < rect.Left) return false;
            if (shapeRect.Top < rect.Top) return false;
            if (shapeRect.Bottom > rect.Bottom) return false;
            if (shapeRect.Right > rect.Right) return false;

            return true;
        }

        /// <summary>
        /// 渲染调试
        /// </summary>
        [ID("OpenDebugMask")]
        [Order(11)]
        [LabelAttribute("渲染调试", "渲染调试")]
        public void OpenDebugMask()
        {
            // Takes the first selected shape and builds a session mask for the MonitorInfo
            // returned by MonitorLocator.GetMonitor(2). TimelineEnterLeaveMarkWindow then shows
            // the shape's rectangle through that mask, with the active window's handle.
            Visitor.RunMacroForShape((args) =>
            {
                var app = args.Application;
                var win = app.ActiveWindow;
                var sshape = args.ShapeRange.First();

                RectInfo shapeRect = new RectInfo(sshape);

                MonitorInfo monitorInfo = MonitorLocator.GetMonitor(2);

                SessionMaskConnector mask = MonitorExtensionMethods.ToSessionMask(monitorInfo, args.Application);

                RectInfo rectInfo = mask.TranslateToPhysicA(shapeRect);

                TimelineEnterLeaveMarkWindow.Instance.ShowRect(mask, shapeRect, win.HWND);
            });
        }

        /// <summary>
        /// 拖拽区域演示(测试)
        /// </summary>
        [Order(12)]
        [ID("OpenPictureClipDrag")]
        [LabelAttribute("拖拽裁剪", "拖拽裁剪")]
        public void OpenPictureClipDrag()
        {
            Visitor.RunMacroForShape((args) =>
            {
                var App = args.Application;
                var win = App.ActiveWindow;
                var sshape = args.ShapeRange.First();

                // The clip mask opens on the screen that holds the mouse pointer when the command
                // starts.
                int cur = ScreenHelper.GetScreenAtPoint(Win32Mouse.GetMousePoint());
                var window = new IxtaVan.Desktop.UI.Mask.DragClipAreaPowerPointMask(win, sshape, cur);
                var rst = WindowService.ShowMaskWindow(window, out var _);

                // SetLocation runs once the mask window has closed, whatever its result, and the
                // window is disposed right after.
                window.SetLocation();
                window.Dispose();

            });
        }

        /// <summary>
        /// 创建一个毛玻璃
        /// </summary>
        [Order(13)]
        [LabelAttribute("毛玻璃", "创建毛玻璃")]
        [ID("CreateBlurShape")]
        public void CreateBlurMask()
        {
            // Snapshots the slide into a new rectangle that covers the dragged area and shows
            // exactly the slide content beneath it, with a blur effect on the fill.
            RectangleSelectionPowerPointMask mask = new RectangleSelectionPowerPointMask();
            var rst = WindowService.ShowMaskWindow(mask, out var monitorIndex);
            if (rst != true) return;
            Rect rect = mask.GetMouseDragSelection();

            Visitor.RunMacroForSlide((args) =>
            {
                var App = args.Application;
                var mSlide = args.SlideRange.First();
                var mShapes = mSlide.Shapes;
                var win = App.ActiveWindow;
                // Converts the drag rectangle into slide coordinates, using the monitor index the
                // mask reported.
                Rect rectInScreen = ShapeToScreenHelper.TranslateToCanvasRect(win, rect, monitorIndex);

                // 由于指定导出尺寸会约束所有图形尺寸，包括框选区域，需要状态保存，导出为固定尺寸
                string cachedFilePath = FileIndex.TempSlideCachePath;
                FileSystemHelper.CreateFolder(Path.GetDirectoryName(cachedFilePath));
                float width = win.Presentation.PageSetup.SlideWidth;
                float height = win.Presentation.PageSetup.SlideHeight;

                // The export width and height equal the slide size in points, truncated to int, so
                // the image has one pixel per point.
                mSlide.Export(cachedFilePath, "png", (int)width, (int)height);
                // Clears the selection and activates the slide pane before the new shape is added.
                win.Selection.Unselect();
                mSlide.Select();
                win.Panes[2].Activate();

                float left = (float)rectInScreen.Left;
                float top = (float)rectInScreen.Top;
                float rWidth = (float)rectInScreen.Width;
                float rHeight = (float)rectInScreen.Height;

                // The new rectangle sits exactly over the dragged area.
                var pShape = mShapes.AddShape(MsoAutoShapeType.msoShapeRectangle, left, top, rWidth, rHeight);

                pShape.Fill.UserPicture(cachedFilePath);

                // 裁剪信息调整
                float slideX = width / 2;
                float slideY = height / 2;

                // Moves the picture's centre from the shape's centre to the slide's centre.
                // Example: on a 960-wide slide, a shape with left 100 and width 200 gives offsetX
                // = 480 - 100 - 100 = 280. The shape's centre is at 200, and 200 + 280 = 480.
                float offsetX = slideX - rWidth / 2 - left;
                float offsetY = slideY - rHeight / 2 - top;

                // The picture is sized to the whole slide in points, so one picture point matches
                // one slide point and the offsets above line the snapshot up with the slide.
                pShape.PictureFormat.Crop.PictureWidth = width;
                pShape.PictureFormat.Crop.PictureHeight = height;
                pShape.PictureFormat.Crop.PictureOffsetX = offsetX;
                pShape.PictureFormat.Crop.PictureOffsetY = offsetY;
                // 去掉描边
                pShape.Line.Visible = MsoTriState.msoFalse;


                // 毛玻璃
                pShape.Fill.PictureEffects.Insert(MsoPictureEffectType.msoEffectBlur);
            });


        }

        /// <summary>
        /// 页面切片
        /// </summary>
        [ID("CreateSlideCrop")]
        [Order(14)]
        [LabelAttribute("页面裁图", "页面裁图")]
        public void CreateSlideCrop()
        {
            // Same as CreateBlurMask, but without the blur, with a sharper export and with the new
            // shape selected at the end.
            RectangleSelectionPowerPointMask mask = new RectangleSelectionPowerPointMask();
            var rst = WindowService.ShowMaskWindow(mask, out var monitorIndex);
            if (rst != true) return;

            Rect rect = mask.GetMouseDragSelection();

            Visitor.RunMacroForSlide((args) =>
            {
                var App = args.Application;
                var mSlide = args.SlideRange.First();
                var mShapes = mSlide.Shapes;
                var win = App.ActiveWindow;

                Rect rectInScreen = ShapeToScreenHelper.TranslateToCanvasRect(win, rect, monitorIndex);

                // 由于指定导出尺寸会约束所有图形尺寸，包括框选区域，需要状态保存，导出为固定尺寸
                string cachedFilePath = FileIndex.TempSlideCachePath;
                FileSystemHelper.CreateFolder(Path.GetDirectoryName(cachedFilePath));
                // The int cast happens before the multiply in the export below. A 960.5-point
                // width becomes 960 * 4 = 3840 pixels. The crop works in points, so the alignment
                // does not depend on the pixel count.
                float width = win.Presentation.PageSetup.SlideWidth;
                float height = win.Presentation.PageSetup.SlideHeight;

                // 4倍清晰导出
                mSlide.Export(cachedFilePath, "png", (int)width * 4, (int)height * 4);
                win.Selection.Unselect();
                mSlide.Select();
                win.Panes[2].Activate();

                float left = (float)rectInScreen.Left;
                float top = (float)rectInScreen.Top;
                float rWidth = (float)rectInScreen.Width;
                float rHeight = (float)rectInScreen.Height;

                var pShape = mShapes.AddShape(MsoAutoShapeType.msoShapeRectangle, left, top, rWidth, rHeight);

                pShape.Fill.UserPicture(cachedFilePath);

                // 裁剪信息调整
                float slideX = width / 2;
                float slideY = height / 2;

                float offsetX = slideX - rWidth / 2 - left;
                float offsetY = slideY - rHeight / 2 - top;

                // Same placement as in CreateBlurMask: the full-slide picture is shifted so that
                // the shape shows the slide area beneath it.
                pShape.PictureFormat.Crop.PictureWidth = width;
                pShape.PictureFormat.Crop.PictureHeight = height;
                pShape.PictureFormat.Crop.PictureOffsetX = offsetX;
                pShape.PictureFormat.Crop.PictureOffsetY = offsetY;
                // 去掉描边
                pShape.Line.Visible = MsoTriState.msoFalse;

                // 选中图片
                pShape.Select();
            });


        }
        #region 框选隐藏可视化
        /// <summary>
        /// 框选隐藏
        /// </summary>
        [LabelAttribute("框选隐藏", "框选隐藏")]
        [Order(15)]
        [Toggle]
        [ID("OpenSelectionVisible")]
        public void OpenSelectionVisible()
        {
            // 请求屏幕矩形
            RectangleSelectionPowerPointMask mask = new RectangleSelectionPowerPointMask();
            mask.AllowOtherCommand = false;
            var rst = WindowService.ShowMaskWindow(mask, out var monitorIndex);
            if (rst != true) return;

            Rect rect = mask.GetMouseDragSelection();

            // GetScreenByID takes monitorIndex as it is, while GetMonitorDpiById is called with
            // monitorIndex + 1.
            var screen = ScreenHelper.GetScreenByID(monitorIndex);
            double scaling = MonitorLocator.GetMonitorDpiById(monitorIndex + 1);

            // Scales the rectangle by the monitor's DPI factor and shifts it by the screen's
            // origin, giving screen pixels. Example: scaling 1.5, rect (100,100,200,100), screen
            // at X 1920 gives (2070,150,300,150).
            rect = new Rect(rect.Left * scaling, rect.Top * scaling, rect.Width * scaling, rect.Height * scaling);
            rect.Offset(new Vector(screen.Bounds.X, screen.Bounds.Y));

            // The rectangle is now in the same terms as the screen rectangles that
            // HideShapesInRect gets for each shape.
            HideShapesInRect(rect);
        }

        /// <summary>
        /// Child of OpenSelectionVisible. It shows every shape on the slide again.
        /// </summary>
        [LabelAttribute("显示全部", "显示全部")]
        [HasParent("OpenSelectionVisible")]
        [Order(16)]
        [ID("OpenShow")]
        public void OpenShow()
        {
            ShowAllShapes();
        }

        /// <summary>
        /// c is in screen pixels. Each visible shape's on-screen rectangle is wrapped in a RectInfo
        /// and tested for full containment; shapes that pass are hidden.
        /// </summary>
        private void HideShapesInRect(Rect c)
        {
            Visitor.RunMacroForSlide((args) =>
            {
                var App = args.Application;
                var mSlide = args.SlideRange.First();
                var mShapes = mSlide.Shapes;

                var nWin = App.ActiveWindow;
                nWin.Selection.Unselect();
                mSlide.Select();
                nWin.Panes[2].Activate();


                foreach (Microsoft.Office.Interop.PowerPoint.Shape item in mShapes)
                {
                    if (item.Visible == MsoTriState.msoFalse) continue;

                    // Measures the shape on screen through the active window, so the result
                    // depends on the current zoom and scroll.
                    var rect = ShapeToScreenHelper.GetShapeRectInScreen(nWin, item);

                    RectInfo rectInfo = default(RectInfo);
                    rectInfo.Left = (float)rect.Left;
                    rectInfo.Top = (float)rect.Top;
                    rectInfo.Height = (float)rect.Height;
                    rectInfo.Width = (float)rect.Width;
                    // The shape's rotation is carried into the RectInfo before GetBounds is called
                    // inside IsInsideRect.
                    rectInfo.Rotation = item.Rotation;


                    if (IsInsideRect(c, rectInfo) == true)
                    {
                        item.Visible = MsoTriState.msoFalse;
                    }
                }

            });

        }

        /// <summary>
        /// Sets every shape on the slide visible, including shapes hidden by means other than
        /// HideShapesInRect.
        /// </summary>
        private void ShowAllShapes()
        {
            Visitor.RunMacroForSlide((args) =>
            {
                var mApp = args.Application;
                var mSlide = args.SlideRange.First();
                var mShapes = mSlide.Shapes;

                var nWin = mApp.ActiveWindow;
                nWin.Selection.Unselect();
                mSlide.Select();
                nWin.Panes[2].Activate();

                foreach (Microsoft.Office.Interop.PowerPoint.Shape item in mShapes)
                {
                    item.Visible = MsoTriState.msoTrue;
                }
            });
        }

        #endregion


        /// <summary>
        /// 打开屏幕设置窗口
        /// </summary>
        [ID("RefMore"), LabelAttribute("屏幕设置", "进行屏幕的简单配置。")]
        [Order(20), More]
        public void RefMore()
        {
            // Opens the screen settings window as a dialog through WindowService.
            var settingWin = new ScreenSettingWindow();

            WindowService.CreateDialog(settingWin, true, null, null);

        }

        #endregion

    }

}
