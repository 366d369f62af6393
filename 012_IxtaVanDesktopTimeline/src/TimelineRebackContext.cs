/*
 * Rebuilds an XSequence so it mirrors the live animations of a slide's main sequence, keeping the
 * uid, display name and colour of nodes that still match. Excute reads the visible effects into a
 * pool, pairs old nodes with pool entries by IsSimilar, then hands the leftovers to one
 * SlideMergeContext per OldSlideID and appends their results to the sequence. ForceExcute skips
 * matching and loads the pool as flat nodes. The Visited helper types flatten a sequence into
 * numbered effects for one-to-one matching, and XEffectRenamer tidies effect names by text
 * replacement.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorriTro.TimeAxis;
using Microsoft.Office.Interop.PowerPoint;
using IxtaVan.Desktop.Models;
using Microsoft.Office.Core;
using IxtaVan.Core.Utils;
using IxtaVan.Core.Animation;

namespace IxtaVan.Desktop.Timeline
{
    public enum TimelineEditMode
    {
        RangeMode, ClassicMode
    }

    class TimelineRebackContext
    {
        private Presentation _pres;
        private Slide _slide;
        private XSequence _xsequence;
        private XSequenceCache _cache;
        private XEffectRenamer _renamer = PAXEffectRenamer.Instance;

        /// <summary>
        /// Live effects in main-sequence order; matching consumes them and SelectEffectPoolGroups
        /// empties the list, so it is rebuilt on each run.
        /// </summary>
        private List<XEffect> _effectPool;

        private HashSet<int> _visited;
        private List<SlideMergeContext> _slideMergeContextList;

        public TimelineRebackContext(Presentation pres, Slide slide, XSequence xsequence, XSequenceCache cache)
        {
            _pres = pres;
            _slide = slide;
            _xsequence = xsequence;
            _cache = cache;
        }

        /// <summary>
        /// Order matters: the pool must exist before matching, and TryBestMatchFirst removes the
        /// entries it claims, so MatchOther only places the remainder.
        /// </summary>
        public XSequence Excute()
        {
            CreateEffectPool();
            TryBestMatchFirst();
            MatchOther();
            return _xsequence;
        }

        /// <summary>
        /// Drops all old nodes, so earlier names, colours, uids and groups are not carried over;
        /// every visible effect becomes a top-level node.
        /// </summary>
        public XSequence ForceExcute()
        {
            _xsequence.Nodes.Clear();
            CreateEffectPool();
            foreach (var effect in _effectPool)
            {
                _xsequence.Nodes.Add(effect);
            }
            return _xsequence;
        }

        private void CreateEffectPool()
        {
            // Visibility is cached per shape id, so a shape with several effects is read once;
            // effects on hidden shapes are left out of the pool entirely.
            var shapeVisibleSet = new Dictionary<int, bool>();
            _effectPool = new List<XEffect>();
            foreach (Effect effect in _slide.TimeLine.MainSequence)
            {
                var sid = effect.Shape.Id;
                if (!shapeVisibleSet.TryGetValue(sid, out var visible))
                {
                    visible = effect.Shape.Visible == MsoTriState.msoTrue;
                    shapeVisibleSet.Add(sid, visible);
                }
                if (visible)
                {
                    var newEffect = CreateXEffect(effect);
                    _effectPool.Add(newEffect);
                }
            }
        }

        private XEffect CreateXEffect(Effect effect)
        {
            XEffect xEffect = new XEffect();
            xEffect.DisplayName = _renamer.Rename(effect.DisplayName);
            xEffect.EffectNativeType = AnimationHelper.GetAnimEffectCode(effect);
            xEffect.AbstractTypeCode = (int)NativeAnimType.GetAbstactType(effect);
            xEffect.ShapeID = effect.Shape.Id;
            xEffect.IsExit = (int)effect.Exit;
            xEffect.BehaviorCode = AnimationHelper.CreateBehaviorCode(effect);
            xEffect.OriginIndex = effect.Index;
            // Start is the trigger delay and end is delay plus duration; for example, delay 0.5
            // and duration 2 give 0.5 to 2.5.
            xEffect.TimeRangeData = new TimeRangeData(effect.Timing.TriggerDelayTime, effect.Timing.TriggerDelayTime + effect.Timing.Duration);
            xEffect.AutoReverse = effect.Timing.AutoReverse == MsoTriState.msoTrue;
            // Only on-page-click triggers count as click; with-previous and after-previous both
            // give false.
            xEffect.IsClickTriggered = effect.Timing.TriggerType == MsoAnimTriggerType.msoAnimTriggerOnPageClick;
            var repeatCount = effect.Timing.RepeatCount;
            // A negative repeat count is stored as int.MaxValue, so -1 becomes 2147483647.
            xEffect.RepeatCount = repeatCount < 0 ? int.MaxValue : repeatCount;
            TransparentFix(xEffect);
            return xEffect;
        }

        /// <summary>
        /// For native type 62 with an infinite end, rebuilds the range through FromDelayDuration
        /// from the same start with an infinite duration.
        /// </summary>
        private static void TransparentFix(XEffect xeffect)
        {
            if (xeffect.EffectNativeType == 62 && double.IsPositiveInfinity(xeffect.TimeRangeData.End))
            {
                xeffect.TimeRangeData = TimeRangeData.FromDelayDuration(xeffect.TimeRangeData.Start, double.PositiveInfinity);
            }
        }

        private void TryBestMatchFirst()
        {
            _visited = new HashSet<int>();
            var oldCount = _xsequence.Nodes.Count;
            var xs = _xsequence;
            var pool = _effectPool;
            // The pool is reversed so FirstOrDefault tries the latest live effects first; it is
            // reversed back at the end so the leftovers are again in main-sequence order.
            pool.Reverse();
            // Walks the old nodes from the back so RemoveAt and in-place replacement do not shift
            // nodes not yet visited.
            for (int i = oldCount - 1; i >= 0; i--)
            {
                XNode node = xs.Nodes[i];
                if (node is XEffect)
                {
                    var eff = node as XEffect;

                    var exact = pool.FirstOrDefault(n => n.IsSimilar(eff));
                    if (exact != null)
                    {
                        // Removing the claimed entry keeps each live effect matched at most once;
                        // the old node's uid, name and colour move onto the fresh effect, which
                        // then takes its place.
                        pool.Remove(exact);
                        exact.UID = eff.UID;
                        exact.DisplayName = eff.DisplayName;
                        exact.Color = eff.Color;
                        xs.Nodes[i] = exact;
                        var sid = eff.ShapeID;
                        if (!_visited.Contains(sid))
                        {
                            _visited.Add(sid);
                        }
                    }
                    else
                    {
                        // Old effects with no live counterpart are dropped.
                        xs.Nodes.RemoveAt(i);
                    }
                }
                else if (node is XGroup)
                {
                    var group = node as XGroup;
                    for (int j = group.Children.Count - 1; j >= 0; j--)
                    {
                        XEffect child = group.Children[j];
                        var exact = pool.FirstOrDefault(n => n.IsSimilar(child));
                        if (exact != null)
                        {
                            pool.Remove(exact);
                            exact.UID = child.UID;
                            exact.DisplayName = child.DisplayName;
                            exact.Color = child.Color;
                            group.Children[j] = exact;
                            var sid = exact.ShapeID;
                            if (!_visited.Contains(sid))
                            {
                                _visited.Add(sid);
                            }
                        }
                        else
                        {
                            group.Children.RemoveAt(j);
                        }
                    }
                    // A group reduced to one child is replaced by that child, so it stops being a
                    // group; an emptied group is removed.
                    if (group.Children.Count == 1)
                    {
                        xs.Nodes[i] = group.Children[0];
                    }
                    else if (group.Children.Count == 0)
                    {
                        xs.Nodes.RemoveAt(i);
                    }
                }
            }
            pool.Reverse();
        }

        private void MatchOther()
        {
            _slideMergeContextList = new List<SlideMergeContext>();


            var shapeEffectInfos = GetShapeEffectList();
            SelectEffectPoolGroups(shapeEffectInfos);

            // Every context runs Match and Build before any results are appended.
            foreach (var item in _slideMergeContextList)
            {
                item.Match();
                item.Build();
            }
            // The results and failed matches of all contexts go in first, and only then every
            // context's AppendList, so appended effects end up after all other nodes.
            foreach (var item in _slideMergeContextList)
            {
                _xsequence.Nodes.AddRange(item.ResultList);
                _xsequence.Nodes.AddRange(item.MatchedFailedList);
            }

            foreach (var item in _slideMergeContextList)
            {
                _xsequence.Nodes.AddRange(item.AppendList);
            }

        }

        /// <summary>
        /// Maps shape id to shape over the 1-based Interop Shapes collection; Dictionary.Add throws
        /// if two shapes share an id.
        /// </summary>
        private Dictionary<int, Microsoft.Office.Interop.PowerPoint.Shape> GetShapeIdToIndexMap()
        {
            var shapes = _slide.Shapes;
            var result = new Dictionary<int, Microsoft.Office.Interop.PowerPoint.Shape>();
            var effectCount = shapes.Count;
            for (int i = 1; i <= effectCount; i++)
            {
                var shape = shapes[i];
                result.Add(shape.Id, shape);
            }
            return result;
        }

        private IDictionary<int, XShapeEffectInfo> GetShapeEffectList()
        {
            var effectCount = _effectPool.Count;
            var shapesIdMaps = GetShapeIdToIndexMap();
            var result = new Dictionary<int, XShapeEffectInfo>();
            // Loads one XShapeEffectInfo per distinct shape id that is in the pool and present on
            // the slide; pool shapes not on the slide get no entry and later fall into the -1
            // bucket.
            for (int i = effectCount - 1; i >= 0; i--)
            {
                var effectShapeId = _effectPool[i].ShapeID;
                if (!result.ContainsKey(effectShapeId) && shapesIdMaps.ContainsKey(effectShapeId))
                {
                    var effectShape = shapesIdMaps[effectShapeId];
                    var slideEffectInfo = XShapeEffectInfo.Load(_slide, effectShape);
                    result.Add(effectShapeId, slideEffectInfo);
                }
            }
            return result;
        }

        private void SelectEffectPoolGroups(IDictionary<int, XShapeEffectInfo> infos)
        {
            var maps = new Dictionary<int, List<XEffect>>();
            // One bucket per distinct OldSlideID, plus a -1 bucket that is always present for
            // effects whose shape has no info.
            var oldSlidesCollection = infos.Select(i => i.Value.OldSlideID).Distinct().ToList();
            if (!oldSlidesCollection.Contains(-1))
            {
                oldSlidesCollection.Add(-1);
            }
            foreach (var slideId in oldSlidesCollection)
            {
                maps.Add(slideId, new List<XEffect>());
            }
            foreach (XEffect effect in _effectPool)
            {
                var shapeId = effect.ShapeID;
                if (infos.TryGetValue(shapeId, out XShapeEffectInfo info))
                {
                    var slideId = info.OldSlideID;
                    maps[slideId].Add(effect);
                }
                else
                {
                    maps[-1].Add(effect);
                }
            }

            _slideMergeContextList = new List<SlideMergeContext>();
            foreach (var group in maps)
            {
                var slideId = group.Key;
                var effectList = group.Value;
                // Ids above zero fetch that slide's cached sequence; -1 and 0 start from an empty
                // XSequence.
                XSequence xseq = slideId > 0 ? _cache.Get(_pres, slideId) : new XSequence();

                var mergeCtx = new SlideMergeContext(slideId, xseq, effectList, infos);

                _slideMergeContextList.Add(mergeCtx);
            }
            // The pool is emptied once each effect sits in exactly one bucket.
            _effectPool.Clear();
        }
    }

    public class VisitedXGroup
    {
        public XGroup Group;
        public bool Visited;
        public int Index;
        public VisitedXGroup(XGroup group)
        {
            Group = group;
        }
    }

    public class VisitedXEffect
    {
        public XEffect Effect;
        public bool Visited;
        public int Index;
        public VisitedXGroup Group;

        public VisitedXEffect(XEffect effect)
        {
            Effect = effect;
        }

    }

    public class VisitedXSequence
    {
        public XSequence Origin;
        public VisitedXEffect[] Desendants;
        public VisitedXGroup[] Groups;

        public VisitedXSequence(XSequence origin)
        {
            Origin = origin;
            LoadDesendants(origin);
        }

        /// <summary>
        /// Numbers nodes from 1 in document order, with a group taking the number before its
        /// children, so nodes [E1, G{C1, C2}, E2] give E1 1, G 2, C1 3, C2 4 and E2 5. Only effects
        /// go into Desendants, each child carrying its group.
        /// </summary>
        private void LoadDesendants(XSequence origin)
        {
            var groupList = new List<VisitedXGroup>();
            var effectList = new List<VisitedXEffect>();
            var i = 1;
            foreach (var node in origin.Nodes)
            {
                if (node is XEffect)
                {
                    var eff = node as XEffect;
                    effectList.Add(new VisitedXEffect(eff) { Index = i++ });
                }
                else if (node is XGroup)
                {
                    var g = node as XGroup;
                    var vg = new VisitedXGroup(node as XGroup) { Index = i++ };
                    groupList.Add(vg);
                    foreach (var eff in g.Children)
                    {
                        effectList.Add(new VisitedXEffect(eff) { Index = i++, Group = vg });
                    }
                }
            }
            Desendants = effectList.ToArray();
            Groups = groupList.ToArray();
        }

        /// <summary>
        /// Returns the first unvisited similar effect and marks it, so two identical effects pair
        /// with two different entries; returns null once every similar entry is used.
        /// </summary>
        public VisitedXEffect TryVisited(XEffect effect)
        {
            if (Desendants == null)
            {
                return null;
            }
            foreach (var e in Desendants)
            {
                if (!e.Visited && e.Effect.IsSimilar(effect))
                {
                    e.Visited = true;
                    return e;
                }
            }
            return null;
        }

        /// <summary>
        /// Ignores Visited and leaves it unchanged, so repeated calls return the same first similar
        /// entry.
        /// </summary>
        public VisitedXEffect Match(XEffect effect)
        {
            if (Desendants == null)
            {
                return null;
            }
            foreach (var e in Desendants)
            {
                if (e.Effect.IsSimilar(effect))
                {
                    return e;
                }
            }
            return null;
        }
        public void ClearVisited()
        {
            if (Desendants == null)
            {
                return;
            }
            foreach (var e in Desendants)
            {
                e.Visited = false;
            }
        }
    }

    public class XEffectRenamer
    {
        protected Dictionary<string, string> _map;

        public XEffectRenamer()
        {
            _map = new Dictionary<string, string>()
            {
                { "：",":"},
                { "“","\""},
                { "”","\""},
                { "，",","},
                { "？","?"},
                { "！","!"},
                { "（","("},
                { "）",")"},
                { "组合","组"},
                { "任意多边形","形状"},
                { "直接连接符","连接符"},
                { "Rectangle","矩形"},
                { "Group","组"},
                { "图片","图"},
                { "圆: 空心","空心圆"},
                { "矩形: 圆角","圆角矩形"},

            };
        }

        /// <summary>
        /// Applies every pair in turn to the whole string, so the output of one replacement can be
        /// matched by a later key. Full-width punctuation becomes ASCII and some shape words are
        /// shortened. A null name fails at the first Replace.
        /// </summary>
        public string Rename(string oldName)
        {
            foreach (var kv in _map)
            {
                oldName = oldName.Replace(kv.Key, kv.Value);
            }
            return oldName;
        }
    }

    public class PAXEffectRenamer : XEffectRenamer
    {
        /// <summary>
        /// Prefix keys are replaced wherever they occur in the name, not only at the start, and are
        /// removed as empty text.
        /// </summary>
        public PAXEffectRenamer()
        {
            _map.Add("PA-", string.Empty);
            _map.Add("YOO-MG-", string.Empty);
            _map.Add("MG-YOO-", string.Empty);
            _map.Add("MG-", string.Empty);
        }

        /// <summary>
        /// Built once, on first access to Instance.
        /// </summary>
        private static Lazy<PAXEffectRenamer> _renamer = new Lazy<PAXEffectRenamer>();
        public static XEffectRenamer Instance => _renamer.Value;
    }

}
