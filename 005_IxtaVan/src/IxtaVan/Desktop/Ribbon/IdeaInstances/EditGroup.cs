/*
 * Lets the user pick slide shapes through a full-screen overlay, then applies the result to
 * PowerPoint's selection. OpenSelection reads the bounds and names of every visible shape on the
 * current slide, plus the positions of any shapes already selected, and hands them to
 * AdvanceRectangleSelectionPowerPointMask. After the overlay closes, it maps the dragged rectangle
 * into slide coordinates and dispatches on the overlay's edit, trigger and selection modes to one
 * of the rectangle or click helpers. Every helper uses one numbering: a shape's index is its
 * 0-based position among visible shapes in Shapes order, the same order used to build the
 * overlay's lists, so ignore and click indexes line up on both sides. A second command opens a
 * screen-settings dialog.
 */
using IxtaVan.Core;
using IxtaVan.Core.Model;
using IxtaVan.Core.PPTNative;
using IxtaVan.Desktop.Models;
using IxtaVan.Desktop.OneScreen;
using TorriTro.OneScreen;
using IxtaVan.Desktop.Resources;
using IxtaVan.Desktop.Ribbon.Attributes;
using IxtaVan.Desktop.Service;
using IxtaVan.Desktop.UI.Mask;
using IxtaVan.Desktop.Windows.OneScreen;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using MonitorSupport;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using Application = Microsoft.Office.Interop.PowerPoint.Application;
using Rect = System.Windows.Rect;
using Task = System.Threading.Tasks.Task;
using Window = System.Windows.Window;

namespace IxtaVan.Desktop.Ribbon.IdeaInstances
{
    /// <summary>
    /// 编辑组
    /// </summary>
    [Label("编辑", "编辑")]
    [Order(500)]
    [ID("EditGroup")]
    public class EditGroup
    {

        /// <summary>
        /// Strips the prefix v, compared without regard to case, from the shape's name, and for a
        /// group first does the same for every child. A name that would become empty or whitespace
        /// is set to a single space instead. For example, with v "tmp_", "TMP_Box" becomes "Box"
        /// and "tmp_" becomes " ".
        /// </summary>
        void RemoveSpecialBeforeName(Shape shape, string v)
        {
            if (shape.Type == MsoShapeType.msoGroup)
            {
                foreach (Shape child in shape.GroupItems)
                    RemoveSpecialBeforeName(child, v);
            }
            string n = shape.Name;
            if (!n.StartsWith(v, StringComparison.OrdinalIgnoreCase))
                return;
            n = n.Substring(v.Length);
            if (string.IsNullOrWhiteSpace(n))
                n = " ";
            shape.Name = n;
        }

        /// <summary>
        /// 反向矩形选择
        /// </summary>
        void ReverseMarchingRect(Rect r, IEnumerable<int> igs)
        {
            Visitor.RunMacroForShape(args =>
            {
                Application application = args.Application;
                Slide s = args.SlideRange.First();
                Shapes ss = s.Shapes;
                var shapes = args.ShapeRange;
                DocumentWindow window = application.ActiveWindow;

                // Ids of the shapes selected before this step; they must be captured before
                // Unselect below clears that selection.
                HashSet<int> set = new HashSet<int>();
                foreach (var shape in shapes)
                    set.Add(shape.Id);

                window.Selection.Unselect();
                s.Select();
                window.Panes[2].Activate();

                int index = -1;

                foreach (Shape shape in ss.OfType<Shape>())
                {
                    if (shape.Visible == MsoTriState.msoFalse)
                        continue;
                    // The index is advanced before the ignore check so ignored shapes still use up
                    // their number and later shapes keep the overlay's positions; invisible shapes
                    // are skipped before counting because the overlay's lists leave them out too.
                    index++;
                    if(igs.Contains(index))              continue;
                    RectInfo ri = new RectInfo(shape);
                    // Shapes inside the rectangle flip their state and all others keep it: a
                    // selected shape inside becomes unselected, an unselected one inside becomes
                    // selected, and a selected one outside stays selected.
                    if (set.Contains(shape.Id) ^ TestInRect(r, ri))
                        shape.Select(MsoTriState.msoFalse);
                }
            });
        }

