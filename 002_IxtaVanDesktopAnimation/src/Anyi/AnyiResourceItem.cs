/*
 * One binary resource inside a pack, keyed by its URL string.
 */
using System.Xml.Serialization;

namespace IxtaVan.Desktop.Animation.Anyi
{
    public class AnyiResourceItem
    {
        [XmlAttribute]
        public string PackURL { get; set; }


        public byte[] Data { get; set; }

        public AnyiResourceItem()
        {

        }

        /// <summary>
        /// Only the URL is taken from the PackResource; Data stays null until it is set.
        /// </summary>
        public AnyiResourceItem(PackResource packResource)
        {
            this.PackURL = packResource.URL;
        }
    }
}
