/*
 * Keeps timing settings for a set of timeline nodes and rewrites the nodes' time ranges on
 * request. The constructor snapshots each node's original range and seeds every input from the
 * minimum and maximum of those ranges. Apply then runs the routine picked by Mode on the nodes'
 * current ranges and refreshes the panel, and Rebase writes the snapshot back. ApplyBeforeSync
 * re-applies when the mode changed and stores the mode in shared temp data. SyncToSequence pushes
 * start order and easing into a PowerPoint Sequence. The three easing setters keep ease-in,
 * ease-out and bounce consistent with each other.
 */
using System;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using TorriTro.TimeAxis;
using IxtaVan.Core;
using IxtaVan.Desktop.Helper;
using Microsoft.Office.Interop.PowerPoint;

namespace IxtaVan.Desktop.UserControls
{
    /// <summary>
    /// 附加选项面板
    /// </summary>
    public class OptionUserControlDataContext : ObservableObject
    {
        /// <summary>
        /// Mode picks the Apply routine; ApplyBeforeSync calls Apply only when LastMode differs
        /// from Mode.
        /// </summary>
        public OptionUserControlApplyDelayMode Mode;
        public OptionUserControlApplyDelayMode LastMode;

        public double DefaultStartPoint = 0;
        public double Para1;
        public double Para2;

        /// <summary>
        /// Created per instance in the constructor and shared by the random delay and random
        /// duration routines.
        /// </summary>
        private Random random;

        /// <summary>
        /// Stays null when the constructor received null, and then Apply and SyncToSequence return
        /// at once.
        /// </summary>
        public XNode[] Nodes;

        /// <summary>
        /// Index-aligned with Nodes; Rebase restores Nodes[i] from entry i.
        /// </summary>
        public TimeRangeData[] OldTimeRangeData;

        /// <summary>
        /// Optional; the null-conditional calls refresh layout only when a panel has been assigned.
        /// </summary>
        public XInteractivePanel XInteractivePanel;


        /// <summary>
        /// Ease-in percentage from 0 to 100; the setter clamps it and may lower SmoothEnd so the
        /// two sum to at most 100.
        /// </summary>
        public double SmoothStart
        {
            get => SmoothStartValue;
            set => SetSmoothStart(value);
        }
        public double SmoothEnd
        {
            get => SmoothEndValue;
            set => SetSmoothEnd(value);
        }

        public double BounceEnd
        {
            get => BounceEndValue;
            set => SetBounceEnd(value);
        }
        public double DelayRegularTime
        {
            get => delayRegularTime;
            set => SetProperty(ref delayRegularTime, value);
        }

        public double DelayDeltaTimeFrom
        {
            get => delayDeltaTimeFrom;
            set => SetProperty(ref delayDeltaTimeFrom, value);
        }

        public double DelayDeltaTimeDelta
        {
            get => delayDeltaTimeDeta;
            set => SetProperty(ref delayDeltaTimeDeta, value);
        }

        public double DelayAvaTimeFrom
        {
            get => delayAvaTimeFrom;
            set => SetProperty(ref delayAvaTimeFrom, value);
        }

        public double DelayAvaTimeTo
        {
            get => delayAvaTimeTo;
            set => SetProperty(ref delayAvaTimeTo, value);
        }

        public double DelayRndTimeFrom
        {
            get => delayRndTimeFrom;
            set => SetProperty(ref delayRndTimeFrom, value);
        }

        public double DelayRndTimeTo
        {
            get => delayRndTimeTo;
            set => SetProperty(ref delayRndTimeTo, value);
        }

        public double DurRegularTime
        {
            get => durRegularTime;
            set => SetProperty(ref durRegularTime, value);
        }

        public double DurRndTimeFrom
        {
            get => durRndTimeFrom;
            set => SetProperty(ref durRndTimeFrom, value);
        }

        public double DurRndTimeTo
        {
            get => durRndTimeTo;
            set => SetProperty(ref durRndTimeTo, value);
        }

        public double ScaleDelayTime
        {
            get => scaleDelayTime;
            set => SetProperty(ref scaleDelayTime, value);
        }

        public double ScaleDurTime
        {
            get => scaleDurTime;
            set => SetProperty(ref scaleDurTime, value);
        }


        public double ScaleBothTime
        {
            get => scaleBothTime;
            set => SetProperty(ref scaleBothTime, value);
        }


