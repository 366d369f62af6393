/*
 * Models the timeline as an XNode base with an XEffect leaf and an XGroup that holds XEffect
 * children. The base class's virtual range, type, click-trigger and UID hooks throw until a
 * subclass overrides them. Callers read and write time through GetTimeRangeData and
 * SetTimeRangeData, which work on the outer range a node takes on the timeline. XEffect converts
 * that range to and from its stored single-pass range, while XGroup rescales its children
 * proportionally. The static helpers use the same get/set pair across a selection to test for a
 * shared start or duration, merge click states, or move and stretch several nodes together.
 */
using System;
using RGBValue = IxtaVan.Core.Color;
using System.Collections.Generic;
using System.Linq;

namespace TorriTro.TimeAxis
{
    // add in 20230911
    /// <summary>
    /// 外层：最外层的通用模板
    /// </summary>
    public class XNode
    {
        //专用于序列化
        [System.Xml.Serialization.XmlAttribute("index")]
        public int Index;
        [System.Xml.Serialization.XmlAttribute("name")]
        public string Name;

        [System.Xml.Serialization.XmlElement("color")]
        public RGBValue Color;
        [System.Xml.Serialization.XmlElement("uid")]
        public int UID;
        [System.Xml.Serialization.XmlAttribute("displayname")]
        public string DisplayName;

        #region 配合序列化创建树的方法
        /// <summary>
        /// The base versions of these hooks all throw, so a bare XNode cannot take part in the
        /// range, trigger or UID operations below; only XEffect and XGroup override them.
        /// </summary>
        public virtual void SetTimeRangeData(TimeRangeData timeRange)
        {
            throw new NotImplementedException("XNode.SetTimeRangeData: not impl");
        }
        public virtual TimeRangeData GetTimeRangeData()
        {
            throw new NotImplementedException("XNode.GetTimeRangeData: not impl");
        }
        public virtual EffectControlDefaultType GetEffectControlDefaultType()
        {
            throw new NotImplementedException("XNode.GetEffectControlDefaultType: not impl");
        }
        public virtual bool? GetIsClickTriggered()
        {
            throw new NotImplementedException("XNode.GetIsClickTrigger: not impl");
        }
        public virtual void SetIsClickTriggered(bool value)
        {
            throw new NotImplementedException("XNode.SetIsClickTriggered: not impl");
        }

        /// <summary>
        /// The text form is only the UID; Name and DisplayName are not included.
        /// </summary>
        public override string ToString()
        {
            return this.UID.ToString();
        }

        public virtual int GetMaxUID()
        {
            throw new NotImplementedException("XNode.GetMaxUID: not impl");
        }
        #endregion

