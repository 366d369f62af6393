/*
 * Converts a slide's animation timeline into the XSequence model and stores it again. Reback and
 * ForceReback pass the slide, its presentation, any existing sequence and the cache to
 * TimelineRebackContext. They then renumber UIDs in walk order and refresh the indexes.
 * SaveTimeline writes the sequence into the cache under the presentation's file name and slide ID.
 * SaveToShapes keeps the same sequence as JSON strings in each shape's Tags, keyed by formatted
 * UIDs, and strips those keys from shapes the sequence no longer uses. The tag keys come from
 * UIDs, so they are only distinct when the UIDs are, as ResetUID makes them.
 */
using System;
using RGBValue = IxtaVan.Core.Color;
using System.Linq;
using System.Collections.Generic;
using System.IO;

using Microsoft.Office.Interop.PowerPoint;
using Newtonsoft.Json.Linq;

using IxtaVan.Core;
using IxtaVan.Desktop.Models;
using Slide = Microsoft.Office.Interop.PowerPoint.Slide;
using Shape = Microsoft.Office.Interop.PowerPoint.Shape;
using Presentation = Microsoft.Office.Interop.PowerPoint.Presentation;
using TorriTro.TimeAxis;

namespace IxtaVan.Desktop.Timeline
{
    /// <summary>
    /// Holds only static members and no state; every call works on the slide, cache and sequence it
    /// is given.
    /// </summary>
    public class TimelineCore
    {
        #region public   ===================================================================
        // Reback
        // SortTaskPane
        // SaveToShapes

        /// <summary>
        /// rebuild XSequence from an external xml data
        /// <para>slide and is based on slide and slide id to get external xml file</para>
        /// <para>if xsequence is not null, we could use xsequence as a demobilization data source</para>
        /// <para>if xsequence is null and external xml not found, we could create demobilization data from PowerPoint build-in timeline</para>
        /// </summary>
        /// <returns></returns>
        public static XSequence Reback(XSequenceCache cache, Slide slide, XSequence xsequence)
        {
            // A slide whose parent is not a Presentation gives null instead of a sequence, so
            // callers must check the result.
            var presentation = slide.Parent as Presentation;
            if (presentation == null)
            {
                return null;
            }
            // The context does the rebuild; the result is then renumbered from 1 and reindexed so
            // UIDs and indexes follow the new node order.
            var context = new TimelineRebackContext(presentation, slide, xsequence, cache);
            var newSequence = context.Excute();
            ResetUID(newSequence);
            newSequence.UpdateIndex();
            return newSequence;
        }

        /// <summary>
        /// Same steps as Reback except that the context runs ForceExcute; null is returned under
        /// the same condition.
        /// </summary>
        public static XSequence ForceReback(XSequenceCache cache, Slide slide, XSequence xsequence)
        {
            var presentation = slide.Parent as Presentation;
            if (presentation == null)
            {
                return null;
            }
            var context = new TimelineRebackContext(presentation, slide, xsequence, cache);
            var newSequence = context.ForceExcute();
            ResetUID(newSequence);
            newSequence.UpdateIndex();
            return newSequence;
        }

        /// <summary>
        /// One counter is shared across the whole walk, and a group takes its number before its
        /// children. For an effect, then a group of two, then an effect, the UIDs are 1, 2, 3, 4,
        /// 5. Nodes that are neither XEffect nor XGroup keep their UID and do not advance the
        /// counter.
        /// </summary>
        private static void ResetUID(XSequence sequence)
        {
            var uid = 1;
            foreach (var node in sequence.Nodes)
            {
                if (node is XEffect)
                {
                    (node as XEffect).UID = uid++;
                }
                else if (node is XGroup)
                {
                    var g = node as XGroup;
                    (node as XGroup).UID = uid++;
                    foreach (var eff in g.Children)
                    {
                        eff.UID = uid++;
                    }
                }
            }
        }

        /// <summary>
        /// Sort the taskpane with index order
        /// </summary>
        /// <param name="slide"></param>
        /// <param name="xSequence"></param>
        public static void SortTaskPane(Slide slide, XSequence xSequence)
        {
            var sequence = slide.TimeLine.MainSequence;
        }

