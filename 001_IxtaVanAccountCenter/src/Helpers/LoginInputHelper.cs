/*
 * Static checks for login form fields: a non-blank check code, a password of 6 to 60 characters
 * with a reason message on failure, and a user name of 2 to 11 characters.
 */
namespace IxtaVan.AccountCenter.Helpers
{
    public class LoginInputHelper
    {
        public static bool IsCheckCodeValid(string checkCode)
        {
            return !string.IsNullOrWhiteSpace(checkCode);
        }

        /// <summary>
        /// reason is set on every path and is empty only when the password is valid; length counts
        /// UTF-16 chars, including spaces.
        /// </summary>
        public static bool IsPasswordValid(string password, out string reason)
        {
            if (string.IsNullOrWhiteSpace(password))
            {
                reason = "密码不能为空";
                return false;
            }

            int textLength = password.Length;

            if (textLength < 6)
            {
                reason = "密码长度过短";
                return false;
            }

            if (textLength > 60)
            {
                reason = "密码长度过长";
                return false;
            }

            reason = string.Empty;
            return true;
        }

        public static bool IsUserNameLengthValid(string userName)
        {
            if (string.IsNullOrWhiteSpace(userName))
            {
                return false;
            }

            int nLen = userName.Length;
            // Lengths 1 and 12 or more are rejected, so 2 through 11 pass; whitespace-only names
            // fail earlier, but padding around real text counts toward the length.
            if (nLen == 1)
            {
                return false;
            }

            if (nLen >= 12)
            {
                return false;
            }

            return true;
        }
    }
}
