/*
 * Computes start delays for animation groups on a timeline, or directly for shape effect pairs
 * when no groups are set, using one of four modes driven by Para1 and Para2, and clamps every
 * delay at zero. SetVGroups records the groups and snapshots every child effect's time range by
 * UID, which RebackInTimeline later restores. ApplyInTimeline lays the groups out for preview and
 * raises an UpdateTimeRange notification. ApplyFinal then copies the child timings into the
 * PowerPoint effects and raises ApplyEffectDelayExData with the groups. Every notification goes
 * through the shared LazyWeakEventSource with this object's PresURL as source.
 */
using IxtaVan.Core.Model;
using TorriTro.TimeAxis;
using Microsoft.Office.Interop.PowerPoint;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Color = System.Windows.Media.Color;
using Size = System.Windows.Size;
using Binding = System.Windows.Data.Binding;
using Point = System.Windows.Point;
using Actions;
using Events;
using App.Events.Weak;

namespace IxtaVan.Desktop.Pages
{
    public partial class EditDelayDataContext
    {
        /// <summary>The shapes and effects just applied from the library, one pair per group.</summary>
        public ShapeEffectsPair[] EffectPairs { get; set; }

        public EditDelayDataContext()
        {
            IsStartFromDefault = true;
            PresURL = PresURL.CreatePresURL();
            // One Random is kept for the object's lifetime, so repeated random layouts draw from
            // one sequence instead of new instances that could share a time-based seed.
            RndInstance = new Random();
        }

        #region private
        private PresURL PresURL;
        private Random RndInstance;
        private double[] Hoards;

        #region EditDelay
        /// <summary>
        /// Selects the layout used by both the effect-pair path and the timeline path; a value
        /// outside the four handled cases makes both do nothing.
        /// </summary>
        public EffectLibraryApplyDelayMode Mode;
        private XGroup[] VGroups;
        /// <summary>
        /// Holds each child effect's original time range, keyed by UID.
        /// </summary>
        private Dictionary<int, TimeRangeData> Hstore;
        /// <summary>
        /// Counts consecutive random timeline layouts; any other mode resets it to zero, and
        /// ApplyFinal reads zero as "no random layout applied yet".
        /// </summary>
        private int RndCounter;
        #endregion
        #endregion

        #region DataContext
        /// <summary>
        /// Para1 is the fixed delay in Regular, the first delay in Delta, and the lower end in Ava
        /// and Rnd; Para2 is the step in Delta and the upper end in Ava and Rnd, and Regular
        /// ignores it.
        /// </summary>
        public double Para1;
        public double Para2;
        public bool HasVGroups
        {
            get
            {
                return VGroups != null && VGroups.Length > 0;
            }
        }
        /// <summary>
        /// 是否是从最初的开始时间开始计时，如果不是从最初开始，则以对应的动画为开始点（从零时刻开始）
        /// <para>如果是一个纯粹的动画，那么该项是否开启并没有区别</para>
        /// </summary>
        public bool IsStartFromDefault;
        /// <summary>
        /// Marked obsolete as an error, so any code that reads or writes it fails to compile.
        /// </summary>
        [Obsolete("默认的开始时间点的设定并不是特别理想。", true)]
        public double DefaultStartPoint;
        #endregion

        #region public
        /// <summary>
        /// A null argument keeps the previous groups and snapshot; otherwise the snapshot is
        /// rebuilt from scratch, and the method returns this so calls can be chained.
        /// </summary>
        public EditDelayDataContext SetVGroups(XGroup[] vgroups)
        {
            if (vgroups == null)
                return this;
            this.VGroups = vgroups;
            Hstore = new Dictionary<int, TimeRangeData>();
            foreach (var item in vgroups)
            {
                foreach (var eff in item.Children)
                {
                    // Dictionary.Add throws on a repeated UID, leaving VGroups already replaced
                    // and the snapshot only partly filled.
                    Hstore.Add(eff.UID, eff.GetTimeRangeData());
                }
            }
            return this;
        }

        public void ApplyFinal()
        {
            // Without groups, delays go straight onto the effect pairs through the mode switch and
            // no timeline layout is computed.
            if (VGroups == null || VGroups.Length == 0)
            {
                ApplyInEffectPairs(EffectPairs);
            }
            else
            {
                // Rnd with a zero counter lays out random delays directly, without an
                // UpdateTimeRange notification or a counter change; Rnd with a positive counter
                // keeps the previewed layout; every other mode goes through ApplyInTimeline,
                // which also notifies.
                if (Mode == EffectLibraryApplyDelayMode.Rnd && RndCounter == 0)
                {
                    ApplyInTimelineRnd();
                }
                else if (Mode != EffectLibraryApplyDelayMode.Rnd)
                    ApplyInTimeline();
                // Runs after the layout, so the child timings it copies already hold the new
                // delays.
                ApplyInEffectPairs();
            }

            // Carries the groups themselves, so listeners receive the final ranges rather than
            // only an update signal.
            GroupDefinition eop = new GroupDefinition()
            {
                Type = NotifyKind.ActionKind.ApplyEffectDelayExData,
                Groups = VGroups
            };
            ValueEventArgs<GroupDefinition> args = new ValueEventArgs<GroupDefinition>()
            {
                Source = PresURL,
                Value = eop
            };
            LazyWeakEventSource<GroupDefinition>.GetInstance().Raise(this, args);
        }

