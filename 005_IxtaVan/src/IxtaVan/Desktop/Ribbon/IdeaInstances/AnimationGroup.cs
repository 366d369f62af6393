/*
 * Ribbon commands are public methods whose attributes set their order, ID, labels and icon size.
 * Copy and paste share the AnimationCollection field: copy rebuilds it from the selected shapes,
 * and paste only works after a copy has stored at least one entry. The timeline command is a
 * toggle. It checks the page creator for a TimelineS2 page registered under the current
 * presentation URL, then closes that page or opens a new one. After pasting, listeners learn about
 * it through a weak event whose source is the presentation URL.
 */
using Microsoft.Office.Interop.PowerPoint;
using IxtaVan.Core;
using IxtaVan.Core.Animation;
using IxtaVan.Core.Model;
using IxtaVan.Core.PPTNative;
using IxtaVan.Desktop.Ribbon.Attributes;
using IxtaVan.Desktop.Service;
using IxtaVan.Desktop.UserControls;
using Actions;
using App.Events.Weak;
using Events;
using NotifyKind;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxtaVan.Desktop.Ribbon.IdeaInstances
{
    [Order(400)]
    [Label("动画", "动画")]
    [ID(nameof(AnimationGroup))]
    public class AnimationGroup
    {
        [Order(100)]
        [ID(nameof(OpenEffectLibrary))]
        [Label("动画库", "又快又好添加动画，DIY属于自己的动画包！")]
        [IsLargeIcon]
        public void OpenEffectLibrary()
        {
            try
            {
                var page = new AnyiPackLibUserControl();
                WindowService.CreatePage(page);
            }
            catch (Exception ex)
            {
                // A failure while building or showing the library page is not rethrown; only its
                // message is passed to WindowService.SendError.
                WindowService.SendError(ex.Message);
            }
        }

        //时间轴
        [Order(200)]
        [ID(nameof(OpenTimelineS2))]
        [Label("时间轴", "批量编辑与管理动画的持续时间与延迟。")]
        [IsLargeIcon]
        public void OpenTimelineS2()
        {
            var presURL = Core.Model.PresURL.CreatePresURL();
            var creator = AnImDomain.Instance.PageCreator;
            // A second click on the same presentation closes the open timeline instead of opening
            // another one.
            bool isExist = creator.IsExist(typeof(TimelineS2), presURL);
            if (isExist)
            {
                creator.Remove(typeof(TimelineS2), presURL);
                return;
            }
            else
            {
                creator.Remove(typeof(TimelineS2), presURL);
                var page = new TimelineS2();
                WindowService.CreatePage(page);
            }
        }

        //动画复制
        [Order(400)]
        [ID(nameof(AnimationCopy))]
        [Label("动画复制", "复制单/多对象的动画。")]
        public void AnimationCopy()
        {
            Visitor.RunMacroForShape(Init);
        }
        /// <summary>
        /// Stays null until the first copy and is replaced on every copy. Each entry holds one
        /// shape's recorded effects and, in the same order, those effects' trigger types.
        /// </summary>
        private List<(ShapeEffectRawPair, MsoAnimTriggerType[])>? AnimationCollection;
        private void Init(BaseMacroArguments e)
        {
            // Effects are looked up in the main sequence of the first selected slide only.
            var seq = e.SlideRange.First().TimeLine.MainSequence;
            AnimationCollection = new List<(ShapeEffectRawPair, MsoAnimTriggerType[])>();
            foreach (Shape item in e.ShapeRange)
            {
                var effects = Visitor.GetEffectsOnShape(seq, item);
                // Shapes without effects add no entry, so a copy can leave the list empty.
                if (effects is null) continue;
                if (effects.Count() == 0) continue;
                var rec = Recorder.Record(effects);
                var pair = new ShapeEffectRawPair(item.Id, rec);
                // Trigger types are stored index-aligned with the recorded effects so that paste
                // can restore them.
                AnimationCollection.Add((pair, effects.Select(e => e.Timing.TriggerType).ToArray()));
            }

        }

        //动画粘贴
        [Order(500)]
        [ID(nameof(AnimationPaste))]
        [Label("动画粘贴", "粘贴单/多对象的动画。")]
        public void AnimationPaste()
        {
            // Paste does nothing before any copy, or when the copy found no animated shapes.
            if (AnimationCollection is null) return;
            if (AnimationCollection.Count == 0) return;

            Visitor.RunMacroForShape(OnPaste);
        }
        private void OnPaste(BaseMacroArguments e)
        {
            var seq = e.SlideRange.First().TimeLine.MainSequence;
            int index = 0;
            foreach (Shape item in e.ShapeRange)
            {
                // Copied entries are handed out in turn across the targets: with 2 entries and 5
                // targets, the entries used are 0, 1, 0, 1, 0.
                int rotationIndex = index % AnimationCollection!.Count;
                index++;
                var re = AnimationCollection[rotationIndex]
                        .Item1.EffectInformation.Apply(seq, item).ToArray();
                // The bound is the shorter array, so any effects that have no stored trigger keep
                // the trigger they were applied with.
                for (int i = 0; i < Math.Min(re.Length, AnimationCollection[rotationIndex].Item2.Length); i++)
                {
                    re[i].Timing.TriggerType = AnimationCollection[rotationIndex].Item2[i];
                }
            }

            // The Selected group definition is raised for this presentation after every paste,
            // even when no effect was applied.
            var msg = new GroupDefinition() { Type = ActionKind.Selected };
            var vm = new ValueEventArgs<GroupDefinition>();
            var url = PresURL.CreatePresURL(e);
            vm.Source = url;
            vm.Value = msg;
            LazyWeakEventSource<GroupDefinition>.GetInstance().Raise(this, vm);
        }

        // 其它动画
        [Order(600)]
        [ID(nameof(AnimationOther))]
        [Label("其它动画", "即点即用的小功能。")]
        [Toggle(IsToggled = true)]
        public void AnimationOther()
        {
            OtherFeatures.WorkInProgressNotice.ShowWorkInProgress();
        }
    }
}
