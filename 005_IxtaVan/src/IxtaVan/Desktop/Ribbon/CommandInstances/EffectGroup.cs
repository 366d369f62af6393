/*
 * Ribbon group whose attributed methods are the animation commands; most do their work inside
 * Visitor.RunMacroForShape, which hands them the current slides and selected shapes. The
 * motion-path commands pass the selected shapes, in selection order, to PowerPointAnimator.
 * FillBlank and SortByShape read the first slide's main sequence, keep only effects on selected
 * shapes, and rewrite their timing or order. CopyAnimation records effects into the
 * storedAnimation field on this instance, and PasteAnimation replays them later, so a copy must
 * run before a paste on the same instance.
 */
using IxtaVan.Core;
using IxtaVan.Core.Animation;
using IxtaVan.Core.Model;
using IxtaVan.Desktop.Ribbon;
using IxtaVan.Desktop.Ribbon.Attributes;
using IxtaVan.Desktop.Service;
using IxtaVan.Desktop.UserControls;
using IxtaVan.Desktop.Windows;
using Actions;
using App.Events.Weak;
using Arranging;
using Events;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using NotifyKind;
using System;
using System.Collections.Generic;
using System.Linq;
using Point = System.Drawing.Point;
using Shape = Microsoft.Office.Interop.PowerPoint.Shape;

namespace IxtaVan.Desktop.Ribbon.CommandInstances;

[ID("EffectGroup"), Order(4), Label("动画", "动画描述。")]
public class EffectGroup
{

    [ID("OpenTimeline"),Label("动画时间轴","编辑指定动画的延迟与持续时间。"),Order(3),HasParent("OpenTimelineS2")]
    public void OpenTimeline()
    {
        // Each click builds and shows a new window; windows opened earlier stay open.
        var w = new HPTimelineWindow();
        w.Show();
    }



    [ID("OpenTimelineS2"), Label("动画时间轴", "编辑指定动画的延迟与持续时间。"), Order(2),IsLargeIcon, Toggle]
    public void OpenTimelineS2()
    {
        WindowService.CreatePage(new TimelineS2());
    }


    [ID("GenerateAutoMotionPath"), Label("自动路径", "空"), Order(3), IsLargeIcon, Toggle]
    public void GenerateAutoMotionPath()
    {

    }

    [ID("SimpleMotionPath"), Label("简单路径", "选中两个对象，为第一个对象添加到第二个对象的路径。"), Order(4) , HasParent("GenerateAutoMotionPath")]
    public void SimpleMotionPath()
    {
        Visitor.RunMacroForShape(args =>
        {
            var slide = args.SlideRange.First();
            // Fewer than two selected shapes does nothing; with more, only the first two are used,
            // and the path runs from the first to the second.
            if(args.ShapeRange.Count() < 2)
            {
                return;
            }
            var shape0 = args.ShapeRange.First();
            var shape1 = ( args.ShapeRange.Skip(1).First() );
            PowerPointAnimator.MakeMotionPath2(args.ActivePresentation,slide, shape0, shape1);
        });
    }

    [ID("LoopMotionPath"), Label("轮换路径", "空"), Order(5) , HasParent("GenerateAutoMotionPath")]
    public void LoopMotionPath()
    {
        Visitor.RunMacroForShape(args =>
        {
            var list = args.ShapeRange.ToList();
            if (list.Count <= 1)
                return;
            // Selections of 144 or more shapes are rejected with an exception instead of
            // generating that many paths.
            if (list.Count >= 144)
            {
                throw new Exception("图形过多");
            }
            // Appending the first shape closes the loop: for A, B, C the loop makes paths A→B, B→C
            // and C→A, one path per shape.
            list.Add(list.First());
            var slide = args.SlideRange.First();
            for (int i = 0; i < list.Count - 1; i++)
            {
                PowerPointAnimator.MakeMotionPath2(args.ActivePresentation, slide, list[i], list[i + 1]);
            }
        });

    }

    [ID("LoopMotionPathEx"), Label("轮转路径", "空"), Order(6), HasParent("GenerateAutoMotionPath")]
    public void LoopMotionPathEx()
    {
        Visitor.RunMacroForShape(args =>
        {
            var list = args.ShapeRange.ToList();
            // This command needs at least three shapes and fewer than 36, and the whole list goes
            // to MakeMotionPathEx in a single call.
            if (list.Count <= 2)
                return;
            if (list.Count >= 36)
            {
                throw new Exception("图形过多");
            }
            var slide = args.SlideRange.First();
            PowerPointAnimator.MakeMotionPathEx(args.ActivePresentation, slide, list);
        });
    }

