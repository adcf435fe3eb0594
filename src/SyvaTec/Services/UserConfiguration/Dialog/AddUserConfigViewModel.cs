/*
 * Backs the dialog for creating a user. On top of the name, role and account fields it inherits,
 * it holds the login name, the new password with its confirmation, and a flag asking the user to
 * change the password. The framework's attributes place these properties in the
 * "UserConfigSettings" group and drive their validation, and CheckLoginName adds a cross-check on
 * the login name. ExecuteOk packs all values into an AddUserCmd and runs it through the shared
 * command execution. Only success closes the dialog; each known error code gets its own modal
 * message while the dialog stays open.
 */
using SyvaTec.Commands.TelterenCmds;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDAVFramework.ViewModel;
using CommonUIInterface.UiMessages;
using CommonUIInterfaces.UiMessages;
using System.ComponentModel;
using System.Linq.Expressions;
using WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol;
using DravaRia.AtgCommunication;

namespace SyvaTec.Services.UserConfiguration.Dialog
{
    [I18N("SyvaTec")]
    public class AddUserConfigViewModel : AbstractUserConfigViewModel
    {
        /// <summary>
        /// Accepts 8 to 30 characters drawn only from ASCII letters, digits and the listed
        /// punctuation; the doubled quote is one literal double quote in the verbatim string. The
        /// lookaheads require at least one letter, one digit and one punctuation mark. For example
        /// "abc12345" fails because it has no punctuation, while "abc1234!" passes with exactly 8
        /// characters. The upper bound of 30 matches the length passed to the IsPassword attribute
        /// below.
        /// </summary>
        private const string passwordRegEx =
            @"^(?=.*[a-zA-Z])(?=.*\d)(?=.*[_.,;:#~+*&%$!""-])[a-zA-Z\d_.,;:#~+*&%$!""-]{8,30}$";

        public AddUserConfigViewModel(UserConfigurationImpl userConfigurationImpl) : base(userConfigurationImpl)
        {
        }

        private string _loginName = "";
        private string _password = "";
        private string _confirmPassword = "";
        /// <summary>
        /// Starts checked, so a new user is flagged for a password change unless the operator
        /// clears the box or the role hides the option.
        /// </summary>
        private bool _forcePasswordChange = true;

        [DisplayName("lblLoginName")]
        [Description("lblLoginName")]
        [Group("UserConfigSettings")]
        [Order(10)]
        [Cardinality(30, "ascii")]
        public override string LoginName
        {
            get => _loginName;
            set
            {
                _loginName = value;
                RaisePropertyChanged();
            }
        }

        [DisplayName("lblPassword")]
        [Description("lblPassword")]
        [Group("UserConfigSettings")]
        [Order(40)]
        [IsPassword(true, passwordRegEx, null, (ushort)30)]
        public string Password
        {
            get => _password;
            set
            {
                _password = value;
                RaisePropertyChanged();
            }
        }

        [DisplayName("lblConfirmPassword")]
        [Description("lblConfirmPassword")]
        [Group("UserConfigSettings")]
        [Order(50)]
        [ConfirmPassword(true, "!" + nameof(Password))]
        public string ConfirmPassword
        {
            get => _confirmPassword;
            set
            {
                _confirmPassword = value;
                RaisePropertyChanged();
            }
        }

