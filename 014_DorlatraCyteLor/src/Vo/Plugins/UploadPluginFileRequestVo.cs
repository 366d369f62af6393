/*
 * Plugin-file upload request that pairs the token with the local path of the file to send. The
 * token comes first in the constructor.
 */
using System.Net.Http;

namespace Dorlatra.CyteLor.Vo.Plugins
{
    public class UploadPluginFileRequestVo : WithTokenRequestVo
    {
        public UploadPluginFileRequestVo(string token, string filePath) :
            base(token)
        {
            this.FilePath = filePath;
        }

        public string FilePath { get; set; }
    }
}
