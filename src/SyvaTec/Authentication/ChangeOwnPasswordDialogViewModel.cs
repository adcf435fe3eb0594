/*
 * Backs a dialog in which a user changes their own password on a device. The constructor wires the
 * OK and Cancel commands and hands this view model to a value list view model, which builds and
 * validates the fields from the attributed properties; its CheckLevel gates OK. OK sends a
 * ChangeOwnPasswordCmd through the supplied command execution and, on success, closes the dialog
 * through CloseCallback. Any failure turns into a localized ErrorMessage that keeps OK disabled
 * until a password field is edited.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using SyvaTec.Commands.TelterenCmds;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDAVFramework.ViewModel;
using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using CommonUIInterfaces.UiMessages;
using DevExpress.Mvvm;
using log4net;
using WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol;

namespace SyvaTec.Authentication
{
    [I18N("SyvaTec")]
    public class ChangeOwnPasswordDialogViewModel : BindableBase
    {
        protected static readonly ILog log = LogManager.GetLogger(MethodInfo.GetCurrentMethod()?.DeclaringType);
        /// <summary>
        /// 8 to 30 characters taken only from letters, digits and the listed symbols, with at least
        /// one letter, one digit and one symbol; "Abc1234!" passes, "abcdefgh" does not.
        /// </summary>
        private const string passwordRegEx = @"^(?=.*[a-zA-Z])(?=.*\d)(?=.*[_.,;:#~+*&%$!""-])[a-zA-Z\d_.,;:#~+*&%$!""-]{8,30}$";
        /// <summary>
        /// Supplied by the caller; the password change is sent to the device through it, and
        /// nothing else in this class uses it.
        /// </summary>
        private readonly IEnhancedCommandExecution commandExecution;
        private readonly IValueListViewModel _valueListViewModel;
        /// <summary>
        /// Looks up the localized error texts by key in the SyvaTec module.
        /// </summary>
        private readonly I18NResourceDictionary resDic = new I18NResourceDictionary { ModuleId = "SyvaTec" };
        private string _errorMessage = string.Empty;
        private bool _showForcePasswordTitle;
        /// <summary>
        /// True only while ExecuteOk runs; both CanExecute methods read it.
        /// </summary>
        private bool attemptRunning;

        public IValueListViewModel ValueListViewModel => _valueListViewModel;
        private string _loginName;
        private string _oldPassword = "";
        /// <summary>
        /// Starts as null, unlike the other fields; CanExecuteOk treats null and empty alike, so OK
        /// stays off until a new password is typed.
        /// </summary>
        private string _newPassword;
        private string _confirmNewPassword = "";

        public ChangeOwnPasswordDialogViewModel(IEnhancedCommandExecution enhancedCommandExecution, string loginName, bool showForcePasswordTitle)
        {
            commandExecution = enhancedCommandExecution;
            LoginName = loginName;
            ShowForcePasswordTitle = showForcePasswordTitle;
            OkCmd = new DelegateCommand(ExecuteOk, CanExecuteOk);
            CancelCmd = new DelegateCommand(ExecuteCancel, CanExecuteCancel);
            _valueListViewModel = ServiceLocator.Current.GetInstance<IValueListViewModel>();
            // Shows only the properties whose Group is ChangePw, in their Order.
            _valueListViewModel.Groupfilter = "^ChangePw$";
            // The value list reads the Group, Order and validation attributes below from this
            // model to lay out and check the fields.
            _valueListViewModel.Model = this;
        }

        public bool ShowForcePasswordTitle
        {
            get => _showForcePasswordTitle;
            set
            {
                _showForcePasswordTitle = value;
                RaisePropertiesChanged(nameof(ShowForcePasswordTitle));
            }
        }

        private void ExecuteOk()
        {
            // Disables both buttons while the command runs, so OK cannot be sent twice and Cancel
            // cannot close the dialog mid-change.
            attemptRunning = true;
            ErrorMessage = string.Empty;
            try
            {
                // Sends the login name from the dialog with the old and new passwords; the
                // confirmation is checked only by validation and is not sent.
                ChangeOwnPasswordCmd command = new ChangeOwnPasswordCmd(LoginName, OldPassword, NewPassword);
                commandExecution.ExcuteCmd(command);
                // Closes only on success; on failure the dialog stays open and shows the error.
                CloseCallback(ResultEnum.OK);
            }
            catch (EnhancedCommandErrorException exception)
            {
                // Error code 5 is shown as a plain change-failed message; any other code is
                // logged.
                if (exception.ErrorCode == 5)
                    ErrorMessage = resDic[@"lblChangePasswordFailed"] as string;
                else
                {
                    log.Error("Change password failed. Error code " + exception.ErrorCode, exception);
                    ErrorMessage = resDic[@"lblUnexpectedError"] as string;
                }
            }
            catch (Exception exception)
            {
                log.Error(exception);
                ErrorMessage = resDic[@"lblUnexpectedError"] as string;
            }
            finally
            {
                attemptRunning = false;
            }
        }

        private void ExecuteCancel()
        {
            // Closes with ResultEnum.Cancel without contacting the device.
            CloseCallback(ResultEnum.Cancel);
        }

        private bool CanExecuteOk()
        {
            // OK stays disabled while an error is shown; editing any password field clears the
            // error and enables it again, provided validation reports no issues.
            return !attemptRunning && ErrorMessage == string.Empty && !string.IsNullOrEmpty(NewPassword) && ValueListViewModel.CheckLevel == CheckLevel.Ok;
        }

        private bool CanExecuteCancel()
        {
            return !attemptRunning;
        }

        /// <summary>
        /// An empty string means no error; any other value, null included, fails the comparison in
        /// CanExecuteOk and keeps OK disabled.
        /// </summary>
        public string ErrorMessage
        {
            get => _errorMessage;
            set
            {
                _errorMessage = value;
                RaisePropertiesChanged(nameof(ErrorMessage));
            }
        }

        /// <summary>
        /// Shown but read-only, so a user can change only the password of the name given.
        /// </summary>
        [DisplayName("lblLoginName")]
        [Description("lblLoginName")]
        [Cardinality(32, "ascii")]
        [Active("false")]
        [Group("ChangePw")]
        [Order(10)]
        public string LoginName
        {
            get { return _loginName; }
            set
            {
                _loginName = value;
                RaisePropertyChanged(nameof(LoginName));
            }
        }

        /// <summary>
        /// Its IsPassword attribute carries no pattern, unlike NewPassword's, so only the device
        /// judges whether the old password is right.
        /// </summary>
        [DisplayName("lblOldPassword")]
        [Description("lblOldPassword")]
        [Cardinality(32, "ascii")]
        [Group("ChangePw")]
        [Order(20)]
        [IsPassword(false, null, null, 30)]
        public string OldPassword
        {
            get => _oldPassword;
            set
            {
                _oldPassword = value;
                RaisePropertyChanged(nameof(OldPassword));
                ErrorMessage = "";
            }
        }

        /// <summary>
        /// Checked against passwordRegEx by the value list; a value that fails the pattern lowers
        /// CheckLevel below Ok, which keeps OK disabled.
        /// </summary>
        [DisplayName("lblNewPassword")]
        [Description("lblNewPassword")]
        [Cardinality(32, "ascii")]
        [Group("ChangePw")]
        [Order(30)]
        [IsPassword(true, passwordRegEx, "true", 30)]
        public string NewPassword
        {
            get => _newPassword;
            set
            {
                _newPassword = value;
                RaisePropertyChanged(nameof(NewPassword));
                ErrorMessage = "";
            }
        }


        /// <summary>
        /// ConfirmPassword names NewPassword, so a value that differs from it is reported as a
        /// validation issue rather than sent anywhere.
        /// </summary>
        [DisplayName("lblConfirmNewPassword")]
        [Description("lblConfirmNewPassword")]
        [ConfirmPassword(true, "!NewPassword")]
        [Cardinality(32, "ascii")]
        [Group("ChangePw")]
        [Order(40)]
        public string ConfirmNewPassword
        {
            get => _confirmNewPassword;
            set
            {
                _confirmNewPassword = value;
                RaisePropertyChanged(nameof(ConfirmNewPassword));
                ErrorMessage = "";
            }
        }

        /// <summary>
        /// Set by whoever shows the dialog; ExecuteCancel calls it without a null check, so it must
        /// be set before the dialog's commands run.
        /// </summary>
        public Action<ResultEnum> CloseCallback { get; set; }
        public DelegateCommand OkCmd { get; set; }
        public DelegateCommand CancelCmd { get; set; }
    }
}