        #region 静态内容
        /// <summary>
        /// Succeeds only when every node's outer start is within 0.0001 of the first node's start,
        /// and value then holds that start. On failure value still holds the first start, or 0 for
        /// null or empty input. For example, starts 1.0, 1.00005 and 1.2 give false with value 1.0.
        /// The sequence is enumerated several times, so a lazy sequence is evaluated again on each
        /// pass.
        /// </summary>
        public static bool TryGetSameRangeStart(IEnumerable<XNode> nodes, out double value)
        {
            value = 0;
            if (nodes == null) return false;
            if (nodes.Count() == 0) return false;

            double firstV = nodes.FirstOrDefault().GetTimeRangeData().Start;
            value = firstV;

            foreach (var node in nodes.Skip(1))
            {
                if (Math.Abs(node.GetTimeRangeData().Start - firstV) > 0.0001)
                {
                    return false;
                }
            }

            return true;
        }
        /// <summary>
        /// Runs the same test as TryGetSameRangeStart but on durations of the outer ranges, so an
        /// auto-reversed effect is compared by its doubled length.
        /// </summary>
        public static bool TryGetSameRangeDuration(IEnumerable<XNode> nodes, out double value)
        {
            value = 0;
            if (nodes == null) return false;
            if (nodes.Count() == 0) return false;

            double firstV = nodes.FirstOrDefault().GetTimeRangeData().GetDuration();
            value = firstV;

            foreach (var node in nodes.Skip(1))
            {
                if (Math.Abs(node.GetTimeRangeData().GetDuration() - firstV) > 0.0001)
                {
                    return false;
                }
            }

            return true;
        }
        /// <summary>
        /// Merges into three states: true if every node is click-triggered, false if none is, and
        /// null for mixed, null or empty input. A node that itself reports null, such as an empty
        /// group, makes both checks fail and so yields null.
        /// </summary>
        public static bool? GetClickTriggered(IEnumerable<XNode> nodes)
        {
            if (nodes == null) return null;
            if (nodes.Count() == 0) return null;

            if (nodes.All(n => n.GetIsClickTriggered() == true))
            {
                return true;
            }

            if (nodes.All(n => n.GetIsClickTriggered() == false))
            {
                return false;
            }

            return null;
        }
        /// <summary>
        /// Returns the smallest outer start and the largest outer end among the nodes, or default
        /// for null or empty input.
        /// </summary>
        public static TimeRangeData GetNodesRange(XNode[] nodes)
        {
            if (nodes == null)
            {
                return default(TimeRangeData);
            }
            if (nodes.Length == 0)
            {
                return default(TimeRangeData);
            }

            double min = nodes.Min(n => n.GetTimeRangeData().Start);
            double max = nodes.Max(n => n.GetTimeRangeData().End);
            return new TimeRangeData(min, max);
        }
        /// <summary>
        /// Maps every node linearly from the selection's combined range onto rangeData, keeping
        /// relative positions. For example, with nodes [2,4] and [4,6] (combined [2,6]) and target
        /// [10,12], the second node has local 0.5..1 and becomes [11,12]. Each node then converts
        /// the new outer range through its own SetTimeRangeData.
        /// </summary>
        public static void SetNodesRange(XNode[] nodes, TimeRangeData rangeData)
        {
            TimeRangeData source = GetNodesRange(nodes);
            double finalDur = rangeData.GetDuration();
            double sourceDur = source.GetDuration();
            double sourceStart = source.Start;
            foreach (var node in nodes)
            {
                var range = node.GetTimeRangeData();

                // ValueDiv returns 0 for a zero numerator. So when all nodes sit at one instant
                // and the combined length is 0, each maps to rangeData.Start instead of to 0/0
                // NaN.
                double localStart = ValueDiv(range.Start - sourceStart, sourceDur);
                double localEnd = ValueDiv(range.End - sourceStart , sourceDur);

                double actualStart = rangeData.Start + ValueMulti(finalDur , localStart);
                double actualEnd = rangeData.Start + ValueMulti(finalDur , localEnd);

                node.SetTimeRangeData(new TimeRangeData(actualStart , actualEnd));
            }
        }
        /// <summary>
        /// Returns 0 whenever either factor is 0, which also keeps an infinite ratio times a zero
        /// duration from becoming NaN.
        /// </summary>
        private static double ValueMulti(double dur , double nodeStartRatio)
        {
            if (nodeStartRatio == 0) return 0;
            if (dur == 0) return 0;
            return dur* nodeStartRatio;
        }
        private static double ValueDiv(double a , double b )
        {
            if (a == 0) return 0;
            return a / b;
        }

        /// <summary>
        /// Gives every node the duration of rangeData while each keeps its own outer start;
        /// rangeData.Start is not used.
        /// </summary>
        public static void SetNodesDurationClassic(XNode[] nodes ,TimeRangeData rangeData)
        {
            double dur = rangeData.GetDuration();

            foreach (var n in nodes)
            {
                var data = TimeRangeData.FromDelayDuration(n.GetTimeRangeData().Start, dur);
                n.SetTimeRangeData(data);
            }
        }
        /// <summary>
        /// Moves every node to start at rangeData.Start while each keeps its own outer duration;
        /// rangeData.End is not used.
        /// </summary>
        public static void SetNodesStartClassic(XNode[] nodes, TimeRangeData rangeData)
        {
            double start = rangeData.Start;
            foreach (var n in nodes)
            {
                double dur = n.GetTimeRangeData().GetDuration();
                var data = TimeRangeData.FromDelayDuration(start, dur);
                n.SetTimeRangeData(data);
            }
        }


