/*
 * Holds a local file path and a token for an upload. Neither property has a JSON attribute, so any
 * Newtonsoft serialization would use the names FilePath and Token.
 */
namespace Dorlatra.CyteLor.Vo.User;
public class UploadRequestVo
{
    private string _filePath;

    private string _token;

    public string FilePath
    {
        get
        {
            return _filePath;
        }
        set
        {
            _filePath = value;
        }
    }

    public string Token
    {
        get
        {
            return _token;
        }
        set
        {
            _token = value;
        }
    }

    public UploadRequestVo(string filePath, string token)
        : base()
    {
        FilePath = filePath;
        Token = token;
    }
}
