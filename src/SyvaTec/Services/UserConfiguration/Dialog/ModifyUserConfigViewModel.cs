/*
 * Backs the dialog for editing an existing user's name fields, role and account state. The login
 * name identifies the user and is held here with an Active("false") attribute. ExecuteOk sends a
 * ModifyUserCmd built from the inherited fields and closes with Ok on success. Otherwise it maps
 * the protocol error code to a modal message while the dialog stays open. No password is part of
 * this command.
 */
using SyvaTec.Commands.TelterenCmds;
using CommonDAVFramework.Attributes;
using CommonUIInterface.UiMessages;
using CommonUIInterfaces.UiMessages;
using System.ComponentModel;
using WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol;
using DravaRia.AtgCommunication;

namespace SyvaTec.Services.UserConfiguration.Dialog
{
    [I18N("SyvaTec")]
    public class ModifyUserConfigViewModel : AbstractUserConfigViewModel
    {
        private string _loginName = "";

        public ModifyUserConfigViewModel(UserConfigurationImpl userConfigurationImpl) : base(userConfigurationImpl)
        {
        }

        [DisplayName("lblLoginName")]
        [Description("lblLoginName")]
        [Group("UserConfigSettings")]
        [Active("false")]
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

        protected override void ExecuteOk()
        {
            try
            {
                // The account-state byte inverts DisableAccount, so a disabled account is sent as
                // 0 and an enabled one as 1. The role is sent as its byte value. Unlike adding, a
                // successful modify doesn't refresh the add command.
                var modifyUser = new ModifyUserCmd(LoginName, FirstName, LastName, (byte)SelectedRole, (byte)(DisableAccount ? 0 : 1));
                _userConfigurationImpl.CommandExecution.ExcuteCmd(modifyUser);
                CloseCallback(CommonUIInterfaces.UiMessages.ResultEnum.Ok);
            }
            catch (EnhancedCommandErrorException enhEx)
            {
                switch (enhEx.ErrorCode)
                {
                    // This code is reported with the remove-last-admin text, with the login name
                    // as its single format argument.
                    case EnhancedCommandExecutionErrorCodes.REMOVE_LAST_ADMIN:
                        {
                            var title = _resDic["lblError"] as string;
                            var message = string.Format(_resDic["msgRemoveLastAdmin"] as string, new object[] { LoginName });
                            _userConfigurationImpl.MsgProvider.ShowModalMsg(title, message, ButtonSetEnum.Ok, ErrorLevelEnum.Error);
                            break;
                        }
                    // An unknown login name is reported as user not found.
                    case EnhancedCommandExecutionErrorCodes.INVALID_LOGIN_NAME:
                        {
                            var title = _resDic["lblError"] as string;
                            var message = string.Format(_resDic["msgUserNotFound"] as string, new object[] { LoginName });
                            _userConfigurationImpl.MsgProvider.ShowModalMsg(title, message, ButtonSetEnum.Ok, ErrorLevelEnum.Error);
                            break;
                        }
                    case EnhancedCommandExecutionErrorCodes.INVALID_SYSTEM_PROGRAM_STATE:
                        {
                            CommonErrorMessageHelper.ShowModalRightsOkSystemProgramStateLocked();
                            break;
                        }
                    // Any other protocol code is logged and appended to the general modify-failure
                    // text.
                    default:
                        {
                            log.Error(enhEx, enhEx);
                            var title = _resDic["lblError"] as string;
                            var message = (_resDic["msgModifyUserFailed"] as string) + " (Error code: " + enhEx.ErrorCode + ")";
                            _userConfigurationImpl.MsgProvider.ShowModalMsg(title, message, ButtonSetEnum.Ok, ErrorLevelEnum.Error);
                            break;
                        }
                }
            }
            catch (System.Exception ex)
            {
                // Exceptions outside the command protocol are logged and get the same text,
                // without a code.
                log.Error(ex, ex);
                var title = _resDic["lblError"] as string;
                var message = _resDic["msgModifyUserFailed"] as string;
                _userConfigurationImpl.MsgProvider.ShowModalMsg(title, message, ButtonSetEnum.Ok, ErrorLevelEnum.Error);
            }
        }
    }
}
