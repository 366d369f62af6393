/*
 * Holds a file path and token for an upload, with no JsonProperty keys.
 */
namespace Dorlatra.CyteLor.Vo.User
{
    public class UploadRequestVo
    {
        public string FilePath { get; set; }
        public string Token { get; set; }

        public UploadRequestVo(string filePath, string token)
        {
            FilePath = filePath;
            Token = token;
        }
    }
}