        private void ApplyInEffectPairs()
        {
            if (EffectPairs == null)
                return;
            if (EffectPairs.Length == 0)
                return;
            if (VGroups == null)
                return;
            if (VGroups.Length == 0)
                return;
            // Pairs are matched to groups by index, so both arrays must have equal length or
            // nothing is written.
            if (!(EffectPairs.Length == VGroups.Length))
                return;
            for (int i = 0; i < EffectPairs.Length; i++)
            {
                ShapeEffectsPair sep = EffectPairs[i];
                XGroup vg = VGroups[i];
                //验证这些vGroup里面有多个Children并且和sep里面的Effects数量相同
                var count = sep.Effects.Count();
                var children_count = vg.Children.Count;
                // A pair whose effect count differs from its group's child count is skipped, while
                // the remaining pairs are still written.
                if (!(count == children_count))
                    continue;
                for (int j = 0; j < count; j++)
                {
                    Effect eff = sep.Effects.ElementAt(j);
                    XEffect cvg = vg.Children[j];
                    // Writes both start and duration from the child's range, converted from double
                    // to float.
                    eff.Timing.TriggerDelayTime = (float)cvg.TimeRangeData.Start;
                    eff.Timing.Duration = (float)cvg.TimeRangeData.GetDuration();
                }
            }
        }
        /// <summary>
        /// 不发送数据包，仅改变底层数据
        /// </summary>
        private void ApplyInEffectPairs(ShapeEffectsPair[] sepairs)
        {
            if (sepairs == null)
                return;
            if (sepairs.Length == 0)
                return;
            switch (Mode)
            {
                case EffectLibraryApplyDelayMode.Regular:
                    ApplyInEffectPairs_Regular(sepairs);
                    break;
                case EffectLibraryApplyDelayMode.Delta:
                    ApplyInEffectPairs_Delta(sepairs);
                    break;
                case EffectLibraryApplyDelayMode.Ava:
                    ApplyInEffectPairs_Avarage(sepairs);
                    break;
                case EffectLibraryApplyDelayMode.Rnd:
                    ApplyInEffectPairs_Rnd(sepairs);
                    break;
                // An unhandled mode leaves every pair unchanged.
                default:
                    break;
            }
        }
        //-------
        public void ApplyInTimeline()
        {
            if (VGroups == null)
                return;
            switch (Mode)
            {
                case EffectLibraryApplyDelayMode.Regular:
                    ApplyInTimeline_Regular();
                    // Any non-random layout resets the counter, so a later switch to Rnd counts
                    // from zero again.
                    RndCounter = 0;
                    break;
                case EffectLibraryApplyDelayMode.Delta:
                    ApplyInTimeline_Delta();
                    RndCounter = 0;
                    break;
                case EffectLibraryApplyDelayMode.Ava:
                    ApplyInTimeline_Avarage();
                    RndCounter = 0;
                    break;
                case EffectLibraryApplyDelayMode.Rnd:
                    ApplyInTimelineRnd();
                    RndCounter++;
                    break;
                default:
                    // Returns before notifying, so an unhandled mode raises no UpdateTimeRange.
                    return;
            }
            // Only the kind is sent, with no Groups, because listeners already hold the groups
            // changed in place.
            GroupDefinition eop = new GroupDefinition()
            {
                Type = NotifyKind.ActionKind.UpdateTimeRange
            };
            ValueEventArgs<GroupDefinition> args = new ValueEventArgs<GroupDefinition>()
            {
                Source = PresURL,
                Value = eop
            };
            LazyWeakEventSource<GroupDefinition>.GetInstance().Raise(this, args);
        }
        //-------
        private void ApplyInEffectPairs_Regular(ShapeEffectsPair[] sepairs)
        {
            // Every pair gets the same delay; a negative Para1 becomes 0.
            double delay = Math.Max(0, Para1);
            for (int i = 0; i < sepairs.Length; i++)
            {
                ShapeEffectsPair item = sepairs[i];
                item.Delay = (float)delay;
            }
        }

        private void ApplyInEffectPairs_Delta(ShapeEffectsPair[] sepairs)
        {
            double current = Para1;
            for (int i = 0; i < sepairs.Length; i++)
            {
                ShapeEffectsPair item = sepairs[i];
                // Delay grows by Para2 per index: Para1 = 1, Para2 = 0.5 over three pairs gives 1,
                // 1.5 and 2; with Para1 = 0.5 and Para2 = -0.5 the third value, -0.5, is clamped
                // to 0.
                double delay = current + Para2 * i;
                delay = Math.Max(0, delay);
                //proc
                item.Delay = (float)delay;
            }
        }

