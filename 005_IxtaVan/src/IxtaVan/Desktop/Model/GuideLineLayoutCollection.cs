/*
 * Holds every saved guide layout and writes or reads the whole set as one XML file. Export
 * replaces the file, and Load returns an empty collection when the file is absent.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace IxtaVan.Desktop.Model
{
    public class GuideLineLayoutCollection
    {
        [XmlArray]
        public List<GuideLineLayout> Layouts { get; set; }

        public GuideLineLayoutCollection() : base()
        {
            Layouts = new List<GuideLineLayout>();
        }
        /// <summary>
        /// FileMode.Create truncates an existing file, so earlier contents are replaced, not
        /// merged.
        /// </summary>
        public void Export(string path)
        {
            XmlSerializer xs = new XmlSerializer(typeof(GuideLineLayoutCollection));
            using (FileStream fs = new FileStream(path, FileMode.Create))
            {
                xs.Serialize(fs, this);
            }
        }
        public static GuideLineLayoutCollection Load(string path)
        {
            // A missing file counts as no saved layouts rather than an error, but malformed XML
            // still throws from Deserialize.
            if (!File.Exists(path))
                return new GuideLineLayoutCollection();

            GuideLineLayoutCollection data = null;

            XmlSerializer xs = new XmlSerializer(typeof(GuideLineLayoutCollection));
            using (FileStream fs = new FileStream(path, FileMode.Open))
            {
                data = xs.Deserialize(fs) as GuideLineLayoutCollection;
            }
            return data;
        }
    }
}
