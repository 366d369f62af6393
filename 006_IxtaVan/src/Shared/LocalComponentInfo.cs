/*
 * The user's components as saved in %AppData%/DORLATRA/compconfig.xml: id, name and whether the
 * component is switched on. The market saves the list when it closes; CompHelper keeps it up to date
 * on each install, enable and disable; the installer reads it to restore the components.
 */
using System.IO;
using System.Xml.Serialization;

namespace IxtaVan.InstallCore.Shared
{
    public class LocalComponentInfo
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public bool IsEnable { get; set; }
    }

    public class LocalComponentInfoList
    {
        public LocalComponentInfo[] Items { get; set; } = new LocalComponentInfo[0];

        public LocalComponentInfoList()
        {
        }

        public LocalComponentInfoList(LocalComponentInfo[] items)
        {
            Items = items ?? new LocalComponentInfo[0];
        }

        public void Save(string path)
        {
            var serializer = new XmlSerializer(typeof(LocalComponentInfoList));
            using var stream = File.Create(path);
            serializer.Serialize(stream, this);
        }

        public static LocalComponentInfoList Load(string path)
        {
            var serializer = new XmlSerializer(typeof(LocalComponentInfoList));
            using var stream = File.OpenRead(path);
            return (LocalComponentInfoList)serializer.Deserialize(stream);
        }
    }
}