        private void ApplyInEffectPairs_Avarage(ShapeEffectsPair[] sepairs)
        {
            int current = 0;
            for (int i = 0; i < sepairs.Length; i++)
            {
                ShapeEffectsPair item = sepairs[i];
                // Spreads delays evenly from Para1 at the first pair to Para2 at the last: five
                // pairs with Para1 = 0 and Para2 = 2 give 0, 0.5, 1, 1.5 and 2; a single pair gets
                // Para1, because the fraction is forced to 0 to avoid dividing by zero.
                double delay = current + Para1 + (Para2 - Para1) * (sepairs.Length > 1 ? i / (float)(sepairs.Length - 1) : 0);
                delay = Math.Max(0, delay);
                //proc
                item.Delay = (float)delay;
            }
        }

        private void ApplyInEffectPairs_Rnd(ShapeEffectsPair[] sepairs)
        {
            int current = 0;
            for (int i = 0; i < sepairs.Length; i++)
            {
                ShapeEffectsPair item = sepairs[i];
                // NextDouble lies in [0, 1), so each delay falls between Para1 and Para2, reaching
                // Para1 but never Para2; if Para2 is below Para1, the range simply runs downward.
                double delay = current + Para1 + (Para2 - Para1) * RndInstance.NextDouble();
                delay = Math.Max(0, delay);
                //proc
                item.Delay = (float)delay;
            }
        }
        //-------
        private void ApplyInTimeline_Regular()
        {
            if (VGroups == null)
                return;
            // The delay is computed once, and each group keeps its own duration, so only the start
            // moves.
            double delay = Math.Max(0, Para1);
            for (int i = 0; i < VGroups.Length; i++)
            {
                XGroup item = VGroups[i];
                var range = item.GetTimeRangeData();
                double start = delay;
                double duration = range.GetDuration();
                item.SetTimeRangeData(TimeRangeData.FromDelayDuration(start, duration));
            }
        }

        private void ApplyInTimeline_Delta()
        {
            double current = Para1;
            if (VGroups == null)
                return;
            for (int i = 0; i < VGroups.Length; i++)//仅支持一只Effect
            {
                XGroup item = VGroups[i];
                var range = item.GetTimeRangeData();
                // Same stepping as the Delta effect-pair path, but applied per group, with each
                // group's duration preserved.
                double delay = current + Para2 * i;
                delay = Math.Max(0, delay);
                double duration = range.GetDuration();
                item.SetTimeRangeData(TimeRangeData.FromDelayDuration(delay, duration));
            }
        }

        private void ApplyInTimeline_Avarage()
        {
            int current = 0;
            if (VGroups == null)
                return;
            for (int i = 0; i < VGroups.Length; i++)//仅支持一只Effect
            {
                XGroup item = VGroups[i];
                var range = item.GetTimeRangeData();
                // Same even spread as the Ava effect-pair path, indexed over groups instead of
                // pairs.
                double delay = current + Para1 + (Para2 - Para1) * (VGroups.Length > 1 ? i / (float)(VGroups.Length - 1) : 0);
                delay = Math.Max(0, delay);//不允许<0
                double duration = range.GetDuration();
                item.SetTimeRangeData(TimeRangeData.FromDelayDuration(delay, duration));
            }
        }

        private void ApplyInTimelineRnd()
        {
            int current = 0;
            if (VGroups == null)
                return;
            for (int i = 0; i < VGroups.Length; i++)//仅支持一只Effect
            {
                XGroup item = VGroups[i];
                var range = item.GetTimeRangeData();
                // Each group draws its own random value, so every call gives a new layout.
                double delay = current + Para1 + (Para2 - Para1) * RndInstance.NextDouble();
                delay = Math.Max(0, delay);
                double duration = range.GetDuration();
                item.SetTimeRangeData(TimeRangeData.FromDelayDuration(delay, duration));
            }
        }
        //-----
        public void RebackInTimeline()
        {
            if (VGroups == null)
                return;
            if (Hstore == null)
                return;
            foreach (var item in VGroups)
            {
                foreach (var eff in item.Children)
                {
                    // Children missing from the snapshot, such as those added after SetVGroups,
                    // keep their current timing.
                    if (Hstore.TryGetValue(eff.UID, out var range))
                    {
                        eff.SetTimeRangeData(range);
                    }
                }
            }
            // Restoring raises the same ApplyEffectDelayExData notification as ApplyFinal, so
            // listeners treat the restored ranges as the applied result; RndCounter is left
            // unchanged.
            GroupDefinition eop = new GroupDefinition()
            {
                Type = NotifyKind.ActionKind.ApplyEffectDelayExData,
                Groups = VGroups
            };
            ValueEventArgs<GroupDefinition> args = new ValueEventArgs<GroupDefinition>()
            {
                Source = PresURL,
                Value = eop
            };
            LazyWeakEventSource<GroupDefinition>.GetInstance().Raise(this, args);
        }
        #endregion
    }
}