        #endregion

    }

    /// <summary>
    /// Leaf effect whose stored TimeRangeData is a single pass. GetTimeRangeData and
    /// SetTimeRangeData translate between that pass and the outer range, accounting for
    /// auto-reverse, a repeat count and appear-like effects.
    /// </summary>
    public class XEffect : XNode
    {
        //专用于序列化
        [System.Xml.Serialization.XmlAttribute("abstypecode")]
        public int AbstractTypeCode;
        [System.Xml.Serialization.XmlAttribute("spid")]
        public int ShapeID;
        [System.Xml.Serialization.XmlAttribute("nativeid")]
        public int EffectNativeType;
        [System.Xml.Serialization.XmlAttribute("isexit")]
        public int IsExit;
        [System.Xml.Serialization.XmlAttribute("bhvcode")]
        public string BehaviorCode;
        [System.Xml.Serialization.XmlAttribute("oindex")]
        public int OriginIndex;
        [System.Xml.Serialization.XmlIgnore]
        private TimeRangeData _timeRangeData;
        /// <summary>
        /// This is the raw stored range that gets serialized. Assigning it skips the auto-reverse
        /// and repeat conversion that SetTimeRangeData applies.
        /// </summary>
        [System.Xml.Serialization.XmlElement("rangedata")]
        public TimeRangeData TimeRangeData
        {
            get { return _timeRangeData; }
            set { this.SetTimeRangeDataTest(value); }
        }
        private void SetTimeRangeDataTest(TimeRangeData value)
        {
            this._timeRangeData = value;
        }
        [System.Xml.Serialization.XmlElement("autoReverse")]
        public bool AutoReverse;
        [System.Xml.Serialization.XmlElement("isclicktri")]
        public bool IsClickTriggered;
        /// <summary>
        /// Only values from 2 to 19 change how ranges are converted; see IsRepeatModified.
        /// </summary>
        [System.Xml.Serialization.XmlElement("repeatcount")]
        public int RepeatCount;




        //专用于运行
        [System.Xml.Serialization.XmlIgnore]
        public bool IsChild;

        public XEffect()
        {

        }
        /// <summary>
        /// Sets the stored single-pass range directly, without the outer-range conversion.
        /// </summary>
        public XEffect(double start, double end)
        {
            this.TimeRangeData = new TimeRangeData(start, end);
        }

        /// <summary>
        /// Copies every field, including IsChild and the XNode fields, so the copy has the same UID
        /// as the source.
        /// </summary>
        public XEffect(XEffect effect)
        {
            this.AbstractTypeCode = effect.AbstractTypeCode;
            this.ShapeID = effect.ShapeID;
            this.EffectNativeType = effect.EffectNativeType;
            this.IsExit = effect.IsExit;
            this.BehaviorCode = effect.BehaviorCode;
            this.OriginIndex = effect.OriginIndex;
            this.TimeRangeData = effect.TimeRangeData;
            this.AutoReverse = effect.AutoReverse;
            this.IsClickTriggered = effect.IsClickTriggered;
            this.IsChild = effect.IsChild;
            this.RepeatCount = effect.RepeatCount;



            this.Index = effect.Index;
            this.Name = effect.Name;
            this.Color = effect.Color;
            this.UID = effect.UID;
            this.DisplayName = effect.DisplayName;
        }

