/*
 * Represents the current Windows user for the card login. The static constructor reads the account
 * name, given name and surname from the directory, plus Environment.UserName, once per process.
 * Each lookup has its own try, so a failed lookup leaves just that field null. All instances share
 * these values and differ only in IsLoggedIn. The role is fixed at 1, every right check passes,
 * and rights updates are ignored.
 */
using System;
using System.DirectoryServices.AccountManagement;
using CommonDeviceInterface.Device;
using log4net;
using SeldaRen.Properties;
using Prism.Mvvm;
using System.Reflection;

namespace SeldaRen.Authentication
{
    /// <summary>
    /// User info implementation which represents the currently logged in user. It is here for the user role comparison in order to be able
    /// to start local device ui when the user is a developer or a service man.
    /// </summary>
    /// <seealso cref="Prism.Mvvm.BindableBase" />
    /// <seealso cref="DravaRia.AtgCommunication.IUserInfo" />
    public class ComCardUserInfo : BindableBase, DravaRia.AtgCommunication.IUserInfo
    {

        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private static string _loginName;
        private static string _firstName;
        private static string _lastName;
        
        private static string _environmentUsername;

        /// <summary>
        /// IsLoggedIn is fixed at construction; a login creates a new instance.
        /// </summary>
        public ComCardUserInfo(bool isLoggedIn)
        {
            IsLoggedIn = isLoggedIn;
        }

        #region Fillscreenings



        /// <summary>
        /// Runs once before first use; a failing directory lookup is swallowed.
        /// </summary>
        static ComCardUserInfo()
        {
            try
            {
                _loginName = UserPrincipal.Current.SamAccountName;
            }
            catch
            {
                //nop
            }

            try
            {
                _firstName = UserPrincipal.Current.GivenName;
            }
            catch
            {
                // nop
            }

            try
            {
                _lastName = UserPrincipal.Current.Surname;
            }
            catch
            {
                // nop
            }

            try
            {
                _environmentUsername = System.Environment.UserName;
            }
            catch
            {
                // nop
            }
        }

        #endregion

       



        public string LoginName { get { return _loginName; } }

        public string FirstName { get { return _firstName; } }

        public string LastName { get { return _lastName; } }

        public string DisplayName
        {
            get
            {
                // Either name is enough; with only a first name "Ana", the result is ", Ana".
                if (!String.IsNullOrEmpty(LastName) || !String.IsNullOrEmpty(FirstName))
                {
                    return LastName + ", " + FirstName;
                }

                // Next falls back to the account name, then to the environment user name, which
                // may be null.
                if (!String.IsNullOrEmpty(LoginName))
                {
                    return LoginName;
                }

                try
                {
                    return _environmentUsername;
                }
                catch (Exception e)
                {
                    log.Warn(e, e);
                }

                // Fallback variant if nothing else works
                return "N. N.";
            }
        }

        public byte UserRole
        {
            get
            {
                // Every user reports role 1.
                return 1;
            }
        }

        /// <summary>
        /// Same text as DisplayName; no role is added.
        /// </summary>
        public string DisplayNameAndRole { get { return DisplayName; } }


        public bool IsLoggedIn { get; }

        public bool HasRightTo(UserRights rightToCheck)
        {
            // Grants every right regardless of the argument.
            return true;
        }

        public void UpdateRights(ulong rightBitmask)
        {
            
            // Nothing so far
        }
    }
}
