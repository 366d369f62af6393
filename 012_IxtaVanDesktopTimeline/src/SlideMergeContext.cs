/*
 * Merges the animations of effects copied from one source slide into an order taken from that
 * slide's original sequence. The constructor keeps only the infos whose old slide is SlideID,
 * keyed by new shape ID. Match must run first and sorts each new effect into matched, match-failed
 * or no-data lists. Build then fills ResultList from matched effects and groups, and
 * MatchedFailedList by ordering failed effects against a FakeXSequence made from their shapes'
 * saved data. It fills AppendList from effects with no usable data, and finally regroups both
 * ordered lists when they form equal runs of one Index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TorriTro.TimeAxis;

namespace IxtaVan.Desktop.Timeline
{
    /// <summary>
    /// One matched entry: Index is its position in the original sequence and SecondaryIndex is its
    /// arrival rank, used to break ties.
    /// </summary>
    public class VisitedXNode
    {
        public XNode Node;
        public int Index;
        public int SecondaryIndex;
    }

    /// <summary>
    /// 슬라이드 머지 컨텍스트 정보
    /// </summary>
    public class SlideMergeContext
    {
        public int SlideID;
        private VisitedXSequence _originSequence;
        /// <summary>
        /// Effects to sort; emptied and set to null at the end of Match, so Match can run only once
        /// per context.
        /// </summary>
        private List<XEffect> _effectPool;
        /// <summary>
        /// Infos whose OldSlideID equals SlideID, keyed by NewShapeID.
        /// </summary>
        private IDictionary<int, XShapeEffectInfo> _cinfos;
        private IDictionary<int, XShapeEffectInfo> _infos;

        private List<VisitedXNode> _matchedList;
        /// <summary>
        /// Effects whose shape has origin data but no match in the original sequence; they keep
        /// their new ShapeID.
        /// </summary>
        private List<XEffect> _matchedFailedList;
        /// <summary>
        /// Effects whose shape has no info here, or whose info lacks an old shape or slide ID.
        /// </summary>
        private List<XEffect> _nodataList;
        private AbstractGroupPool _abstractGroupPool;

        public List<XNode> ResultList;

        public List<XNode> MatchedFailedList;

        public List<XEffect> AppendList;

        public SlideMergeContext(int slideId, XSequence originSequence, IEnumerable<XEffect> newEffects, IDictionary<int, XShapeEffectInfo> infos)
        {
            this.SlideID = slideId;
            this._originSequence = new VisitedXSequence(originSequence);
            this._effectPool = new List<XEffect>(newEffects);
            var cinfo = infos.Values.Where(i => i.OldSlideID == slideId).ToArray();
            // ToDictionary throws if two of these infos share a NewShapeID.
            this._cinfos = cinfo.ToDictionary(i => i.NewShapeID);
            this._infos = infos;

            ResultList = new List<XNode>();
            this.MatchedFailedList = new List<XNode>();
            this.AppendList = new List<XEffect>();
        }

        public void Match()
        {
            _matchedList = new List<VisitedXNode>();
            _matchedFailedList = new List<XEffect>();
            _nodataList = new List<XEffect>();
            _abstractGroupPool = new AbstractGroupPool();

            int sublabel = 1;
            foreach (var st in this._effectPool)
            {
                int id = st.ShapeID;

                if (this._cinfos.TryGetValue(id, out var info))
                {
                    if (info.OldShapeID < 0 || info.OldSlideID < 0)
                    {
                        _nodataList.Add(st);
                        continue;
                    }

                    // Matching runs on a separate XEffect given the old shape ID, so the lookup
                    // can find the original effect. st keeps its new shape ID and only takes the
                    // found Index.
                    var eff = new XEffect(st);
                    eff.ShapeID = info.OldShapeID;

                    var find = _originSequence.Match(eff);
                    if (find != null)
                    {
                        st.Index = find.Index;
                        if (find.Group == null)
                        {
                            _matchedList.Add(new VisitedXNode()
                            {
                                Index = find.Index,
                                Node = st,
                                SecondaryIndex = sublabel++
                            }) ;
                        }
                        else
                        {
                            XGroup group = find.Group.Group;
                            // As in FakeXSequence.Build, only the first effect of a group enters
                            // _matchedList, at the group's index; the rest join the group's pool
                            // list.
                            if (_abstractGroupPool.TryGetValue(group, out var effects))
                            {
                                effects.Add(st);
                            }
                            else
                            {
                                effects = new List<XEffect>() { st };
                                _abstractGroupPool.Add(group, effects);
                                _matchedList.Add(new VisitedXNode()
                                {
                                    Index = find.Group.Index,
                                    Node = group,
                                    SecondaryIndex = sublabel++
                                }) ;
                            }
                        }
                    }
                    else
                    {
                        _matchedFailedList.Add(st);
                    }
                }
                else
                {
                    _nodataList.Add(st);
                }
            }

            this._effectPool.Clear();
            this._effectPool = null;
        }

        /// <summary>
        /// Orders matched entries by original index, then by arrival rank. Each group is expanded
        /// through AbstractGroupPool.Combine with this slide's infos, and groups that yield nothing
        /// are dropped. ResultList is then offered for regrouping.
        /// </summary>
        public void BuildMatchedResult()
        {
            var nodes = this._matchedList
               .OrderBy(i => i.Index)
               .ThenBy(i => i.SecondaryIndex)
               .Select(i => i.Node)
               .ToList();

            foreach (var node in nodes)
            {
                if (node is XEffect)
                {
                    var eff = node as XEffect;
                    ResultList.Add(eff);
                }
                else if (node is XGroup)
                {
                    var group = node as XGroup;
                    if (_abstractGroupPool.TryGetValue(group, out var effects))
                    {
                        var results = _abstractGroupPool.Combine(group, effects, _cinfos);
                        if (results.Length != 0)
                        {
                            ResultList.AddRange(results);
                        }
                    }
                }
            }

            ResortMatchedListByGroup();
        }

        /// <summary>
        /// Returns each failed effect's shape info once, in the order the failed effects first
        /// mention it. Failed effects still carry new shape IDs, which is what _cinfos is keyed by.
        /// </summary>
        private IList<XShapeEffectInfo> GetMatchedFailedShapeEffectInfoList()
        {
            HashSet<int> visited = new HashSet<int>();
            var infos = new List<XShapeEffectInfo>();
            foreach (var eff in this._matchedFailedList)
            {
                int shpId = eff.ShapeID;
                if (!visited.Contains(shpId))
                {
                    visited.Add(shpId);
                    if (this._cinfos.TryGetValue(shpId, out var info))
                    {
                        infos.Add(info);
                    }
                }
            }
            visited.Clear();

            return infos;
        }

        /// <summary>
        /// The FakeXSequence places saved effects on NewShapeID, the same IDs the failed effects
        /// carry, so its Build can match them. Effects it still cannot match come last.
        /// </summary>
        public void BuildMatchedFaildedResult()
        {
            FakeXSequence seq = new FakeXSequence(this.GetMatchedFailedShapeEffectInfoList());
            var nodes = seq.Build(this._matchedFailedList);
            this.MatchedFailedList = new List<XNode>(nodes);

            ResortMatchedFailedListByGroup();
        }

        /// <summary>
        /// Lists of two or fewer nodes stay as they are. Otherwise group sizes from 20 down to 2
        /// are tried, and the first size that fits replaces the list.
        /// </summary>
        private void ResortMatchedListByGroup()
        {
            if (this.ResultList == null)
            {
                return;
            }

            if (this.ResultList.Count <= 2)
            {
                return;
            }

            for (int i = 20; i >= 2; i--)
            {
                if (TryResortListByGroup(
                    this.ResultList,
                    i,
                    out var list))
                {
                    this.ResultList = list;
                    break;
                }
            }
        }

        private void ResortMatchedFailedListByGroup()
        {
            if (this.MatchedFailedList == null)
            {
                return;
            }

            if (this.MatchedFailedList.Count <= 2)
            {
                return;
            }

            for (int i = 20; i >= 2; i--)
            {
                if (TryResortListByGroup(
                    this.MatchedFailedList,
                    i,
                    out var list))
                {
                    this.MatchedFailedList = list;
                    break;
                }
            }
        }

        /// <summary>
        /// Succeeds when the list splits into at least two consecutive runs of groupCount nodes
        /// that each share one Index. The runs are then interleaved: the first node of every run
        /// comes first, then every second node, and so on. Example: six nodes with Indexes
        /// 1,1,1,2,2,2 fail sizes 20 to 4 and succeed at 3, giving positions 0,3,1,4,2,5.
        /// </summary>
        private bool TryResortListByGroup(
            List<XNode> oldNodes,
            int groupCount,
            out List<XNode> nodes)
        {
            int len = oldNodes.Count;

            nodes = null;

            if (len == 2)
            {
                return false;
            }

            if (len % groupCount != 0)
            {
                return false;
            }

            int count = len / groupCount;
            if (count <= 1)
            {
                return false;
            }

            // Each run is checked against its first node, and one mismatch rejects this size.
            for (int i = 0; i < count; i++)
            {
                int j = i * groupCount;
                XNode anchor = oldNodes[j];
                for (int k = 1; k < groupCount; k++)
                {
                    var target = oldNodes[++j];
                    if (anchor.Index != target.Index)
                    {
                        return false;
                    }
                }
            }

            nodes = new List<XNode>();

            for (int i = 0; i < groupCount; i++)
            {
                for (int j = 0; j < count; j++)
                {
                    // Reads the runs column by column: with groupCount 3 and count 2, i=0 takes
                    // positions 0 and 3, and i=1 takes 1 and 4.
                    int idx = i + j * groupCount;
                    var oldNode = oldNodes[idx];
                    nodes.Add(oldNode);
                }
            }

            return true;
        }

        public void BuildAppendResult()
        {
            AppendList = new List<XEffect>(_nodataList);
        }

        /// <summary>
        /// Match must have run first. This order fills ResultList, then MatchedFailedList, then
        /// AppendList.
        /// </summary>
        public void Build()
        {
            this.BuildMatchedResult();
            this.BuildMatchedFaildedResult();
            this.BuildAppendResult();
        }

        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append($"slideid: {this.SlideID}");
            sb.Append($" oseqc: {this._originSequence.Origin.Nodes.Count}");
            return sb.ToString();
        }
    }
}
