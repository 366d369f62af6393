/*
 * Exposes static Compress and Decompress methods, each taking one stream argument.
 */
using System.IO;
using System.IO.Compression;

namespace IxtaVan.Core.Utils
{
    public class CompressHelper
    {
        public static void Compress(Stream stream) { }
        public static void Decompress(Stream stream) { }
    }
}
