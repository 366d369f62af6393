/*
 * Rebuilds one copied shape's animation data from the tags stored on it. Load records the shape's
 * current slide and shape IDs, then collects the tag names TimelineCore accepts. RecoverFromTags
 * handles each non-blank tag by its three-letter prefix: one kind sets the original shape and
 * slide IDs, two add a JSON effect or group, and the last records a group-effect link.
 * ReconnectGroup runs only after all tags are read, attaching effects to groups by UID in link
 * order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorriTro.TimeAxis;
using Microsoft.Office.Interop.PowerPoint;

namespace IxtaVan.Desktop.Timeline
{
    public class XGroupEffectRelationShipPair
    {
        public int GroupID;
        public int EffectID;
        public int Order;
    }

    /// <summary>
    ///     구성도형의 이펙트, 그룹정보
    /// </summary>
    public class XShapeEffectInfo
    {
        /// <summary>
        /// 현재 이펙트인지 파악할 수 있는 의미
        /// </summary>
        public bool IsNative => OldShapeID == NewShapeID;

        /// <summary>
        /// -1 marks an ID that no tag supplied; merging treats a negative old ID as a shape with no
        /// origin data.
        /// </summary>
        public int OldSlideID = -1;

        public int NewSlideID = -1;
        public int OldShapeID = -1;
        public int NewShapeID = -1;

        public XShapeEffectInfo()
        {
            this.Effects = new List<XEffect>();
            this.Groups = new List<XGroup>();
            this.GroupEffectPairs = new List<XGroupEffectRelationShipPair>();
        }

        public List<XEffect> Effects;
        public List<XGroup> Groups;
        /// <summary>
        /// Filled while tags are read and consumed only by ReconnectGroup.
        /// </summary>
        private List<XGroupEffectRelationShipPair> GroupEffectPairs;

        /// <summary>
        /// Names are filtered first, then values are parsed. Group links are resolved only at the
        /// end because a link tag may come before the effect or group it names.
        /// </summary>
        private void LoadCore(Slide slide,
            Shape shape)
        {
            NewSlideID = slide.SlideID;
            NewShapeID = shape.Id;

            Tags tags = shape.Tags;
            int tagCount = tags.Count;
            List<string> keys = new List<string>(tagCount);
            // The Tags collection is indexed from 1 up to Count.
            for (int i = 1; i <= tagCount; i++)
            {
                string key = tags.Name(i);
                if (TimelineCore.IsKeywordKey(key))
                {
                    keys.Add(key);
                }
            }

            this.RecoverFromTags(tags, keys);

            this.ReconnectGroup();
        }

        private void RecoverFromTags(Tags tags,
            IEnumerable<string> keys)
        {
            foreach (var key in keys)
            {
                string val = tags[key];

                if (!string.IsNullOrWhiteSpace(val))
                {
                    if (key.StartsWith("ESO"))
                    {
                        SetOldData(key);
                    }
                    else if (key.StartsWith("ESE"))
                    {
                        AddEffect(val);
                    }
                    else if (key.StartsWith("ESG"))
                    {
                        AddGroup(val);
                    }
                    else if (key.StartsWith("ESR"))
                    {
                        AddRelationShip(key, val);
                    }
                }
            }
        }

        /// <summary>
        /// Both IDs come from the key, not the value: the five characters after the three-letter
        /// prefix hold the shape ID and the next five hold the slide ID. Example: a key whose
        /// characters 3 to 12 read 00012 and 00256 gives shape 12 and slide 256. A part that fails
        /// to parse leaves its ID at -1.
        /// </summary>
        private void SetOldData(string raw)
        {
            var shpIDText = raw.Substring(3, 5);
            var sldIDText = raw.Substring(8, 5);
            if (int.TryParse(shpIDText, out var shpid))
            {
                this.OldShapeID = shpid;
            }

            if (int.TryParse(sldIDText, out var spldId))
            {
                this.OldSlideID = spldId;
            }
        }

        private void AddEffect(string raw)
        {
            var effect = TimelineCore.JsonToXEffect(raw);
            this.Effects.Add(effect);
        }

        private void AddGroup(string raw)
        {
            var group = TimelineCore.JsonToXGroup(raw);
            this.Groups.Add(group);
        }

        /// <summary>
        /// Group ID and effect ID come from the key in the same layout as SetOldData, and the order
        /// comes from the value. Any part that fails to parse becomes 0.
        /// </summary>
        private void AddRelationShip(string keyRaw, string valueRaw)
        {
            string gidText = keyRaw.Substring(3, 5);
            string eidText = keyRaw.Substring(8, 5);
            string ordText = valueRaw;

            int.TryParse(gidText, out var gid);
            int.TryParse(eidText, out var eid);
            int.TryParse(ordText, out var ord);

            var relationShipPair = new XGroupEffectRelationShipPair()
            {
                EffectID = eid,
                GroupID = gid,
                Order = ord,
            };

            this.GroupEffectPairs.Add(relationShipPair);
        }

        /// <summary>
        /// Links are applied in ascending Order, so group children follow the saved order. Links
        /// whose group or effect UID is absent are skipped, and with duplicate UIDs the first match
        /// wins.
        /// </summary>
        private void ReconnectGroup()
        {
            foreach (var pair in this.GroupEffectPairs.OrderBy(p => p.Order))
            {
                var group = this.Groups.FirstOrDefault(g => g.UID == pair.GroupID);
                if (group != null)
                {
                    var eff = this.Effects.FirstOrDefault(e => e.UID == pair.EffectID);
                    if (eff != null)
                    {
                        group.Children.Add(eff);
                    }
                }
            }
        }

        /// <summary>
        /// The only way to get a filled instance, since LoadCore is private.
        /// </summary>
        public static XShapeEffectInfo Load(Slide slide, Shape shape)
        {
            XShapeEffectInfo info = new XShapeEffectInfo();
            info.LoadCore(slide, shape);
            return info;
        }

        public override string ToString()
        {
            return $"shpeffinfo: effs {Effects.Count} grps {Groups.Count} ge {GroupEffectPairs.Count}";
        }
    }
}
