/*
 * Carries a plugin file path and the token; FilePath has no JsonProperty key.
 */
namespace Dorlatra.CyteLor.Vo.Plugins
{
    public class UploadPluginFileRequestVo : WithTokenRequestVo
    {
        public string FilePath { get; set; }

        public UploadPluginFileRequestVo(string token, string filePath) : base(token)
        {
            FilePath = filePath;
        }
    }
}
