/*
 * Writes and reads .anyi animation packs. A pack file is a zip archive holding pack.xml (the
 * AnyiPack: property, read-only flag and group data) and resources.xml (the embedded resources,
 * which the pack XML leaves out). A pack read with secure set comes back read-only.
 */
using System.IO;
using System.IO.Compression;
using System.Threading.Tasks;
using System.Xml.Serialization;

namespace IxtaVan.Desktop.Animation.Anyi
{
    public static class AnyiPackerV3
    {
        private const string PackEntry = "pack.xml";

        private const string ResourcesEntry = "resources.xml";

        public static async Task Pack(AnyiPack pack, Stream stream)
        {
            using var buffer = new MemoryStream();
            using (var archive = new ZipArchive(buffer, ZipArchiveMode.Create, true))
            {
                using (var s = archive.CreateEntry(PackEntry).Open())
                    new XmlSerializer(typeof(AnyiPack)).Serialize(s, pack);
                using (var s = archive.CreateEntry(ResourcesEntry).Open())
                    new XmlSerializer(typeof(AnyiResources)).Serialize(s, pack.Resources ?? new AnyiResources());
            }
            buffer.Seek(0, SeekOrigin.Begin);
            await buffer.CopyToAsync(stream);
            await stream.FlushAsync();
        }

        /// <summary>
        /// Reads the whole stream from its start.
        /// </summary>
        public static AnyiPack Depack(Stream stream, bool secure)
        {
            stream.Seek(0, SeekOrigin.Begin);
            using var archive = new ZipArchive(stream, ZipArchiveMode.Read, true);
            var packEntry = archive.GetEntry(PackEntry) ?? throw new InvalidDataException($"AnyiPackerV3.Depack: 缺少 {PackEntry}");
            AnyiPack pack;
            using (var s = packEntry.Open())
                pack = (AnyiPack)new XmlSerializer(typeof(AnyiPack)).Deserialize(s);
            var resourcesEntry = archive.GetEntry(ResourcesEntry);
            if (resourcesEntry != null)
            {
                using var s = resourcesEntry.Open();
                pack.Resources = (AnyiResources)new XmlSerializer(typeof(AnyiResources)).Deserialize(s);
            }
            if (secure)
                pack.IsReadOnly = true;
            return pack;
        }
    }
}