        public static void SaveTimeline(XSequenceCache cache, Slide slide, XSequence sequence)
        {
            var presentation = slide.Parent as Presentation;
            if (presentation == null)
            {
                return;
            }
            // The cache key is the file name without folder or extension plus the slide ID, so
            // slide 256 of Deck.pptx is stored under Deck and 256.
            var fileName = Path.GetFileNameWithoutExtension(presentation.FullName);
            // Except in normal Save API, we don't actually write to slide
            cache.Update(fileName, slide.SlideID, sequence);
        }

        /// <summary>
        /// write xsequence to shapes
        /// </summary>
        /// <param name="slide"></param>
        /// <param name="sequence"></param>
        public static void SaveToShapes(Slide slide, XSequence sequence)
        {
            if (!Initializer.IsVSTOProject)
            {
                // WPS dosn't support Shape.Tag, set any value in Shape.Tag will make WPS crash
                return;
            }
            // Dictionary.Add throws if two shapes report the same Id, so this relies on shape IDs
            // being unique within the slide.
            var spidMap = new Dictionary<int, Shape>();
            foreach (Shape shape in slide.Shapes)
            {
                spidMap.Add(shape.Id, shape);
            }

            var spidSet = GetShapeIdInSequence(sequence);
            // Every shape on the slide is visited and loses all ES-prefixed tags, so data from an
            // earlier save does not linger on it. Shapes the sequence uses then get their nodes and
            // an origin tag.
            foreach (var spid in spidMap.Keys)
            {
                Tags tags = spidMap[spid].Tags;
                if (spidSet.Contains(spid))
                {
                    ClearShapeTag(tags);
                    // A group is selected whole when any of its children targets this shape;
                    // SaveGroupToShape then writes only those children.
                    var tmpArray = sequence.Nodes.Where(n => ContainSpid(n, spid)).ToArray();

                    SaveNodesToShape(spid, tags, tmpArray);
                    // Records the shape ID and slide ID the shape had when saved, as a key such as
                    // ESO0004200256 for shape 42 on slide 256.
                    SaveShapeInfo(slide.SlideID, spid, tags);
                }
                else
                {
                    ClearShapeTag(tags);
                }
            }
        }

        /// <summary>
        /// Get the shape ids used in sequence
        /// </summary>
        /// <param name="sequence"></param>
        /// <returns></returns>
        private static HashSet<int> GetShapeIdInSequence(XSequence sequence)
        {
            // The HashSet keeps each shape ID once even when several effects, inside or outside
            // groups, animate the same shape.
            var idSet = new HashSet<int>();
            foreach (var node in sequence.Nodes)
            {
                if (node is XEffect)
                {
                    var spid = (node as XEffect).ShapeID;
                    if (!idSet.Add(spid))
                    {   // mark this spid is already registed
                        idSet.Add(spid);
                    }
                }
                else if (node is XGroup)
                {
                    foreach (var eff in (node as XGroup).Children)
                    {
                        var spid = eff.ShapeID;
                        if (!idSet.Add(spid))
                        {   // mark this spid is already registed
                            idSet.Add(spid);
                        }
                    }
                }
            }
            return idSet;
        }

        /// <summary>
        /// Nodes that are neither an effect nor a group never match.
        /// </summary>
        private static bool ContainSpid(XNode node, int spid)
        {
            if (node is XEffect)
            {
                return (node as XEffect).ShapeID == spid;
            }
            else if (node is XGroup)
            {
                return (node as XGroup).Children.Any(c => c.ShapeID == spid);
            }
            return false;
        }

        /// <summary>
        /// Key templates pad each number to five digits. Effect UID 7 gives ESE00007, and group 3
        /// holding effect 7 gives ESR0000300007. Every key starts with ES, which is how
        /// IsKeywordKey finds them when clearing.
        /// </summary>
        internal const string OriginIDKey = "ESO{0:00000}{1:00000}";
        internal const string GroupKey = "ESG{0:00000}";
        internal const string EffectKey = "ESE{0:00000}";
        internal const string GroupEffectRelationshipKey = "ESR{0:00000}{1:00000}";
        /// <summary>
        /// Save the xnodes' information into the shape object with the shape id equal to spid
        /// </summary>
        /// <param name="spid"></param>
        /// <param name="tags"></param>
        /// <param name="nodes"></param>
        private static void SaveNodesToShape(int spid, Tags tags, IEnumerable<XNode> nodes)
        {
            foreach (var node in nodes)
            {
                if (node is XGroup)
                {
                    var group = node as XGroup;
                    SaveGroupToShape(spid, tags, group);
                }
                else if (node is XEffect)
                {
                    var effect = node as XEffect;
                    SaveEffectToShape(tags, effect);
                }
            }
        }