    [ID("GenerateTween"), Label("逐帧动画", "添加逐个播放的动画效果。"), Order(7), Toggle]
    public void GenerateTween()
    {

    }

    [ID("GenerateBlur"), Label("模糊逐帧", "为选中对象添加逐帧模糊并制作动画。"), Order(8), HasParent("GenerateTween")]
    public void GenerateBlur()
    {

    }

    [ID("ShapeRearrange"), Label("补间排列", "对选中的带控点的多对象的控点程度进行补间。"), Order(9)]
    public void ShapeRearrange()
    {

    }

    [ID("FillBlank"), Label("填补空白", "空"), Order(20)]
    public void FillBlank()
    {
        Visitor.RunMacroForShape(args =>
        {
            Dictionary<Shape, List<Effect>> dict = new Dictionary<Shape, List<Effect>>();
            var timeline = args.SlideRange.First().TimeLine;
            var sequence = timeline.MainSequence;
            // Only effects whose shape is in this set are processed; effects of unselected shapes
            // on the slide are left alone.
            HashSet<Microsoft.Office.Interop.PowerPoint.Shape> set = new HashSet<Shape>(args.ShapeRange);
            // Iterating the main sequence keeps each shape's effects in playback order within its
            // list.
            foreach (Effect effect in sequence)
            {
                if (!set.Contains(effect.Shape))
                    continue;
                if (dict.ContainsKey(effect.Shape))
                    dict[effect.Shape].Add(effect);
                else
                {
                    dict.Add(effect.Shape, new List<Effect>());
                    dict[effect.Shape].Add(effect);
                }
            }
            foreach (var item in dict.Values)
            {
                // Each shape's effects are stretched on their own, against the latest end time of
                // that shape only.
                MakeEffects(item);
            }
        });
    }

    /// <summary>
    /// Makes all effects of one shape start together and last until the latest of them ends. Any
    /// auto-reversing effect aborts the command with an exception, which can happen after shapes
    /// handled earlier have already been changed.
    /// </summary>
    private static void MakeEffects(IEnumerable<Effect> effects)
    {
        foreach (Effect effect in effects)
        {
            if (effect.Timing.AutoReverse == MsoTriState.msoTrue)
                throw new Exception("检测到您的序列中存在自动反转的内容，填补空白失败！");
        }

        // max is the latest end time among the effects: delays 0 and 1 with durations 2 and 3 give
        // max 4.
        float max = effects.Max(e => e.Timing.TriggerDelayTime + e.Timing.Duration);
        if (effects == null || effects.Count() == 0)
            return;
        foreach (Effect effect in effects)
        {
            // Moving the effect's own delay onto each of its behaviors keeps the time at which it
            // visibly acts. In the example, the second effect's behaviors gain 1 second and its
            // own delay drops to 0.
            float offset = effect.Timing.TriggerDelayTime;
            foreach (AnimationBehavior existing in effect.Behaviors)
            {
                existing.Timing.TriggerDelayTime += offset;
            }
            // The added Set behavior spans max seconds from time 0, so in the example every effect
            // of the shape lasts 4 seconds and fills the gap up to the end of the last one.
            var behavior = effect.Behaviors.Add(MsoAnimType.msoAnimTypeSet);
            behavior.Timing.Duration = max;
            behavior.Timing.TriggerDelayTime = 0;
            effect.Timing.TriggerDelayTime = 0;
        }
    }

    [ID("SortByShape"), Label("图形排序", "空"), Order(21), Toggle]
    public void SortByShape()
    {
        Visitor.RunMacroForShape(args =>
        {
            Dictionary<int, List<Effect>> dict = new Dictionary<int, List<Effect>>();
            List<int> list = new List<int>();
            // Shape IDs are collected in the order of the slide's Shapes collection, and that
            // order sets the final order of the effects.
            foreach (Shape shape in args.SlideRange.First().Shapes)
            {
                list.Add(shape.Id);
            }
            var timeline = args.SlideRange.First().TimeLine;
            var sequence = timeline.MainSequence;
            HashSet<Shape> set = new HashSet<Shape>(args.ShapeRange);
            foreach (Effect effect in sequence)
            {
                if (!set.Contains(effect.Shape))
                    continue;
                // Effects are keyed by shape Id here, not by the Shape object as in FillBlank.
                if (dict.ContainsKey(effect.Shape.Id))
                    dict[effect.Shape.Id].Add(effect);
                else
                {
                    dict.Add(effect.Shape.Id, new List<Effect>());
                    dict[effect.Shape.Id].Add(effect);
                }
            }
            List<Effect> result = new List<Effect>();
            // Walking the slide order groups the effects by shape: with slide order A, B and
            // sequence B1, A1, B2, the result is A1, B1, B2.
            foreach (var item in list)
            {
                if (dict.ContainsKey(item))
                {
                    result.AddRange(dict[item]);
                }
            }
            SortEffects(result);

        });
    }