        /// <summary>
        /// 增加矩形框中的选择
        /// </summary>
        void AddMarchingRect(Rect r, IEnumerable<int> igs)
        {
            Visitor.RunMacroForSlide(args =>
            {
                Application application = args.Application;
                Slide s = args.SlideRange.First();
                Shapes ss = s.Shapes;

                DocumentWindow window = application.ActiveWindow;
                // There is no Unselect here, and Select(msoFalse) extends rather than replaces the
                // selection, so shapes fully inside the rectangle are added to whatever was
                // selected already.
                s.Select();
                window.Panes[2].Activate();
                int index = -1;

                foreach (Shape shape in ss)
                {
                    if (shape.Visible == MsoTriState.msoFalse)
                        continue;
                    index++;
                    if(igs.Contains(index))              continue;
                    RectInfo ri = new RectInfo(shape);
                    if (TestInRect(r, ri))
                        shape.Select(MsoTriState.msoFalse);
                }
            });
        }

        /// <summary>
        /// 保留矩形框中的选择
        /// </summary>
        void IntersectMarchingRect(Rect r, IEnumerable<int> igs)
        {
            Visitor.RunMacroForShape(args =>
            {
                var shapes = args.ShapeRange;
                args.Application.ActiveWindow.Selection.Unselect();

                // Only shapes in the current selection are tested, and each one fully inside the
                // rectangle is selected again with msoFalse.
                foreach (Shape shape in shapes)
                {
                    RectInfo ri = new RectInfo(shape);
                    if (TestInRect(r, ri))
                        shape.Select(MsoTriState.msoFalse);
                }
            });
        }

        /// <summary>
        /// 选择矩形框中的对象
        /// </summary>
        void MarchingRect(Rect r, IEnumerable<int> igs)
        {
            Visitor.RunMacroForSlide(args =>
            {
                Application application = args.Application;
                Slide s = args.SlideRange.First();
                Shapes ss = s.Shapes;

                DocumentWindow window = application.ActiveWindow;
                // Clearing first makes the result exactly the visible, non-ignored shapes that lie
                // fully inside the rectangle.
                window.Selection.Unselect();
                s.Select();
                window.Panes[2].Activate();
                int index = -1;

                foreach (Shape shape in ss.OfType<Shape>())
                {
                    if (shape.Visible == MsoTriState.msoFalse)
                        continue;
                    ++index;
                    if(igs.Contains(index))              continue;
                    RectInfo ri = new RectInfo(shape);
                    if (TestInRect(r, ri))
                        shape.Select(MsoTriState.msoFalse);
                }
            });
        }

        void MarchingRectStric(Rect r, IEnumerable<int> igs)
        {
            // Subtracts the rectangle from the selection: the previously selected shapes are read
            // from ShapeRange, the selection is cleared, and those not fully inside the rectangle
            // are selected again. With A and B selected and only A inside, B alone stays selected.
            Visitor.RunMacroForShape(args =>
            {
                Application application = args.Application;
                var shapes = args.ShapeRange;
                List<int> visibleIds = args.SlideRange.First().Shapes.OfType<Shape>()
                    .Where(u => u.Visible != MsoTriState.msoFalse).Select(u => u.Id).ToList();

                DocumentWindow window = application.ActiveWindow;
                window.Selection.Unselect();
                int index = -1;

                foreach (Shape shape in shapes)
                {
                    if (shape.Visible == MsoTriState.msoFalse)
                        continue;
                    index = visibleIds.IndexOf(shape.Id);
                    if(igs.Contains(index))              continue;
                    RectInfo ri = new RectInfo(shape);
                    if (!TestInRect(r, ri))
                        shape.Select(MsoTriState.msoFalse);
                }
            });
        }