        #region 难点！（自动反转逻辑）
        /// <summary>
        /// Inverse of GetTimeRangeData. Appear-like effects only move their start and keep their
        /// stored duration. Auto-reverse halves the outer duration, with a floor of 0.01, and then
        /// a repeat count of 2..19 divides it again. Example: AutoReverse with RepeatCount 3 and
        /// outer [1,7] halves to 3, then 3/3 = 1, storing [1,2]; GetTimeRangeData turns that back
        /// into [1,7].
        /// </summary>
        public override void SetTimeRangeData(TimeRangeData timeRange)
        {
            if (IsAppearLikeType())
            {
                this.TimeRangeData = TimeRangeData.FromDelayDuration(timeRange.Start, this.TimeRangeData.GetDuration());
            }
            else if (this.AutoReverse)
            {
                // Because of the 0.01 floor, a zero-length outer target is stored as 0.01 and read
                // back as 0.02, times any repeat.
                double dur = Math.Max(0.01,timeRange.GetDuration()/2);
                var result = TimeRangeData.FromDelayDuration(timeRange.Start, dur);
                this.TimeRangeData = this.GetIgnoreRepeatRange(result);
            }
            else
            {
                this.TimeRangeData = this.GetIgnoreRepeatRange(timeRange);
            }

        }
        /// <summary>
        /// True only when EffectNativeType is 1.
        /// </summary>
        private bool IsAppearLikeType()
        {
            if (this.EffectNativeType == 1)
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Divides the duration by RepeatCount when IsRepeatModified holds, keeping the start;
        /// otherwise returns the range unchanged.
        /// </summary>
        private TimeRangeData GetIgnoreRepeatRange(TimeRangeData finalRange)
        {
            if (this.IsRepeatModified())
            {
                double dur = finalRange.GetDuration() / this.RepeatCount;
                return TimeRangeData.FromDelayDuration(finalRange.Start, dur);
            }
            else
            {
                //不修改range本质是因为ief的repeatCount设置不代表实际的repeat
                return finalRange;
            }
        }
        /// <summary>
        /// Multiplies the duration by RepeatCount under the same rule, so it undoes
        /// GetIgnoreRepeatRange: 4 with RepeatCount 2 becomes 2 one way and 4 on the way back.
        /// </summary>
        private TimeRangeData GetFocusRepeatRange(TimeRangeData finalRange)
        {
            if (this.IsRepeatModified())
            {
                double dur = finalRange.GetDuration() * this.RepeatCount;
                return TimeRangeData.FromDelayDuration(finalRange.Start, dur);
            }
            else
            {
                return finalRange;
            }
        }
        /// <summary>
        /// True only for RepeatCount 2 through 19; 0, 1, negative values and 20 or more leave
        /// ranges unscaled.
        /// </summary>
        private bool IsRepeatModified()
        {
            //2是因为默认iefRepeatCount是1 所以等于1就是AE的本意了
            //20同样是因为iefRepeatCount的数值不准 如果到20 肯定是大于所以应该直接设置为无限无限重复    
            if (this.RepeatCount <= 1)
            {
                return false;
            }
            if (this.RepeatCount < 20)
            {
                return true;
            }

            return false;
        }
        #endregion


        /// <summary>
        /// Returns the outer range that other code sees. Appear-like effects report a zero-length
        /// range at their start, so group and selection ranges treat them as instants. Auto-reverse
        /// doubles the stored duration, and a repeat count of 2..19 then multiplies the result.
        /// </summary>
        public override TimeRangeData GetTimeRangeData()
        {
            if (IsAppearLikeType())
            {
                return new TimeRangeData()
                {
                    Start = this.TimeRangeData.Start,
                    End = this.TimeRangeData.Start
                };
            }
            else if (this.AutoReverse)
            {
                double start = this.TimeRangeData.Start;
                var source = this.TimeRangeData;
                var result = TimeRangeData.FromDelayDuration(start, source.GetDuration() * 2);
                return this.GetFocusRepeatRange(result);
            }
            else
            {
                return GetFocusRepeatRange(this.TimeRangeData);
            }
        }
        /// <summary>
        /// Maps AbstractTypeCode 0, 1, 2 and 3 to Enter, Exit, Emplasis and Path; any other value
        /// gives None.
        /// </summary>
        public override EffectControlDefaultType GetEffectControlDefaultType()
        {
            if (this.AbstractTypeCode == 0)
            {
                return EffectControlDefaultType.Enter;
            }
            else if (this.AbstractTypeCode == 2)
            {
                return EffectControlDefaultType.Emplasis;
            }
            else if (this.AbstractTypeCode == 1)
            {
                return EffectControlDefaultType.Exit;
            }
            else if (this.AbstractTypeCode == 3)
            {
                return EffectControlDefaultType.Path;
            }
            else
            {
                return EffectControlDefaultType.None;
            }
        }
        public override bool? GetIsClickTriggered()
        {
            return this.IsClickTriggered;
        }

        public override void SetIsClickTriggered(bool value)
        {
            this.IsClickTriggered = value;
        }

        /// <summary>
        /// Matches shape, native type, IsExit, BehaviorCode and AutoReverse; timing, click trigger
        /// and repeat count are not compared.
        /// </summary>
        public bool IsSimilar(XEffect effect)
        {
            if (this.ShapeID != effect.ShapeID)
            {
                return false;
            }
            if (this.EffectNativeType != effect.EffectNativeType)
            {
                return false;
            }
            if (this.IsExit != effect.IsExit)
            {
                return false;
            }
            if (this.BehaviorCode != effect.BehaviorCode)
            {
                return false;
            }
            if (this.AutoReverse != effect.AutoReverse)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Works like IsSimilar but skips the ShapeID check, and also requires the stored
        /// single-pass ranges to be equal.
        /// </summary>
        public bool IsRawEqual(XEffect effect)
        {
            if (this.EffectNativeType != effect.EffectNativeType)
            {
                return false;
            }
            if (this.IsExit != effect.IsExit)
            {
                return false;
            }
            if (this.BehaviorCode != effect.BehaviorCode)
            {
                return false;
            }
            if (this.AutoReverse != effect.AutoReverse)
            {
                return false;
            }

            return this.TimeRangeData.Equals(effect.TimeRangeData);
        }
        /// <summary>
        /// Combines IsSimilar with equal stored ranges, so unlike IsRawEqual the shape must match
        /// too.
        /// </summary>
        public bool IsStrictEqual(XEffect effect)
        {
            if (!this.IsSimilar(effect))
            {
                return false;
            }

            return this.TimeRangeData.Equals(effect.TimeRangeData);
        }
        //6/28 为了适配alpha8的蜘蛛网开关
        public override int GetMaxUID()
        {
            return this.UID;
        }

        /// <summary>
        /// Builds the key by joining the click flag (ct/cf), the auto-reverse flag (at/af), IsExit,
        /// EffectNativeType and BehaviorCode with no separators. For example, click-triggered, not
        /// reversed, IsExit 0, native type 10 and behavior "b" give "ctaf010b". Name and ShapeID
        /// are attached so that SimilarCode.IsSimilar also requires the same shape.
        /// </summary>
        public SimilarCode GetSimilarCode()
        {
            string s1 = this.IsClickTriggered ? "ct" : "cf";
            string s2 = this.AutoReverse ? "at" : "af";
            string ie = this.IsExit.ToString();
            string effectNative = this.EffectNativeType.ToString();
            SimilarCode code = new SimilarCode(s1 + s2 + ie + effectNative + this.BehaviorCode);
            code.Name = this.DisplayName;
            code.ShapeID = this.ShapeID;
            return code;
        }
    }


    /// <summary>
    /// Groups XEffect children, serialized as repeated xeff elements; only leaves can be children,
    /// so groups do not nest. Its range is the union of the children's outer ranges, and its click
    /// state is carried by the first child.
    /// </summary>
    public class XGroup : XNode
    {
        [System.Xml.Serialization.XmlElement("isextend")]
        public bool IsExtend;

        //虽然children不是ienumerable 但是 虽然list有Append 但是并没有代码用到 遍历没有完全一致性的需求所以为了简化直接用list 可以方便改值
        [System.Xml.Serialization.XmlElement(typeof(XEffect), ElementName = "xeff")]
        public List<XEffect> Children = new List<XEffect>();

        public XGroup()
        {

        }
        /// <summary>
        /// Makes a deep copy: each child is cloned through the XEffect copy constructor, so later
        /// edits to the copy's children do not reach the source group.
        /// </summary>
        public XGroup(XGroup group)
        {
            foreach (var c in group.Children)
            {
                XEffect newCopy = new XEffect(c);
                this.Children.Add(newCopy);
            }
            this.IsExtend = group.IsExtend;
            this.Index = group.Index;
            this.Name = group.Name;
            this.Color = group.Color;
            this.UID = group.UID;
            this.DisplayName = group.DisplayName;
        }

        /// <summary>
        /// Returns TimeRangeData.Default for an empty group; otherwise returns the earliest child
        /// start to the latest child end.
        /// </summary>
        public override TimeRangeData GetTimeRangeData()
        {
            if (Children.Count == 0)
            {
                return TimeRangeData.Default;
            }

            double start = Children.Min(c => c.GetTimeRangeData().Start);
            double end = Children.Max(c => c.GetTimeRangeData().End);
            return new TimeRangeData(start, end);
        }
        /// <summary>
        /// Stretches children proportionally from their current union onto rangeData, and each
        /// child then converts through its own SetTimeRangeData. Example: children [0,2] and [2,4]
        /// set to [10,18] get local 0..0.5 and 0.5..1, so they become [10,14] and [14,18]. An empty
        /// group is left unchanged.
        /// </summary>
        public override void SetTimeRangeData(TimeRangeData rangeData)
        {
            if (Children.Count == 0) return;

            double oldStart = Children.Min(c => c.GetTimeRangeData().Start);
            double oldEnd = Children.Max(c => c.GetTimeRangeData().End);
            double oldDur = oldEnd - oldStart;

            double newDur = rangeData.GetDuration();
            foreach (var c in Children)
            {
                TimeRangeData v = c.GetTimeRangeData();

                double localStartValue = oldDur == 0 ? 0 : (v.Start - oldStart) / oldDur;
                double localEndValue = oldDur == 0 ? 0 : (v.End - oldStart) / oldDur;
                double newStart = rangeData.Start + newDur * localStartValue;
                double newEnd = rangeData.Start + newDur * localEndValue;

                TimeRangeData result = new TimeRangeData(newStart, newEnd);

                c.SetTimeRangeData(result);
            }
        }

        public override EffectControlDefaultType GetEffectControlDefaultType()
        {
            return EffectControlDefaultType.Group;
        }
        /// <summary>
        /// With one child, returns that child's state. With more, returns the first child's state
        /// only when every other child is false, and null otherwise.
        /// </summary>
        public override bool? GetIsClickTriggered()
        {
            if (this.Children.Count == 0) return null;
            if (this.Children.Count == 1)
            {
                return this.Children[0].GetIsClickTriggered();
            }

            //这不是和其他Range  类型一样应该都是统一或者全否吗  但你是能影响到图形的啊 难道要按第一个叶对象算？
            var isTrigger = this.Children[0].GetIsClickTriggered();
            if (this.Children.Select(c => c.GetIsClickTriggered()).Skip(1).All(o => o == false))
            {
                return isTrigger;
            }

            return null;

        }
        /// <summary>
        /// Clears every child and then sets only the first, which keeps the pattern
        /// GetIsClickTriggered expects, so reading back returns value. An empty group is ignored.
        /// </summary>
        public override void SetIsClickTriggered(bool value)
        {
            //1、单独不允许操作
            if (Children.Count == 0) return;
            //2、如果只有一个 那就当做单独的
            if (this.Children.Count == 1)
            {
                this.Children[0].SetIsClickTriggered(value);
                return;
            }

            foreach (var c in Children)
            {
                c.SetIsClickTriggered(false);

            }
            this.Children[0].SetIsClickTriggered(value);
        }

        //6/28为了适配alhpa8的蜘蛛网开关功能 取最大的uid（就挺蜘蛛网的 比较暴行好吧）
        public override int GetMaxUID()
        {
            // DefaultIfEmpty keeps Max from throwing on an empty group, in which case the group's
            // own UID is returned.
            return Math.Max(this.UID , this.Children.Select(c=>c.GetMaxUID()).DefaultIfEmpty(this.UID).Max());
        }
    }
}
