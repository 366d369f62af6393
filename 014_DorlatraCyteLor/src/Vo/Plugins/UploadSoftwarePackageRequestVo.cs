/*
 * Software-package upload request. Its constructor takes the file path before the token, the
 * reverse of the plugin-file upload, so swapped arguments still compile.
 */
using System.Net.Http;

namespace Dorlatra.CyteLor.Vo.Plugins
{
    public class UploadSoftwarePackageRequestVo : WithTokenRequestVo
    {
        public UploadSoftwarePackageRequestVo(string filePath, string token) :
            base(token)
        {
            this.FilePath = filePath;
        }

        public string FilePath { get; set; }
    }
}