        /// <summary>
        /// 该矩形是否完全覆盖 目标矩形
        /// </summary>
        bool TestInRect(Rect r, RectInfo ri)
        {
            // Containment is inclusive on all four edges, and both rectangles must be in slide
            // canvas coordinates, which is why OpenSelection translates the dragged rectangle
            // first. With r spanning 0 to 100 on both axes, bounds with left 10, top 10, right 100
            // and bottom 50 pass, while a right edge of 101 fails.
            RectInfo rect = ri.GetBounds();
            if (rect.Left < r.Left)
                return false;
            if (rect.Top < r.Top)
                return false;
            if (rect.Bottom > r.Bottom)
                return false;
            if (rect.Right > r.Right)
                return false;
            return true;
        }

        /// <summary>
        /// 打开基于矩形选择的增强选择功能
        /// </summary>
        [Order(0)]
        [ID("OpenRectSelection")]
        [Label("超级选择", "无视图层遮挡，快速选中对象，鼠标滚轮可切换选中图层。\r\n\r\n【按Ctrl点击功能】\r\n进入“连选模式”，可以多次操作后一次性选中。")]
        [IsLargeIcon]
        [Toggle]
        public void OpenSelection()
        {
            //获取信息
            RectInfo[] rectInfos = null;
            // These locals are filled inside the macro callbacks and stay null if no callback runs
            // to the end; the null checks after the macro end the command in that case.
            string[] shapeNames = null;
            IEnumerable<int> continualIndexes = null;
            SessionMaskConnector sessionMask = null;
            MonitorInfo monitorInfo = null;

            // Both callbacks gather the same bounds and names; the second one, which reads
            // ShapeRange, also records where the selected shapes sit so the overlay's continual
            // mode can start from the current selection.
            Visitor.RunMacroForSlideOrShape(s =>
            {
                s.Application.ActiveWindow.Panes[2].Activate();

                var slides = s.SlideRange;

                Slide slide = slides.First();
                Shapes shapes = slide.Shapes;

                // Slides with more than 2000 shapes are left alone unless the file at
                // FileIndex.GaldemexVIPPath exists; returning here leaves rectInfos null, so
                // OpenSelection stops.
                if (!System.IO.File.Exists(FileIndex.GaldemexVIPPath) && shapes.Count > 2000)
                    return;

                List<RectInfo> rect = new List<RectInfo>();
                List<string> name = new List<string>();
                // Shapes is 1-based, hence the loop from 1 to Count; skipping invisible shapes
                // makes the array positions the shared visible-shape indexes.
                for (int i = 1; i <= shapes.Count; i++)
                {
                    var shape = shapes[i];
                    if (shape.Visible == MsoTriState.msoFalse)
                        continue;
                    RectInfo ri = new RectInfo(shapes[i]);
                    rect.Add(ri);
                    name.Add(shapes[i].Name);
                }

                rectInfos = rect.ToArray();
                shapeNames = name.ToArray();
            }, s =>
            {
                s.Application.ActiveWindow.Panes[2].Activate();

                var sm = s.ShapeRange;
                HashSet<int> ids = sm.Select(u => u.Id).ToHashSet();

                List<int> indexs = new List<int>();
                var slides = s.SlideRange;
                Slide slide = slides.First();
                Shapes shapes = slide.Shapes;

                if (!System.IO.File.Exists(FileIndex.GaldemexVIPPath) && shapes.Count > 2000)
                    return;

                List<RectInfo> rect = new List<RectInfo>();
                List<string> name = new List<string>();
                for (int i = 1; i <= shapes.Count; i++)
                {
                    var shape = shapes[i];
                    if (shape.Visible == MsoTriState.msoFalse)
                        continue;
                    // rect.Count is read before the add, so it equals the position this shape is
                    // about to take; if the third visible shape is selected, 2 is recorded.
                    if (ids.Contains(shape.Id))
                        indexs.Add(rect.Count);
                    RectInfo ri = new RectInfo(shapes[i]);
                    rect.Add(ri);
                    name.Add(shapes[i].Name);
                }

                rectInfos = rect.ToArray();
                shapeNames = name.ToArray();
                continualIndexes = indexs;
            });


            if (rectInfos == null)
                return;
            if (shapeNames == null)
                return;

            //生成窗口
            AdvanceRectangleSelectionPowerPointMask mask = new AdvanceRectangleSelectionPowerPointMask();
            mask.LoadRectInfos(rectInfos, shapeNames);
            mask.InitSelectedIndexsContinual(continualIndexes);
            // ShowMaskWindow reports through a nullable bool; any result other than true ends the
            // command without touching the selection.
            var b = WindowService.ShowMaskWindow(mask, out int code);
            if (b != true)
                return;

            //显示功能运行后的结果
            Rect _dragSelection = mask.GetMouseDragSelection();
            monitorInfo = mask.GetMonitorInfo();
            if (monitorInfo == null)
            {
                Logger.Error("ReferenceGroup.OpenAdSelection: type RectangleSelectionPowerPointMask.GetMonitorInfo() => monitorInfo is null");
                return;
            }

            sessionMask = null;


            Visitor.RunMacroForPresentation(args =>
            {
                args.Application.ActiveWindow.Panes[2].Activate();
                // The monitor the overlay ran on is combined with the live application to build
                // the mapping from overlay coordinates to slide canvas coordinates.
                sessionMask =
                    MonitorExtensionMethods.ToSessionMask(monitorInfo, args.Application);
            });

            if (sessionMask == null)
            {
                Logger.Error("ReferenceGroup.OpenAdSelection: sessionMask is null");
                return;
            }
            
            Logger.Trace($"ReferenceGroup.OpenAdSelection: before TranslateToCanvasR rect {_dragSelection} ");
            _dragSelection = sessionMask.TranslateToCanvasR(_dragSelection);
            Logger.Trace($"ReferenceGroup.OpenAdSelection: after  TranslateToCanvasR rect {_dragSelection} ");
            

            // Ignore indexes come from the overlay and use the same visible-shape numbering as
            // rectInfos.
            var indexs = mask.IgnoreIndexes;

            // Default mode acts once on this session's drag or click; continual mode applies the
            // set of indexes gathered over several steps in one go.
            if (mask.EditMode == AdvanceRectangleSelectionPowerPointMask.EditModeEnum.DefaultMode)
            {
                if (mask.TriggerMode == RectangleSelectionTriggerModeEnum.Rect)
                {
                    if (mask.SelectionMode == RectangleSelectionEnum.RegularMode) //正常模式
                        MarchingRect(_dragSelection,indexs);
                    else if (mask.SelectionMode == RectangleSelectionEnum.DeleteMode) //减算模式
                        MarchingRectStric(_dragSelection, indexs);
                    else if (mask.SelectionMode == RectangleSelectionEnum.AdditionMode) //加算模式
                        AddMarchingRect(_dragSelection, indexs);
                    else if (mask.SelectionMode == RectangleSelectionEnum.IntersectMode) //交集模式
                        IntersectMarchingRect(_dragSelection,indexs);
                    else if (mask.SelectionMode == RectangleSelectionEnum.ReverseMode) //反选模式
                        ReverseMarchingRect(_dragSelection,indexs);
                }
                else if (mask.TriggerMode == RectangleSelectionTriggerModeEnum.Click)
                {
                    // SelectedIndexsDefault holds visible-shape indexes picked by clicking, and
                    // SelectedItem is a position within that list rather than a shape index.
                    var marchingsDefault = mask.SelectedIndexsDefault;
                    if (marchingsDefault == null)
                        return;
                    var marchingSelected = mask.SelectedItem;

                    if (mask.ClickSelectionMode == ClickSelectionEnum.SingleAdditionMode)
                        SingleAdditionSelection(marchingsDefault, marchingSelected, indexs);
                    else if (mask.ClickSelectionMode == ClickSelectionEnum.RangeAdditionMode)
                        RangeAdditionSelection(marchingsDefault,indexs);
                    else if (mask.ClickSelectionMode == ClickSelectionEnum.SingleReverseMode)
                        SingleReverseSelection(marchingsDefault, marchingSelected, indexs);
                    else if (mask.ClickSelectionMode == ClickSelectionEnum.RangeReverseMode)
                        RangeReverseSelection(marchingsDefault,indexs);
                }
            }
            else if (mask.EditMode == AdvanceRectangleSelectionPowerPointMask.EditModeEnum.ContinualMode)
            {
                ShapeRangeContinuousSelection(mask.SelectedIndexsContinual, mask.IgnoreIndexes);
            }
        }

