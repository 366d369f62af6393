/*
 * Where a pack's icon or data comes from: a resource id inside the pack, a local file, raw bytes,
 * a preset name, a web address or a user's own file. Plain settable properties, so the pack XML
 * serializer can write and read it.
 */
namespace IxtaVan.Desktop.Animation.Anyi
{
    public enum PackUrlEnum
    {
        PackageRID,
        LocalPath,
        RawData,
        PresetID,
        URL,
        Github,
        Custom,
    }

    public class PackResource
    {
        public PackUrlEnum Type { get; set; }

        public string URL { get; set; }

        public byte[] Raw { get; set; }

        public PackResource()
        {
        }

        public PackResource(PackResource source)
        {
            Type = source.Type;
            URL = source.URL;
            Raw = source.Raw;
        }
    }
}