        /// <summary>
        /// Backing values that the setters change without their own notification; SyncToSequence
        /// divides them by 100 to get fractions.
        /// </summary>
        internal double SmoothStartValue;
        internal double SmoothEndValue;
        internal double BounceEndValue;
        private double delayRegularTime;
        private double delayDeltaTimeFrom;
        private double delayDeltaTimeDeta;
        private double delayAvaTimeFrom;
        private double delayAvaTimeTo;
        private double delayRndTimeFrom;
        private double delayRndTimeTo;
        private double durRegularTime;
        /// <summary>
        /// These non-zero defaults survive only when the constructor gets null nodes; otherwise the
        /// constructor overwrites them.
        /// </summary>
        private double durRndTimeFrom = 1;
        private double durRndTimeTo = 2;
        private double scaleDelayTime = 1;
        private double scaleDurTime = 1;
        private double scaleBothTime = 1;

        /// <summary>
        /// Set by any easing setter; SyncToSequence writes no easing while it is false.
        /// </summary>
        public bool IsSettedSmooth = false;

        /// <summary>
        /// Guards Rebase, so restoring runs only after an Apply and only once per Apply.
        /// </summary>
        public bool IsApply = false;


        public OptionUserControlDataContext(XNode[] nodes)
        {
            this.random = new Random();
            // With null nodes, Nodes and OldTimeRangeData stay null and all inputs keep their
            // field defaults.
            if (nodes == null) return;
            this.Nodes = nodes;
            // Captured before any Apply so Rebase has the starting ranges to return to.
            this.OldTimeRangeData = new TimeRangeData[nodes.Length];
            for (int i = 0; i < Nodes.Length; i++)
            {
                OldTimeRangeData[i] = Nodes[i].GetTimeRangeData();
            }

            // An empty array makes Min throw InvalidOperationException. Example: starts 2, 5, 3
            // give a fixed delay of 2, a stepped start of 2, an even spread from 2 to 5 and a
            // random range from 2 to 5.
            this.DelayRegularTime = this.OldTimeRangeData.Select(d => d.Start).Min();
            this.DelayDeltaTimeFrom = this.DelayRegularTime;
            this.DelayDeltaTimeDelta = 1;
            this.DelayAvaTimeFrom = this.DelayRegularTime;
            this.DelayAvaTimeTo = this.OldTimeRangeData.Select(d => d.Start).Max();
            this.DelayRndTimeFrom = this.DelayRegularTime;
            this.DelayRndTimeTo = this.DelayAvaTimeTo;

            // Example: durations 1 and 4 give a fixed duration of 1 and a random range from 1 to
            // 4.
            this.DurRegularTime = this.OldTimeRangeData.Select(d => d.GetDuration()).Min();
            this.DurRndTimeFrom = this.DurRegularTime;
            this.DurRndTimeTo = this.OldTimeRangeData.Select(d => d.GetDuration()).Max();
        }


        //互斥设值
        private void SetSmoothStart(double value)
        {
            // SmoothEnd >= BounceEnd means ease-out (or neither) is active, so SmoothEnd is capped
            // to 100 minus the start; start 70 with end 50 turns the end into 30. Otherwise bounce
            // is active and its value is left as it is and only re-announced.
            IsSettedSmooth = true;
            SmoothStartValue = GetLegitimateValue(value);
            this.OnPropertyChanged(nameof(SmoothStart));
            if (SmoothEndValue >= BounceEndValue)
            {
                SmoothEndValue = Math.Min(SmoothEndValue, 100 - SmoothStartValue);
                this.OnPropertyChanged(nameof(SmoothEnd));
            }
            else
            {
                this.OnPropertyChanged(nameof(BounceEnd));
            }
            
        }

        private void SetSmoothEnd(double value)
        {
            IsSettedSmooth = true;
            SmoothEndValue = GetLegitimateValue(value);
            // Ease-out and bounce exclude each other, so setting one zeroes the other. The start
            // is then capped: end 80 with start 40 turns the start into 20.
            BounceEndValue = 0;
            SmoothStartValue = Math.Min(SmoothStartValue, 100 - SmoothEndValue);
            this.OnPropertyChanged(nameof(SmoothEnd));
            this.OnPropertyChanged(nameof(BounceEnd));
            this.OnPropertyChanged(nameof(SmoothStart));
        }

        private void SetBounceEnd(double value)
        {
            IsSettedSmooth = true;
            BounceEndValue = GetLegitimateValue(value);
            // Unlike SetSmoothEnd, the ease-in value is not capped against the bounce value here.
            SmoothEndValue = 0;
            this.OnPropertyChanged(nameof(SmoothEnd));
            this.OnPropertyChanged(nameof(BounceEnd));
            this.OnPropertyChanged(nameof(SmoothStart));
        }

        private double GetLegitimateValue(double c)
        {
            // Clamps to the 0–100 percentage range: 120 becomes 100 and -5 becomes 0.
            return Math.Max(0, Math.Min(c, 100));
        }