        void ShapeRangeContinuousSelection(IEnumerable<int> indexes, IEnumerable<int> igs)
        {
            if (indexes == null)
                return;
            if (indexes.Count() == 0) //可以是null，但是不能是“没有元素”。
                return;
            Visitor.RunMacroForSlide(args =>
            {
                List<(int Index, Shape Shape)> items = new List<(int Index, Shape Shape)>();
                // Numbering starts at 0 and increments after the add, which gives the same indexes
                // as the loops elsewhere that start at -1 and increment first.
                int index = 0;
                foreach (Shape shape in args.SlideRange.First().Shapes.OfType<Shape>())
                {
                    if (shape.Visible == MsoTriState.msoFalse)
                        continue;
                    items.Add((index, shape));
                    index++;
                }

                // Ignored shapes are dropped from the lookup, then the selection is cleared so
                // that only the listed indexes end up selected.
                var map = items
                .Where(item => !igs.Contains(item.Index))
                .ToDictionary(item => item.Index);

                args.Application.ActiveWindow.Selection.Unselect();

                foreach (int i in indexes)
                    map[i].Shape.Select(MsoTriState.msoFalse);
            });
        }

        void RangeReverseSelection(IEnumerable<int> indexes, IEnumerable<int> igs)
        {
            if (indexes == null)
                return;
            if (indexes.Count() == 0) //可以是null，但是不能是“没有元素”。
                return;

            Visitor.RunMacroForSlide(args =>
            {
                Application application = args.Application;
                Slide s = args.SlideRange.First();
                Shapes ss = s.Shapes;
                DocumentWindow window = application.ActiveWindow;

                HashSet<int> set = new HashSet<int>();
                // Selected ids are read only when the selection holds shapes; with any other
                // selection type the set stays empty and the result is just the listed shapes.
                if (window.Selection.Type == PpSelectionType.ppSelectionShapes)
                {
                    foreach (Shape shape in window.Selection.ShapeRange.OfType<Shape>())
                        set.Add(shape.Id);
                }

                window.Selection.Unselect();
                s.Select();
                window.Panes[2].Activate();
                int index = -1;
                foreach (Shape shape in ss)
                {
                    if (shape.Visible == MsoTriState.msoFalse)
                        continue;
                    ++index;
                    if(igs.Contains(index))              continue;
                    // Each listed shape flips its state and every other shape keeps it: with
                    // indexes {1,3} and shapes 0 and 1 selected before, shapes 0 and 3 end up
                    // selected.
                    if (indexes.Contains(index) ^ set.Contains(shape.Id))
                        shape.Select(MsoTriState.msoFalse);
                }
            });
        }

