/*
 * Username change request. Both the new name and the token are serialized, under userName and
 * token.
 */
using Newtonsoft.Json;
namespace Dorlatra.CyteLor.Vo.User;

public class ModifyUserNameRequestVo
{
	private string _userName;

	private string _token;

	[JsonProperty("userName")]
	public string UserName
	{
		get
		{
			return _userName;
		}
		set
		{
			_userName = value;
		}
	}

	[JsonProperty("token")]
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

	/// <summary>
	/// The name comes first and the token second, and both are stored as given.
	/// </summary>
	public ModifyUserNameRequestVo(string userName, string token)
		: base()
	{
		UserName = userName;
		Token = token;
	}
}