    /// <summary>
    /// Leaves the first effect where it is and moves each following one directly after the
    /// previous, so the list becomes one contiguous run in the main sequence starting at the first
    /// effect's position.
    /// </summary>
    private static void SortEffects(IEnumerable<Effect> effects)
    {
        if (!effects.Any())
            return;
        Effect prevEffect = effects.First();
        foreach (Effect effect in effects.Skip(1))
        {
            effect.MoveAfter(prevEffect);
            prevEffect = effect;
        }
    }

    [ID("ConnectDelay"), Label("延迟相连", "空"), Order(22), HasParent("SortByShape")]
    public void ConnectDelay()
    {

    }

    [ID("EditFormula"), Label("公式编辑器", "空"), Order(23)]
    public void EditFormula()
    {

    }

    [ID("AnimationDebug"), Label("动画调试", "查看动画代码"), Order(24), IsHidden]
    public void AnimationDebug()
    {
    }

    [ID("CopyAnimation"), Label("复制动画", "复制动画"), Order(25)]
    public void CopyAnimation()
    {
        // The copy step runs in PasteCopyAnimations, which fills storedAnimation.
        Visitor.RunMacroForShape(PasteCopyAnimations);
    }
    /// <summary>
    /// Holds the last copy made on this instance; it is null until CopyAnimation runs, and each
    /// copy replaces it.
    /// </summary>
    List<ShapeEffectRawPair>? storedAnimation = null;
    private void PasteCopyAnimations(IxtaVan.Core.PPTNative.BaseMacroArguments args)
    {
        var sequence = args.SlideRange.First().TimeLine.MainSequence;
        storedAnimation = new List<ShapeEffectRawPair>();
        foreach (var shape in args.ShapeRange)
        {
            var effects = Visitor.GetEffectsOnShape(sequence, shape);
            // Shapes without effects are skipped, so the stored list can be shorter than the
            // selection, or empty.
            if (effects == null)
                continue;
            if (effects.Count() == 0)
                continue;
            var rawEffect = Recorder.Record(effects);
            // The shape Id is stored next to the recorded effects, but the paste step reads only
            // EffectInformation.
            var pair = new ShapeEffectRawPair(shape.Id, rawEffect);
            storedAnimation.Add(pair);
        }
    }

    [ID("PasteAnimation"), Label("粘贴动画", "粘贴动画"), Order(26)]
    public void PasteAnimation()
    {
        // Paste does nothing until a copy has stored the effects of at least one shape.
        if (storedAnimation == null)
            return;
        if (storedAnimation.Count == 0)
            return;
        Visitor.RunMacroForShape(DoPasteCopyAnimations);
    }
    private void DoPasteCopyAnimations(IxtaVan.Core.PPTNative.BaseMacroArguments args)
    {
        var sequence = args.SlideRange.First().TimeLine.MainSequence;
        int submitAnimationIndex = 0;
        foreach (var shape in args.ShapeRange)
        {
            // Stored entries are applied round-robin: three stored entries and five selected
            // shapes use entries 0, 1, 2, 0, 1.
            int index = (submitAnimationIndex % storedAnimation.Count);
            submitAnimationIndex++;
            storedAnimation[index].EffectInformation.Apply(sequence, shape);
        }

        // After applying, a TaskFinished notification carrying the presentation's URL is raised
        // through the shared weak event source.
        GroupDefinition arg = new GroupDefinition() { Type = ActionKind.TaskFinished };
        var group = new ValueEventArgs<GroupDefinition>();
        var url = PresURL.CreatePresURL(args);
        group.Source = url;
        group.Value = arg;

        LazyWeakEventSource<GroupDefinition>.GetInstance().Raise(this, group);
    }

    [ID("EffectMore"), Label("设置", "更多插件设置。"), Order(80), More]
    public void EffectMore()
    {
        // Only logs the click and shows an info message.
        Logger.Info("Clicked EffectMore");
        WindowService.SendInfo("查看更多这里只是测试。");
    }
}