        [DisplayName("lblUserMustChangePassword")]
        [Description("lblUserMustChangePassword")]
        [Group("UserConfigSettings")]
        [Visible("!IsForcePasswordChangeVisible")]
        [Order(60)]
        public bool ForcePasswordChange
        {
            get => _forcePasswordChange;
            set
            {
                _forcePasswordChange = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// False only for the OPC_UA role. The Visible attribute refers to this property by name
        /// and ExecuteOk reads it too, so a hidden option is never sent as set, even though
        /// _forcePasswordChange defaults to true.
        /// </summary>
        private bool IsForcePasswordChangeVisible => SelectedRole != PelraVia.GeneratedCode.UserRoleType.OPC_UA;

        /// <summary>
        /// Returns null when the login name is acceptable; otherwise it returns a CheckResult whose
        /// PropertyInfos ties the localized message to LoginName. The empty case is tested first so
        /// it gets its own "can't be empty" text instead of the general validation message.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CheckLoginName()
        {
            if (LoginName == string.Empty)
                return new CheckResult { Message = string.Format(_resDic["msgPropX_CantBeEmpty"] as string, _resDic["lblLoginName"]), PropertyInfos = { PropertyHelper.GetProperty<string>(() => LoginName) } };

            if (!CredentialValidationHelper.IsLoginNameValid(LoginName))
                return new CheckResult { Message = string.Format(_resDic["lblLoginNameValidation"] as string, _resDic["lblLoginName"]), PropertyInfos = { PropertyHelper.GetProperty<string>(() => LoginName) } };

            return null;
        }

        protected override void ExecuteOk()
        {
            try
            {
                // The account-state byte is the inverse of DisableAccount: a disabled account
                // gives 0, an enabled one gives 1. The force-change byte is 1 only when the box is
                // checked and the role shows it; with role OPC_UA and the box checked it is still
                // 0.
                var addUser = new AddUserCmd(LoginName, FirstName, LastName, Password, (byte)SelectedRole, (byte)(DisableAccount ? 0 : 1),
                    (byte)((ForcePasswordChange && IsForcePasswordChangeVisible) ? 1 : 0));

                _userConfigurationImpl.CommandExecution.ExcuteCmd(addUser);
                // Reached only when the command didn't throw, and the add command's can-execute
                // state is refreshed only after a successful add. Any exception skips both steps
                // and leaves the dialog open with the entered values.
                CloseCallback(CommonUIInterfaces.UiMessages.ResultEnum.Ok);
                _userConfigurationImpl.UpdateCanExecuteAddCmd();
            }
            catch (EnhancedCommandErrorException enhEx)
            {
                switch (enhEx.ErrorCode)
                {
                    // This error code is presented to the user as the login name already being in
                    // use, with the entered name filled into the message.
                    case EnhancedCommandExecutionErrorCodes.INVALID_LOGIN_NAME:
                        {
                            var title = _resDic["lblError"] as string;
                            var message = string.Format(_resDic["msgXAlreadyUsed"] as string, LoginName);
                            _userConfigurationImpl.MsgProvider.ShowModalMsg(title, message, ButtonSetEnum.Ok, ErrorLevelEnum.Error);
                            break;
                        }
                    case EnhancedCommandExecutionErrorCodes.USER_LIST_ALREADY_FULL:
                        {
                            var title = _resDic["lblError"] as string;
                            var message = string.Format(_resDic["msgMaximumAmountUserReached"] as string, LoginName);
                            _userConfigurationImpl.MsgProvider.ShowModalMsg(title, message, ButtonSetEnum.Ok, ErrorLevelEnum.Error);
                            break;
                        }
                    case EnhancedCommandExecutionErrorCodes.INVALID_SYSTEM_PROGRAM_STATE:
                        {
                            CommonErrorMessageHelper.ShowModalRightsOkSystemProgramStateLocked();
                            break;
                        }
                    // Any other protocol error is logged, and its numeric code is appended to the
                    // general add-failure text.
                    default:
                        {
                            log.Error(enhEx, enhEx);
                            var title = _resDic["lblError"] as string;
                            var message = (_resDic["msgAddUserFailed"] as string) + " (Error code: " + enhEx.ErrorCode + ")";
                            _userConfigurationImpl.MsgProvider.ShowModalMsg(title, message, ButtonSetEnum.Ok, ErrorLevelEnum.Error);
                            break;
                        }
                }
            }
            catch (System.Exception ex)
            {
                // Failures outside the command protocol are logged and get the same general text,
                // without a code.
                log.Error(ex, ex);
                var title = _resDic["lblError"] as string;
                var message = _resDic["msgAddUserFailed"] as string;
                _userConfigurationImpl.MsgProvider.ShowModalMsg(title, message, ButtonSetEnum.Ok, ErrorLevelEnum.Error);
            }
        }
    }
}
