/*
 * Builds a display name from a fixed prefix plus the token's last four characters, so "abcdef"
 * ends in "cdef"; tokens of four or fewer characters get the prefix alone.
 */
namespace DisplayNames
{
    internal class DisplayNameFormatter
    {
        public static string MaskUserName(string userToken)
        {
            if (userToken.Length <= 4)
            {
                return "Eastar用户";
            }
            else
            {
                return "Eastar用户" + userToken.Substring(userToken.Length - 4);
            }
        }
    }
}
