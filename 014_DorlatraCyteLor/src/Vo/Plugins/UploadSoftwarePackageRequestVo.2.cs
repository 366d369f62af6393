/*
 * Carries a package file path and a token; the constructor takes filePath first, unlike
 * UploadPluginFileRequestVo.
 */
namespace Dorlatra.CyteLor.Vo.Plugins
{
    public class UploadSoftwarePackageRequestVo : WithTokenRequestVo
    {
        public string FilePath { get; set; }

        public UploadSoftwarePackageRequestVo(string filePath, string token) : base(token)
        {
            FilePath = filePath;
        }
    }
}
