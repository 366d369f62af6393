/*
 * Top-level container for a pack's groups, with a copy constructor that rebuilds each group.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace IxtaVan.Desktop.Animation.Anyi
{
    public class AnyiData
    {
        public List<AnyiGroup> Groups { get; set; } = new List<AnyiGroup>();

        public AnyiData()
        {

        }

        /// <summary>
        /// 深度克隆一个对象
        /// </summary>
        /// <param name="source"></param>
        public AnyiData(AnyiData source)
        {
            // Each group is rebuilt through AnyiGroup's copy constructor, so the new list does not
            // hold the source's group objects.
            foreach (var item in source.Groups)
            {
                this.Groups.Add(new AnyiGroup(item));
            }
        }
    }

}
