/*
 * Plain holder for an old and a new password, with public properties over private fields and a
 * parameterless constructor that leaves both unset.
 */
using PelraVia;
using PelraVia.GeneratedCode;

namespace SeldaRen.View
{
    /// <summary>
    /// Change data structure :)
    /// </summary>
    public class PasswordChangeObj
    {
        private string _oldPassword;
        private string _newPassword;

        public string OldPassword { get { return _oldPassword; } set { _oldPassword = value; } }
        public string NewPassword { get { return _newPassword; } set { _newPassword = value; } }


        public PasswordChangeObj()
        {

        }
    }
}