        void SingleReverseSelection(IEnumerable<int> indexes, int index, IEnumerable<int> igs)
        {
            if (indexes == null)
                return;
            if (indexes.Count() == 0) //可以是null，但是不能是“没有元素”。
                return;
            Visitor.RunMacroForSlide(args =>
            {
                Application application = args.Application;
                Slide s = args.SlideRange.First();
                Shapes ss = s.Shapes;
                DocumentWindow window = application.ActiveWindow;

                HashSet<int> set = new HashSet<int>();
                if (window.Selection.Type == PpSelectionType.ppSelectionShapes)
                {
                    foreach (Shape shape in window.Selection.ShapeRange.OfType<Shape>())
                        set.Add(shape.Id);
                }

                window.Selection.Unselect();
                s.Select();
                window.Panes[2].Activate();

                // index picks an entry of the click list, so with indexes {4,7,9} and index 1 the
                // target is visible shape 7; an out-of-range index yields 0 through
                // ElementAtOrDefault.
                int theIndex = indexes.ElementAtOrDefault(index);
                Shape theShape = ss.OfType<Shape>().ElementAtOrDefault(theIndex);
                int the = theShape.Id;
                int tp = -1;

                foreach (Shape shape in ss)
                {
                    if (shape.Visible == MsoTriState.msoFalse)
                        continue;

                    ++tp;
                    if(igs.Contains(tp))              continue;
                    // Only the target flips, and all other visible, non-ignored shapes keep their
                    // earlier state from set; because ^ binds more loosely than ==, this reads as
                    // (tp == theIndex) ^ set.Contains(...).
                    if (tp == theIndex ^ set.Contains(shape.Id))
                        shape.Select(MsoTriState.msoFalse);
                }
            });
        }

