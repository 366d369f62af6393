/*
 * Keeps in-memory copies of each slide's animation sequence, grouped by presentation, and moves
 * them to and from the slide's custom XML parts. XSequenceCache maps a presentation's file name to
 * a PresentationCache, which maps slide IDs to XSequence copies. Update only stores in memory. Get
 * answers from memory and otherwise reads the newest marked XML part of the slide. FlushCache and
 * CoverCache write every cached sequence back to its slide; Flush then empties the presentation's
 * entry, while Cover keeps it so later reads still come from memory.
 */
using TorriTro.TimeAxis;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using IxtaVan.Core;
using IxtaVan.Core.Utils;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;
using Office = Microsoft.Office.Core;

namespace IxtaVan.Desktop.Models
{
    /// <summary>
    /// 幻灯数据缓存
    /// </summary>
    public class XSequenceCache
    {
        /// <summary>
        /// Keyed by the file name without folder or extension, so a deck saved as Deck.pptx is
        /// stored under "Deck".
        /// </summary>
        public Dictionary<string, PresentationCache> Cache = new Dictionary<string, PresentationCache>();

        /// <summary>
        /// Creates the presentation entry on first use. PresentationCache.Update stamps the slide
        /// ID on the passed sequence and stores a new XSequence built from it.
        /// </summary>
        public void Update(string fileName, int slideID, XSequence sequence)
        {
            if(Cache.TryGetValue(fileName, out var presCache))
            {
                presCache.Update(slideID, sequence);
                return;
            }

            presCache = new PresentationCache()
            {
                PresentationName = fileName
            };
            presCache.Update(slideID, sequence);
            Cache.Add(fileName, presCache);
        }
        public void Update(PowerPoint.Presentation pres, int slideID, XSequence sequence)
        {
            var fileName = Path.GetFileNameWithoutExtension(pres.FullName);

            Update(fileName, slideID, sequence);
        }

        /// <summary>
        /// When the sequence found does not carry the requested ID, the slide with that ID is
        /// searched for and its zero-based position in the deck is used as the key for a second
        /// lookup. If no slide has the ID, an empty sequence is returned.
        /// </summary>
        public XSequence Get(PowerPoint.Presentation pres, int slideID)
        {
            string fileName = Path.GetFileNameWithoutExtension(pres.FullName);
            var seq = Get(pres, fileName, slideID);
            if (seq.SlideID != slideID)
            {
                int tryId = -1;
                int i = 0;
                var slides = pres.Slides.Cast<PowerPoint.Slide>().ToList();
                foreach (var slide in slides)
                {
                    if (slide.SlideID == slideID)
                    {
                        tryId = i; break;
                    }
                    ++i;
                }
                if(tryId == -1)
                {
                    return new XSequence();
                }
                else
                {
                    seq = Get(pres, fileName, tryId);
                }
            }
            
            return seq;
        }
        /// <summary>
        /// A presentation with a cache entry is always answered by its PresentationCache. Otherwise
        /// the slide's XML is read directly and the result is not cached.
        /// </summary>
        public XSequence Get(PowerPoint.Presentation pres, string fileName, int slideID)
        {
            if (Cache.TryGetValue(fileName, out var presCache))
            {
                return presCache.Get(pres, slideID);
            }

            PowerPoint.Slide slide = null;
            if (SlideHelper.TryGetSlideByID(pres, slideID, out slide))
            {
                return FromSlide(slide);
            }

            return new XSequence();
        }

        private XSequence FromSlide(PowerPoint.Slide slide)
        {
            return PresentationCache.GetSequenceData(slide);
        }

        /// <summary>
        /// Writes the cached sequences to their slides and drops them from memory. Later Gets read
        /// back from slide XML.
        /// </summary>
        public void FlushCache(PowerPoint.Presentation pres)
        {
            var fileName = Path.GetFileNameWithoutExtension(pres.FullName);

            if (Cache.TryGetValue(fileName, out var presCache))
            {
                presCache.Flush(pres);
            }
        }

        /// <summary>
        /// Writes the cached sequences to their slides but keeps them in memory.
        /// </summary>
        public void CoverCache(PowerPoint.Presentation pres)
        {
            var fileName = Path.GetFileNameWithoutExtension(pres.FullName);

            if (Cache.TryGetValue(fileName, out var presCache))
            {
                presCache.Cover(pres);
            }
        }
    }

    /// <summary>
    /// 演示文稿数据缓存
    /// </summary>
    public class PresentationCache
    {
        public string PresentationName;
        /// <summary>
        /// Slide ID to stored sequence. Entries come only from Update; sequences read from slide
        /// XML are never added here.
        /// </summary>
        public Dictionary<int, XSequence> Sequences = new Dictionary<int, XSequence>();