        /// <summary>
        /// One tag per effect, named from its UID and holding its JSON.
        /// </summary>
        private static void SaveEffectToShape(Tags tags, XEffect effect)
        {
            var json = XEffectToJson(effect);
            var key = CreateEffectKey(effect);
            tags.Add(key, json);
        }

        private static string CreateGroupKey(XGroup group)
        {
            return string.Format(GroupKey, group.UID);
        }

        private static string CreateEffectKey(XEffect effect)
        {
            return string.Format(EffectKey, effect.UID);
        }

        private static void SaveGroupToShape(int spid, Tags tags, XGroup group)
        {
            // The relationship tag's value is the child's 1-based position in the group, so the
            // second child stores "2". Only children on this shape are written, but the group tag
            // below holds the group's own fields on every shape the group touches.
            for (int i = 0, count = group.Children.Count; i < count; i++)
            {
                var effect = group.Children[i];
                if (effect.ShapeID == spid)
                {
                    var relationShipKey = CreateRelationShipKey(group, effect);
                    tags.Add(relationShipKey, (i + 1).ToString());
                    SaveEffectToShape(tags, effect);
                }
            }
            var groupKey = CreateGroupKey(group);
            var json = XGroupToJson(group);
            tags.Add(groupKey, json);

        }

        private static string CreateRelationShipKey(XGroup group, XEffect effect)
        {
            return string.Format(GroupEffectRelationshipKey, group.UID, effect.UID);
        }

        private static void SaveShapeInfo(int slideId, int shapeId, Tags tags)
        {
            string key = string.Format(OriginIDKey, shapeId, slideId);
            tags.Add(key, "OLDID");
        }

        private static void SaveShapeInfo(Slide slide, Shape shape)
        {
            string key = string.Format(OriginIDKey, shape.Id, slide.SlideID);
            shape.Tags.Add(key, "OLDID");
        }

        private static void ClearShapeTag(Tags tags)
        {
            // PowerPoint Tags are indexed from 1 to Count. Matching names are gathered first and
            // deleted afterwards, because deleting inside the loop would shift the remaining
            // indexes and skip entries.
            var length = tags.Count;
            var list = new List<string>(length);
            for (int i = 1; i <= length; i++)
            {
                var key = tags.Name(i);
                if (IsKeywordKey(key))
                {
                    list.Add(key);
                }
            }
            foreach (var key in list)
            {
                tags.Delete(key);
            }
        }
        #endregion public ================================================================

        #region Xml Io
        /// <summary>
        /// Any tag name beginning with ES matches, so ClearShapeTag removes every tag with that
        /// prefix, whoever wrote it.
        /// </summary>
        internal static bool IsKeywordKey(string key)
        {
            return key.StartsWith("ES");
        }

        /// <summary>
        /// Field names are lowercase except autoReverse and isClickTriggered, which JsonToXEffect
        /// reads with the same casing, so a rename here needs the same rename there. The colour is
        /// stored as a long and read back through RGBValue.Parse. The output is compact single-line
        /// JSON.
        /// </summary>
        internal static string XEffectToJson(XEffect effect)
        {
            JObject json = new JObject();
            json.Add("index".ToLower(), effect.Index);
            json.Add("name".ToLower(), effect.Name);
            json.Add("color".ToLower(), effect.Color.ToLong());
            json.Add("uid".ToLower(), effect.UID);
            json.Add("displayname".ToLower(), effect.DisplayName);
            json.Add("abstypecode".ToLower(), effect.AbstractTypeCode);
            json.Add("spid".ToLower(), effect.ShapeID);
            json.Add("nativeid".ToLower(), effect.EffectNativeType);
            json.Add("isexit".ToLower(), effect.IsExit);
            json.Add("bhvcode".ToLower(), effect.BehaviorCode);
            json.Add("oindex".ToLower(), effect.OriginIndex);
            json.Add("autoReverse", effect.AutoReverse);
            json.Add("isClickTriggered", effect.IsClickTriggered);
            json.Add("rangedatastart".ToLower(), effect.TimeRangeData.Start);
            json.Add("rangedataend".ToLower(), effect.TimeRangeData.End);
            return json.ToString(Newtonsoft.Json.Formatting.None);
        }

