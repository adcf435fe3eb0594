/*
 * Backs the dialog that sets a new password for an existing user, shown in the
 * "ChangeUserPassword" group of a value list view model. The caller sets the login name, and the
 * password fields are validated through attributes. The value list's check level drives
 * ResultReady. ExecuteOk sends a ChangeUserPasswordCmd with the login name, the new password and a
 * force-change byte, and closes with Ok only on success; errors raise a modal message and keep the
 * dialog open. Cancel forces ResultReady to true and closes with Cancel.
 */
using SyvaTec.Commands.TelterenCmds;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDAVFramework.ViewModel;
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using DravaRia.AtgCommunication;

namespace SyvaTec.Services.UserConfiguration.Dialog
{
    [I18N("SyvaTec")]
    public class ChangeUserPasswordViewModel : BindableBase
    {
        private readonly UserConfigurationImpl _userConfigurationImpl;

        private readonly ResourceDictionary _resDic;

        /// <summary>
        /// Same rule as in the add dialog: 8 to 30 characters of ASCII letters, digits and the
        /// listed punctuation, with at least one of each kind. For example "pass1234" fails and
        /// "pass123!" passes.
        /// </summary>
        private const string passwordRegEx =
            @"^(?=.*[a-zA-Z])(?=.*\d)(?=.*[_.,;:#~+*&%$!""-])[a-zA-Z\d_.,;:#~+*&%$!""-]{8,30}$";

        public ChangeUserPasswordViewModel(UserConfigurationImpl userConfigurationImpl)
        {
            _userConfigurationImpl = userConfigurationImpl;

            var i18NManager = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommonUIInterfaces.I18n.Ii18nManager>();
            _resDic = i18NManager.GetResourceDictionary("SyvaTec");

            OkCmd = new DelegateCommand(ExecuteOk);
            CancelCmd = new DelegateCommand(ExecuteCancel);

            // The value list view model inspects this instance and shows only properties in the
            // "ChangeUserPassword" group. Its CheckLevel is watched through a weak handler and
            // read once right away, so ResultReady has a value from the start.
            ValueListViewModel = CommonServiceLocator.ServiceLocator.Current.GetInstance<IValueListViewModel>();
            ValueListViewModel.Model = this;
            ValueListViewModel.Groupfilter = "ChangeUserPassword";
            PropertyChangedEventManager.AddHandler(ValueListViewModel, UpdateResultReady, nameof(ValueListViewModel.CheckLevel));
            UpdateResultReady();
        }

        public IValueListViewModel ValueListViewModel { get; }

        private bool _resultReady;
        private string _loginName = "";
        private string _password = "";
        private string _confirmPassword = "";
        private bool _forcePasswordChange = true;

        /// <summary>
        /// Nothing in this class assigns the login name; the caller fills it in, and ExecuteOk
        /// sends whatever it holds.
        /// </summary>
        [DisplayName("lblLoginName")]
        [Description("lblLoginName")]
        [Group("ChangeUserPassword")]
        [Active("false")]
        [Order(10)]
        [Cardinality(30, "ascii")]
        public string LoginName
        {
            get => _loginName;
            set
            {
                _loginName = value;
                RaisePropertyChanged();
            }
        }


        /// <summary>
        /// Always true; the IsPassword attribute refers to it through the string "!IsOptional".
        /// </summary>
        private bool IsOptional => true;


        [DisplayName("lblPassword")]
        [Description("lblPassword")]
        [Group("ChangeUserPassword")]
        [Order(20)]
        [IsPassword(true, passwordRegEx, "!" + nameof(IsOptional), (ushort)30)]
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
        [Group("ChangeUserPassword")]
        [Order(30)]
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
        [Group("ChangeUserPassword")]
        [Visible("!IsForcePasswordChangeVisible")]
        [Order(40)]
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
        /// True when there is no configuration object or no selected user, and for every role
        /// except OPC_UA. The null-conditional keeps the getter from throwing before a user is
        /// selected.
        /// </summary>
        private bool IsForcePasswordChangeVisible =>
            _userConfigurationImpl?.SelectedUser == null ||
            _userConfigurationImpl.SelectedUser.Role != PelraVia.GeneratedCode.UserRoleType.OPC_UA;

        public Action<CommonUIInterfaces.UiMessages.ResultEnum> CloseCallback { get; set; }
        public DelegateCommand OkCmd { get; set; }

        public DelegateCommand CancelCmd { get; set; }

        public event EventHandler<bool> OnResultReadyChanged;

        public bool ResultReady
        {
            get => _resultReady;
            set
            {
                _resultReady = value;
                RaisePropertyChanged();
                OnResultReadyChanged?.Invoke(this, _resultReady);
            }
        }
        public void UpdateResultReady(object sender = null, PropertyChangedEventArgs e = null)
        {
            ResultReady = ValueListViewModel.CheckLevel == CheckLevel.Ok;
        }

        private void ExecuteOk()
        {
            try
            {
                // The third argument is 1 only when the box is checked and visible. For an OPC_UA
                // user it is 0, even though ForcePasswordChange defaults to true.
                var newPassword = new ChangeUserPasswordCmd(LoginName, Password, (byte)((ForcePasswordChange && IsForcePasswordChangeVisible) ? 1 : 0));
                _userConfigurationImpl.CommandExecution.ExcuteCmd(newPassword);
                // CloseCallback is invoked without a null check, so the host must assign it before
                // OK or Cancel can run. The dialog's CloseCallback property forwards it here.
                CloseCallback(CommonUIInterfaces.UiMessages.ResultEnum.Ok);
            }
            catch (WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol.EnhancedCommandErrorException enhEx)
            {
                // Only the invalid-login-name code has its own text, reported as user not found.
                // Every other code is logged and shown with the code appended.
                if (enhEx.ErrorCode == EnhancedCommandExecutionErrorCodes.INVALID_LOGIN_NAME)
                {
                    var title = _resDic["lblError"] as string;
                    var message = string.Format(_resDic["msgUserNotFound"] as string, LoginName);
                    _userConfigurationImpl.MsgProvider.ShowModalMsg(title, message, CommonUIInterfaces.UiMessages.ButtonSetEnum.Ok, CommonUIInterfaces.UiMessages.ErrorLevelEnum.Error);
                }
                else
                {
                    log.Error(enhEx, enhEx);
                    var title = _resDic["lblError"] as string;
                    var message = (_resDic["msgChangeUserPasswordFailed"] as string) + " (Error code: " + enhEx.ErrorCode + ")";
                    _userConfigurationImpl.MsgProvider.ShowModalMsg(title, message, CommonUIInterfaces.UiMessages.ButtonSetEnum.Ok, CommonUIInterfaces.UiMessages.ErrorLevelEnum.Error);
                }
            }
            catch (Exception ex)
            {
                // Failures outside the command protocol are logged and shown with the general
                // text, without a code.
                log.Error(ex, ex);
                var title = _resDic["lblError"] as string;
                var message = _resDic["msgChangeUserPasswordFailed"] as string;
                _userConfigurationImpl.MsgProvider.ShowModalMsg(title, message, CommonUIInterfaces.UiMessages.ButtonSetEnum.Ok, CommonUIInterfaces.UiMessages.ErrorLevelEnum.Error);
            }
        }

        private void ExecuteCancel()
        {
            // Forced to true regardless of the validation state, which raises OnResultReadyChanged
            // so the dialog mirrors it. The dialog then closes with Cancel without sending
            // anything.
            ResultReady = true;
            CloseCallback(CommonUIInterfaces.UiMessages.ResultEnum.Cancel);
        }

        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    }
}
