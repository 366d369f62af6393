/*
 * Result pair: an IsOK flag and the file path it refers to.
 */
namespace IxtaVan.Core.Model
{
    public class FileOutputResult
    {
        public string FilePath { get; set; }

        public bool IsOK { get; set; }
    }
}