        void RangeAdditionSelection(IEnumerable<int> indexes, IEnumerable<int> igs)
        {
            if (indexes == null)
                return;
            if (indexes.Count() == 0) //可以是null，但是不能是“没有元素”。
                return;

            Visitor.RunMacroForSlide(args =>
            {
                Application application = args.Application;
                Slide s = args.SlideRange.First();
                Shapes ss = s.Shapes;

                DocumentWindow window = application.ActiveWindow;
                // Without an Unselect call, the listed shapes are added to the current selection
                // through Select(msoFalse).
                s.Select();
                window.Panes[2].Activate();

                int index = -1;

                foreach (Shape shape in ss.OfType<Shape>())
                {
                    if (shape.Visible == MsoTriState.msoFalse)
                        continue;

                    ++index;
                    if(igs.Contains(index))              continue;
                    if (indexes.Contains(index))
                        shape.Select(MsoTriState.msoFalse);
                }
            });
        }

        void SingleAdditionSelection(IEnumerable<int> indexes, int index, IEnumerable<int> igs)
        {
            if (indexes == null)
                return;
            if (indexes.Count() == 0) //可以是null，但是不能是“没有元素”。
                return;
            Visitor.RunMacroForSlide(args =>
            {
                Application application = args.Application;
                Slide s = args.SlideRange.First();
                Shapes ss = s.Shapes;

                DocumentWindow window = application.ActiveWindow;
                // The selection is cleared and the target is later selected with msoTrue, which
                // replaces the selection, so at most one shape ends up selected; an ignored target
                // returns early and leaves no shape selected.
                window.Selection.Unselect();
                s.Select();
                window.Panes[2].Activate();

                int theIndex = indexes.ElementAtOrDefault(index);
                if(igs.Contains(theIndex))              return;
                int tp = -1;

                foreach (Shape shape in ss)
                {
                    if (shape.Visible == MsoTriState.msoFalse)
                        continue;

                    ++tp;
                    if (tp == theIndex)
                    {
                        shape.Select(MsoTriState.msoTrue);
                        return;
                    }
                }
            });
        }
        /// <summary>
        /// HasParent names the OpenRectSelection ID, which ties this command to the overlay
        /// selection button; it only opens ScreenSettingWindow through WindowService.CreateDialog.
        /// </summary>
        [ID("PowerScreenConfig")]
        [Label("屏幕配置", "当“超级选择”等全屏功能无法正确运行时，请尝试通过本功能调试。")]
        [Order(7)]
        [HasParent("OpenRectSelection")]
        public void RefMore()
        {
            FrameworkElement page = new IxtaVan.Desktop.Windows.OneScreen.ScreenSettingWindow();
            WindowService.CreateDialog(page,false);
        }
    }
}
