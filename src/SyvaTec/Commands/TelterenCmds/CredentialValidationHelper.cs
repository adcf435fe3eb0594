/*
 * Static checks shared by the user commands, which throw on an unusable login name or password
 * before a command stores it.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

namespace SyvaTec.Commands.TelterenCmds
{
    public static class CredentialValidationHelper
    {
        public static void ValidatePassword(string password)
        {
            // Checked first because Encoding.GetByteCount throws on null.
            if (password == null)
                throw new ArgumentNullException("Password is null");

            // Any character that needs more than one UTF-8 byte makes the counts differ: "pä" is 2
            // chars but 3 bytes, so only ASCII passes.
            if (password.Length != Encoding.UTF8.GetByteCount(password))
                throw new ArgumentException("Non-ASCII characters in Password");

            if (password.Length > 30)
                throw new ArgumentOutOfRangeException("Password is longer than 30");
        }

        public static void ValidateLoginName(string loginName)
        {
            if (loginName == null)
                throw new ArgumentNullException("loginName is null");

            if(!IsLoginNameValid(loginName))
            {
                throw new ArgumentException("Login name value contains invalid characters");
            }
        }

        public static bool IsLoginNameValid(string input)
        {
            try
            {
                // Allows 1 to 30 ASCII letters, digits or underscores, so an empty string fails; a
                // match that runs past five seconds counts as invalid.
                return Regex.IsMatch(input, "^([a-zA-Z0-9_]){1,30}$", RegexOptions.None, TimeSpan.FromMilliseconds(5000));
            }
            catch (RegexMatchTimeoutException)
            {
                // Regular Expression code refuses to match whatever it finds if it takes longer than the timeout above.
                return false;
            }
        }
    }
}
