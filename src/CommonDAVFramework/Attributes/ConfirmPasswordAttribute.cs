/*
 * Property attribute holding a password flag and the optional name of a current-password field.
 * The constructor sets both, and both stay writable afterwards.
 */
using System;

namespace CommonDAVFramework.Attributes
{
    [AttributeUsage(AttributeTargets.Property)]
    public class ConfirmPasswordAttribute : Attribute
    {
        private bool _isPassword;
        private string _currentPassword;
        public bool IsPassword
        {
            get { return _isPassword; }
            set { _isPassword = value; }

        }
        public string CurrentPassword
        {
            get { return _currentPassword; }
            set { _currentPassword = value; }
        }

        /// <summary>
        /// currentPassword defaults to null when no current password field is named.
        /// </summary>
        public ConfirmPasswordAttribute(bool val, string currentPassword = null)
        {
            // val goes to IsPassword; nothing here checks that currentPassword names an existing
            // member.
            _isPassword = val;
            _currentPassword = currentPassword;
        }
    }
}
