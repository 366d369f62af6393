/*
 * Holds the local path of an icon file to upload. No token is carried.
 */
using System.Net.Http;

namespace Dorlatra.CyteLor.Vo.Plugins
{
    public class UploadIconRequestVo
    {
        public string FilePath { get; set; }
    }
}