        /// <summary>
        /// Every routine reads the nodes' current ranges, not OldTimeRangeData, so repeated Apply
        /// calls compound. ScaleDelay at 2 applied twice multiplies starts by 4 unless Rebase runs
        /// in between.
        /// </summary>
        public void Apply()
        {
            if (Nodes == null) return;
            // Set before the switch, so even Mode None makes a later Rebase restore the snapshot.
            IsApply = true;

            //Apply
            Logger.Info($"OptionUserControlDataContext.Apply: mode {Mode}");
            // An unknown mode returns without refreshing the panel, while None still refreshes.
            switch (Mode)
            {
                case OptionUserControlApplyDelayMode.DelayRegular:
                    Apply_DelayRegular(DelayRegularTime);
                    break;
                case OptionUserControlApplyDelayMode.DelayDelta:
                    Apply_DelayDelta(DelayDeltaTimeFrom, DelayDeltaTimeDelta);
                    break;
                case OptionUserControlApplyDelayMode.DelayAva:
                    Apply_DelayAva(DelayAvaTimeFrom, DelayAvaTimeTo);
                    break;
                case OptionUserControlApplyDelayMode.DelayRnd:
                    Apply_DelayRandom(DelayRndTimeFrom, DelayRndTimeTo);
                    break;

                case OptionUserControlApplyDelayMode.DurRegular:
                    Apply_DurRegular(DurRegularTime);
                    break;
                case OptionUserControlApplyDelayMode.DurRnd:
                    Apply_DurRandom(DurRndTimeFrom, DurRndTimeTo);
                    break;

                case OptionUserControlApplyDelayMode.ScaleDelay:
                    Apply_ScaleDelay(ScaleDelayTime);
                    break;
                case OptionUserControlApplyDelayMode.ScaleDur:
                    Apply_ScaleDur(ScaleDurTime);
                    break;
                case OptionUserControlApplyDelayMode.ScaleBoth:
                    Apply_ScaleBoth(ScaleBothTime);
                    break;
                case OptionUserControlApplyDelayMode.None:
                    break;
                default:
                    return;
            }

            XInteractivePanel?.InvalidateArrange();
            XInteractivePanel?.UpdateSelectionRangeData();

        }

        #region Apply方法
        /// <summary>
        /// Gives every node the same start and keeps each node's own duration.
        /// </summary>
        private void Apply_DelayRegular(double time)
        {
            foreach (XNode node in Nodes)
            {
                double du = node.GetTimeRangeData().GetDuration();
                node.SetTimeRangeData(TimeRangeData.FromDelayDuration(time, du));
            }
        }

        /// <summary>
        /// Stepped starts: from 2 with delta 1 gives 2, 3, 4 for three nodes. Starts are not
        /// clamped, so a negative delta can give negative starts.
        /// </summary>
        private void Apply_DelayDelta(double from, double delta)
        {
            int n=Nodes.Length;
            for (int i = 0; i < n; i++)
            {
                double du = Nodes[i].GetTimeRangeData().GetDuration();
                Nodes[i].SetTimeRangeData(TimeRangeData.FromDelayDuration(i * delta + from, du));
            }
        }

        /// <summary>
        /// Spreads starts evenly by i/(n-1). With three nodes from 2 to 5 the ratios are 0, 0.5 and
        /// 1, giving 2, 3.5 and 5. A single node gets ratio 0 and so the start "from". A node whose
        /// computed start is negative keeps its current range.
        /// </summary>
        private void Apply_DelayAva(double from, double to)
        {
            double timeOffset = 0;
            for (int i = 0; i < Nodes.Length; i++)
            {
                XNode node = Nodes[i];
                double ratio = Nodes.Length > 1 ? (float)i / (float)(Nodes.Length - 1) : 0;
                double toto = timeOffset+from + (to - from) * ratio;
                if (toto < 0)
                {
                    continue;
                }
                toto = Math.Max(0, toto);
                double du = node.GetTimeRangeData().GetDuration();
                node.SetTimeRangeData(TimeRangeData.FromDelayDuration(toto, du));
            }
        }

        /// <summary>
        /// Each start is drawn uniformly from [from, to) with NextDouble. A negative draw leaves
        /// that node unchanged.
        /// </summary>
        private void Apply_DelayRandom(double from, double to)
        {
            double timeOffset = 0;
            for (int i = 0; i < Nodes.Length; i++)
            {
                XNode node = Nodes[i];
                double toto = timeOffset + from + (to - from) * random.NextDouble();
                if (toto < 0)
                {
                    continue;
                }
                double du = node.GetTimeRangeData().GetDuration();
                node.SetTimeRangeData(TimeRangeData.FromDelayDuration(toto, du));
            }
        }

        /// <summary>
        /// Sets every duration to the same value and keeps each start.
        /// </summary>
        private void Apply_DurRegular(double time)
        {
            foreach (XNode node in Nodes)
            {
                double delay = node.GetTimeRangeData().Start;
                node.SetTimeRangeData(TimeRangeData.FromDelayDuration(delay, time));
            }
        }

