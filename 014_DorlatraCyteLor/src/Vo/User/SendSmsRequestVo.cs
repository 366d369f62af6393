/*
 * SendSmsTypes holds the smsType strings for login, register and password change. SendSmsRequestVo
 * sends one of them together with a phone number to request an SMS code.
 */
using Newtonsoft.Json;
namespace Dorlatra.CyteLor.Vo.User;

public static class SendSmsTypes
{
	public const string Login = "login";
	public const string Register = "register";
	public const string ModifyPassword = "modify_password";
}

public class SendSmsRequestVo
{
	private string _phoneNumber;

	private string _smsType;

	[JsonProperty("phoneNumber")]
	public string PhoneNumber
	{
		get
		{
			return _phoneNumber;
		}
		set
		{
			_phoneNumber = value;
		}
	}

	[JsonProperty("smsType")]
	public string SmsType
	{
		get
		{
			return _smsType;
		}
		set
		{
			_smsType = value;
		}
	}

	/// <summary>
	/// smsType accepts any string. Passing a SendSmsTypes constant keeps it within the known set.
	/// </summary>
	public SendSmsRequestVo(string phoneNumber, string smsType)
		: base()
	{
		PhoneNumber = phoneNumber;
		SmsType = smsType;
	}
}
