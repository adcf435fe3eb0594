/*
 * Exception for a profile constant reported as manipulated; the compiler fills in file, member and
 * line at the call site, and only the file's name, not its path, enters the message.
 */
using System.IO;
using System.Runtime.CompilerServices;


namespace WendyBaseInterface.WendyProfile
{
    public class ProfileConstandException : ProfileLoadException
    {
        public ProfileConstandException(string constantName,
            [CallerFilePath] string file = "",
            [CallerMemberName] string member = "",
            [CallerLineNumber] int line = 0)
            : base("Profile constant \"" + constantName + "\" has been manipulated (File=" +
                   Path.GetFileName(file) + ", line=" + line + ", member=" + member + ").")
        {
        }
    }
}
