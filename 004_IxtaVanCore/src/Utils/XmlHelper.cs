/*
 * Saves objects to files or streams with XmlSerializer and loads them back, by default through raw
 * Deflate with no gzip header. Saving serializes into memory and then deflates into the target,
 * while loading inflates into memory and then deserializes. Both sides must therefore use the same
 * compressed flag.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Xml.Serialization;

namespace IxtaVan.Core.Utils
{
    public static class XmlHelper
    {
        public static void Serialize<T>(T obj, string path, bool compressed = true)
        {
            // A null path writes nothing; FileMode.Create overwrites an existing file.
            if (path == null) { return; }
            using (var fileStream = new FileStream(path, FileMode.Create))
            {
                Serialize<T>(obj, fileStream, compressed);
            }
        }

        public static void Serialize<T>(T obj, Stream stream, bool compressed = true)
        {
            if (compressed)
            {
                SerializeCompressed(stream, obj);
            }
            else
            {
                SerializeStandard(stream, obj);
            }
        }

        private static void SerializeStandard<T>(Stream stream, T obj)
        {
            var serializer = new XmlSerializer(typeof(T));
            serializer.Serialize(stream, obj);
        }

        private static void SerializeCompressed<T>(Stream stream, T obj)
        {
            using (var output = new MemoryStream())
            {
                var serializer = new XmlSerializer(typeof(T));
                serializer.Serialize(output, obj);

                // Disposing the DeflateStream flushes the last block and, because leaveOpen is not
                // set, also closes the caller's stream.
                using (var compressionStream = new DeflateStream(stream, CompressionLevel.Fastest))
                {
                    // Serializing left the buffer at its end, so it is rewound before copying.
                    output.Seek(0, SeekOrigin.Begin);
                    output.CopyTo(compressionStream);
                }
            }
        }

        public static T Deserialize<T>(string path, bool compressed = true)
        {
            // The file must already exist (FileMode.Open).
            using (var fileStream = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                return Deserialize<T>(fileStream, compressed);
            }
        }

        public static T Deserialize<T>(Stream stream, bool compressed = true)
        {
            if (compressed)
            {
                return DeserializeCompressed<T>(stream);
            }
            else
            {
                return DeserializeStandard<T>(stream);
            }
        }

        public static T DeserializeCompressed<T>(Stream stream)
        {
            using (var output = new MemoryStream())
            {
                // Disposing this also closes the caller's stream.
                using (var decompressStream = new DeflateStream(stream, CompressionMode.Decompress))
                {
                    // Rewinds the source so inflating starts at its beginning; this needs a
                    // seekable stream and overrides any position the caller set.
                    stream.Seek(0, SeekOrigin.Begin);

                    // The whole XML is buffered and rewound before the serializer reads it.
                    decompressStream.CopyTo(output);
                    output.Seek(0, SeekOrigin.Begin);

                    var serializer = new XmlSerializer(typeof(T));
                    return (T)serializer.Deserialize(output);
                }
            }
        }

        public static T DeserializeStandard<T>(Stream stream)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            return (T)serializer.Deserialize(stream);
        }
    }
}
