/*
 * Holds an icon file path, set after construction, with no token.
 */
namespace Dorlatra.CyteLor.Vo.Plugins
{
    public class UploadIconRequestVo
    {
        public string FilePath { get; set; }

        public UploadIconRequestVo(){}
    }
}
