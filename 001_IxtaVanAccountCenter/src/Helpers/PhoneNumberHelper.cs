/*
 * Accepts a phone number only when it is 9 to 16 characters long and every character is an ASCII
 * digit; null, a leading plus sign, spaces or dashes all fail.
 */
using System.Linq;

namespace IxtaVan.AccountCenter.Helpers
{
    public class PhoneNumberHelper
    {
        public static bool IsPhoneNumberValid(string phoneNumber)
        {
            if (phoneNumber == null)
            {
                return false;
            }

            if (phoneNumber.Length < 9)
            {
                return false;
            }

            if (phoneNumber.Length > 16)
            {
                return false;
            }

            if (phoneNumber.All(i => IsNumber(i)))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Compares by char code against '0' and '9', so full-width and other Unicode digits are
        /// rejected, unlike char.IsDigit.
        /// </summary>
        private static bool IsNumber(char @char)
        {
            if (@char < '0')
            {
                return false;
            }
            if (@char > '9')
            {
                return false;
            }

            return true;
        }
    }
}