        /// <summary>
        /// Every field is optional: a missing key leaves the value a new XEffect starts with. A
        /// present value of the wrong JSON type makes its cast throw.
        /// </summary>
        internal static XEffect JsonToXEffect(string xjson)
        {
            JObject json = JObject.Parse(xjson);
            XEffect effect = new XEffect();
            if (json.TryGetValue("index", out var index))
            {
                effect.Index = (int)index;
            }
            if (json.TryGetValue("name", out var name))
            {
                effect.Name = (string)name;
            }
            if (json.TryGetValue("color", out var color))
            {
                effect.Color = RGBValue.Parse((long)color);
            }
            if (json.TryGetValue("uid", out var uid))
            {
                effect.UID = (int)uid;
            }
            if (json.TryGetValue("displayname", out var displayname))
            {
                effect.DisplayName = (string)displayname;
            }
            if (json.TryGetValue("abstypecode", out var abstypecode))
            {
                effect.AbstractTypeCode = (int)abstypecode;
            }
            if (json.TryGetValue("spid", out var spid))
            {
                effect.ShapeID = (int)spid;
            }
            if (json.TryGetValue("nativeid", out var nativeid))
            {
                effect.EffectNativeType = (int)nativeid;
            }
            if (json.TryGetValue("isexit", out var isexit))
            {
                effect.IsExit = (int)isexit;
            }
            if (json.TryGetValue("bhvcode", out var bhvcode))
            {
                effect.BehaviorCode = (string)bhvcode;
            }
            if (json.TryGetValue("oindex", out var oindex))
            {
                effect.OriginIndex = (int)oindex;
            }
            if (json.TryGetValue("autoReverse", out var autoReverse))
            {
                effect.AutoReverse = (bool)autoReverse;
            }
            if (json.TryGetValue("isClickTriggered", out var isClickTriggered))
            {
                effect.IsClickTriggered = (bool)isClickTriggered;
            }
            if (json.TryGetValue("rangedatastart", out var rangedatastart))
            {
                // Start and end are set separately, each building a new TimeRangeData that keeps
                // the other bound, so either key may be absent.
                effect.TimeRangeData = new TimeRangeData((double)rangedatastart, effect.TimeRangeData.End);
            }
            if (json.TryGetValue("rangedataend", out var rangedataend))
            {
                effect.TimeRangeData = new TimeRangeData(effect.TimeRangeData.Start, (double)rangedataend);
            }
            return effect;
        }

        /// <summary>
        /// Holds only the group's own fields; which effects belong to it is carried by the ESR
        /// relationship tags.
        /// </summary>
        internal static string XGroupToJson(XGroup group)
        {
            JObject json = new JObject();
            json.Add("index".ToLower(), group.Index);
            json.Add("name".ToLower(), group.Name);
            json.Add("color".ToLower(), group.Color.ToLong());
            json.Add("uid".ToLower(), group.UID);
            json.Add("displayname".ToLower(), group.DisplayName);
            return json.ToString();

        }

        /// <summary>
        /// Mirrors XGroupToJson: missing keys leave the defaults of a new XGroup, and no children
        /// are restored here.
        /// </summary>
        internal static XGroup JsonToXGroup(string xjson)
        {
            JObject json = JObject.Parse(xjson);
            XGroup group = new XGroup();
            if (json.TryGetValue("index", out var index))
            {
                group.Index = (int)index;
            }
            if (json.TryGetValue("name", out var name))
            {
                group.Name = (string)name;
            }
            if (json.TryGetValue("color", out var color))
            {
                group.Color = RGBValue.Parse((long)color);
            }
            if (json.TryGetValue("uid", out var uid))
            {
                group.UID = (int)uid;
            }
            if (json.TryGetValue("displayname", out var displayname))
            {
                group.DisplayName = (string)displayname;
            }
            return group;
        }
        #endregion
    }
}