        /// <summary>
        /// 更新缓存数据
        /// </summary>
        /// <param name="slideID">幻灯ID</param>
        /// <param name="sequence">视频时间轴数据</param>
        public void Update(int slideID, XSequence sequence)
        {
            // Set on the caller's object before the copy is made, so both the caller's sequence
            // and the stored one carry the key they are filed under.
            sequence.SlideID = slideID;

            if (Sequences.TryGetValue(slideID, out var oldSeq))
            {
                // 二者略有不同，所以此处使用复制，而非直接 赋值
                Sequences[slideID] = new XSequence(sequence) { SlideID = slideID };
            }
            else
            {
                Sequences.Add(slideID, new XSequence(sequence) { SlideID = slideID });
            }

        }

        /// <summary>
        /// 获取缓存文件
        /// </summary>
        /// <param name="slideID">幻灯ID</param>
        /// <returns></returns>
        public XSequence Get(PowerPoint.Presentation pres, int slideID)
        {
            if (Sequences.TryGetValue(slideID, out var cache))
            {
                return cache;
            }

            // FindBySlideID throws when no slide has the ID. That exception is swallowed and an
            // empty sequence is returned.
            try
            {
                var slide = pres.Slides.FindBySlideID(slideID);
                return GetSequenceData(slide);
            }
            catch (Exception)
            {
            }
            return new XSequence();
        }

        /// <summary>
        /// A slide that no longer exists or fails to write is skipped silently. The cache is
        /// cleared anyway, so an unwritten sequence is lost from memory.
        /// </summary>
        public void Flush(PowerPoint.Presentation pres)
        {
            foreach (var pair in Sequences)
            {
                var key = pair.Key;
                var val = pair.Value;

                try
                {
                    SetSequenceData(pres.Slides.FindBySlideID(key), val);
                }
                catch (Exception)
                {
                }
            }

            Sequences.Clear();
        }

        /// <summary>
        /// Same writes as Flush, but the entries are kept and each failure is logged.
        /// </summary>
        public void Cover(PowerPoint.Presentation pres)
        {
            foreach(var pair in Sequences)
            {
                var key = pair.Key;
                var val = pair.Value;

                try
                {
                    SetSequenceData(pres.Slides.FindBySlideID(key), val);
                }
                catch (Exception ex)
                {
                    Logger.Warn($"PresentationCache.Cover: SetSequenceData 出现异常 {ex.Message}");
                }                
            }
        }

        /// <summary>
        /// Replaces the slide's stored sequence: every part whose root element's base name contains
        /// "xseqc" is deleted, then a new part is added holding the serialized sequence.
        /// </summary>
        internal static void SetSequenceData(PowerPoint.Slide slide, XSequence sequence)
        {
            var customerData = slide.CustomerData;
            try
            {
                // Reverse buffers all matching parts before the loop starts, so deleting them does
                // not change the collection while it is being enumerated.
                var oldParts = customerData.OfType<Office.CustomXMLPart>().Where(part =>
                {
                    var element = part.DocumentElement;
                    if (element == null)
                    {
                        return false;
                    }
                    var baseName = element.BaseName;
                    if (string.IsNullOrWhiteSpace(baseName))
                    {
                        return false;
                    }
                    return baseName.Contains("xseqc");
                }).Reverse();

                foreach (var part in oldParts)
                {
                    part.Delete();
                }
            }
            catch (Exception)
            {
            }

            // Runs even when finding or deleting the old parts failed, so a new part is always
            // attempted.
            SetSequenceData(customerData.Add(), sequence);
        }
        /// <summary>
        /// Serializes to UTF-8 bytes in memory, then loads that text as the part's XML.
        /// </summary>
        internal static void SetSequenceData(Office.CustomXMLPart xmlPart, XSequence sequence)
        {
            using (var stream = new MemoryStream())
            {
                XmlHelper.Serialize<XSequence>(sequence, stream, false);
                xmlPart.LoadXML(Encoding.UTF8.GetString(stream.ToArray()));
            }
        }
        /// <summary>
        /// Scans parts from last to first, so the most recently added matching part wins when
        /// several exist. Any COM or parsing error is logged and gives an empty sequence.
        /// </summary>
        internal static XSequence GetSequenceData(PowerPoint.Slide slide)
        {
            var customerData = slide.CustomerData;
            try
            {
                foreach (var part in customerData.OfType<Office.CustomXMLPart>().Reverse())
                {
                    var element = part.DocumentElement;
                    if (element != null)
                    {
                        var baseName = element.BaseName;
                        if (!string.IsNullOrWhiteSpace(baseName) && baseName.Contains("xseqc"))
                        {
                            Logger.Info("get: " + part.Id);
                            return GetSequenceData(part);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Warn($"PresentationCache.GetSequenceData: GetSequenceData 出现异常 {ex.Message}");
            }
            return new XSequence();
        }
        /// <summary>
        /// Returns an empty sequence instead of null when deserialization yields null.
        /// </summary>
        internal static XSequence GetSequenceData(Office.CustomXMLPart xmlPart)
        {
            XSequence sequence = null;
            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(xmlPart.XML)))
            {
                sequence = XmlHelper.Deserialize<XSequence>(stream, false);
            }
            if (sequence == null)
            {
                return new XSequence();
            }
            return sequence;
        }
    }
}
