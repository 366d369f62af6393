/*
 * Remembers plugin assembly paths in an XML file and builds plugin instances from them on load.
 * Save drops duplicate paths before writing. Load deserializes the path list and then fills
 * Instances through a System.Composition container, so Instances is only set on a host that Load
 * read from an existing file.
 */
using IxtaVan.Core.Plugin;
using IxtaVan.Desktop.Helper;
using System.Collections.Generic;
using System.Composition;
using System.Composition.Hosting;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;

namespace IxtaVan.Desktop.Model
{
    public class PluginHost
    {
        /// <summary>
        /// Not serialized. SatisfyImports fills it with every export under the contract name
        /// "AnImPluginContract".
        /// </summary>
        [XmlIgnore]
        [ImportMany("AnImPluginContract")]
        public IEnumerable<IPlugin> Instances { get; set; }
        [XmlArray]
        public List<string> InstancePathList { get; set; }

        public PluginHost() : base()
        {
            InstancePathList = new List<string>();
        }
        private void ReExtractInstances()
        {
            IEnumerable<Assembly> assemblies = MEFHelper.GetAssemblies(InstancePathList);
            var configuration = new ContainerConfiguration().WithAssemblies(assemblies);
            using (var container = configuration.CreateContainer())
            {
                container.SatisfyImports(this);
            }
        }
        public void Save(string path)
        {
            // Path comparison is case-sensitive, so "A.dll" and "a.dll" both survive, and the
            // saved order follows the HashSet's enumeration order.
            HashSet<string> set = new HashSet<string>();
            foreach (var item in InstancePathList)
            {
                if (!set.Contains(item))
                    set.Add(item);
            }
            InstancePathList = new List<string>(set);

            XmlSerializer xs = new XmlSerializer(typeof(PluginHost));
            using (FileStream fs = new FileStream(path, FileMode.Create))
            {
                xs.Serialize(fs, this);
            }
        }
        public static PluginHost Load(string path)
        {
            PluginHost data = null;
            try
            {
                if (File.Exists(path))
                {
                    XmlSerializer xs = new XmlSerializer(typeof(PluginHost));
                    using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
                    {
                        data = xs.Deserialize(fs) as PluginHost;
                    }
                }
            }
            catch { }

            // Read and parse failures above give a fresh host with no paths. Errors thrown by
            // ReExtractInstances happen outside the try block and reach the caller.
            if (data != null)
            {
                data.ReExtractInstances();
            }
            else
            {
                data = new PluginHost();
            }
            return data;
        }
    }
}