        /// <summary>
        /// Each duration is drawn uniformly from [from, to). A draw below 0.01 skips that node,
        /// which keeps its old duration.
        /// </summary>
        private void Apply_DurRandom(double from, double to)
        {
            for (int i = 0; i < Nodes.Length; i++)
            {
                XNode node = Nodes[i];
                double dur = from + (to - from) * random.NextDouble();
                if (dur < 0.01)
                {
                    continue;
                }
                double delay = node.GetTimeRangeData().Start;
                node.SetTimeRangeData(TimeRangeData.FromDelayDuration(delay, dur));
            }
        }

        /// <summary>
        /// Multiplies each start and keeps the duration: a start of 2 at 1.5 becomes 3. A factor of
        /// zero or less changes nothing.
        /// </summary>
        private void Apply_ScaleDelay(double time)
        {
            if (time <= 0) return;
            foreach (XNode node in Nodes)
            {
                TimeRangeData ra = node.GetTimeRangeData();
                double delay = ra.Start;
                double dur = ra.GetDuration();
                delay *= time;
                node.SetTimeRangeData(TimeRangeData.FromDelayDuration(delay, dur));
            }
        }

        /// <summary>
        /// Multiplies each duration and keeps the start. A factor of zero or less changes nothing.
        /// </summary>
        private void Apply_ScaleDur(double time)
        {
            if (time <= 0) return;
            foreach (XNode node in Nodes)
            {
                TimeRangeData ra = node.GetTimeRangeData();
                double delay = ra.Start;
                double dur = ra.GetDuration();
                dur *= time;
                node.SetTimeRangeData(TimeRangeData.FromDelayDuration(delay, dur));
            }
        }

        /// <summary>
        /// Scales the group's combined range as one block rather than node by node. A range of 2 to
        /// 6 at 0.5 becomes start 1 and duration 2, and XNode.SetNodesRange fits the nodes into it.
        /// </summary>
        private void Apply_ScaleBoth(double time)
        {
            if (time <= 0) return;
            TimeRangeData timeRange = XNode.GetNodesRange(Nodes);
            double dur = timeRange.GetDuration() * time;
            double delay = timeRange.Start * time;
            XNode.SetNodesRange(Nodes, TimeRangeData.FromDelayDuration(delay, dur));
        }



        #endregion

        /// <summary>
        /// 撤销在Apply中作出的改变
        /// </summary>
        public void Rebase()
        {
            // Returns early without an Apply, so OldTimeRangeData is never read while Nodes is
            // null.
            if (!IsApply) return;
            for (int i = 0; i < OldTimeRangeData.Length; i++)
            {
                Nodes[i].SetTimeRangeData(OldTimeRangeData[i]);
            }
            // Clearing IsApply afterwards makes a second Rebase do nothing until the next Apply.
            XInteractivePanel?.InvalidateArrange();
            IsApply = false;
        }


        public void ApplyBeforeSync()
        {
            // Re-applies only when the mode has changed since LastMode. An unchanged mode relies
            // on the current node ranges as they stand.
            if (LastMode != Mode)
            {
                Apply();
            }
            // Stores the mode in shared temp data. The stepped start and step are stored only for
            // DelayDelta.
            AnImDomain.Instance.TempData.TempTimelineApplyDelayMode = Mode;
            if (Mode == OptionUserControlApplyDelayMode.DelayDelta)
            {
                AnImDomain.Instance.TempData.TempTimelineDeltaStartTime = DelayDeltaTimeFrom;
                AnImDomain.Instance.TempData.TempTimelineDeltaStartDuration = DelayDeltaTimeDelta;
            }
        }

        /// <summary>
        /// 同步到动画序列
        /// </summary>
        public void SyncToSequence(Sequence sequence)
        {
            if (Nodes == null) return;
            //同步起始顺序
            if (Nodes.Length > 1)
            {
                // Order is synced only for two or more nodes.
                XNodeHelper.SyncSequence(sequence, Nodes);
            }
            //动画弹性输出
            if (!IsSettedSmooth) return;
            // SmoothEnd and BounceEnd are never both non-zero, because each setter zeroes the
            // other. A zero ease-out selects bounce, and values of 30 and 50 pass the fractions
            // 0.3 and 0.5. When both are zero, the bounce branch runs with a zero bounce fraction.
            if (SmoothEnd == 0)
            {
                //进入弹出
                XNodeHelper.SyncSequenceBounce(sequence, Nodes, (float)SmoothStartValue/100, (float)BounceEndValue / 100);
            }
            else if (BounceEnd == 0)
            {
                //通用回弹
                XNodeHelper.SyncSequenceSmooth(sequence, Nodes, (float)SmoothStartValue / 100, (float)SmoothEndValue / 100);
            }

        }




    }
}
