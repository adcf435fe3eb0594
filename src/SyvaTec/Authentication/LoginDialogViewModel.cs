/*
 * Drives the login dialog: the user enters a name and password, and OK passes them to the
 * authentication delegate given to the constructor. A success raises OnResult and then calls
 * CloseCallback with OK, while Cancel does the same with an Aborted result and Cancel. Forgot
 * password branches on IsConnectedViaFtdi: when true it offers a factory reset, which on success
 * closes the dialog as cancelled, otherwise it only shows an information message. The system use
 * notice is read once, in the constructor, from a device configuration block. CloseCallback must
 * be set before any path that closes the dialog runs.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using DravaRia.AtgCommunication;
using DravaRia.Dialogs;
using RalveZo;
using PelraVia.GeneratedCode;
using CommonDeviceInterface.DeviceFunctions;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.ViewModel;
using CommonServiceLocator;
using CommonUIInterface.UiMessages;
using CommonUIInterfaces.I18n;
using CommonUIInterfaces.UiMessages;
using WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol;
using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;
using DevExpress.Mvvm;

namespace SyvaTec.Authentication;

/// <summary>
/// "Gear" to enter password.
/// Calls any authentication attempt which has been put into its constructor.
/// </summary>
[I18N("SyvaTec")]
public class LoginDialogViewModel : BindableBase {
    protected static readonly log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    private readonly I18NResourceDictionary resDic = new I18NResourceDictionary { ModuleId = "SyvaTec" };
    /// <summary>
    /// Receives the login name and password. Any exception it throws is caught in ExecuteOk and
    /// shown as an unexpected error.
    /// </summary>
    private readonly Func<string, string, UserAuthenticationResult> attemptAuthentication;
    public IValueListViewModel ValueListViewModel { get; }
    private readonly IMsgProvider msgProvider = ServiceLocator.Current.GetInstance<IMsgProvider>();
    private readonly IEnhancedCommandExecution commandExecution;
    private readonly IEnhancedDataExechange dataExchange;
    private readonly IAtgComInterface comInterface;
    /// <summary>
    /// True only while ExecuteOk runs; CanExecuteOk and CanExecuteCancel read it.
    /// </summary>
    private bool loginAttemptRunning;
    private string _errorMessage = string.Empty;
    private bool _resultReady = true;
    private bool _systemUseNoticeVisible;
    private string _loginName;
    private string _password;

    public LoginDialogViewModel(Func<string, string, UserAuthenticationResult> attemptAuthentication, IEnhancedCommandExecution commandExecution, IEnhancedDataExechange dataExchange, IAtgComInterface comInterface) {
        this.attemptAuthentication = attemptAuthentication;
        this.commandExecution = commandExecution;
        this.dataExchange = dataExchange;
        this.comInterface = comInterface;
        OkCmd = new DelegateCommand(ExecuteOk, CanExecuteOk);
        CancelCmd = new DelegateCommand(ExecuteCancel, CanExecuteCancel);
        ForgotPasswordCmd = new DelegateCommand(ExecuteForgotPassword, CanExecuteForgotPassword);
        OpenNoticeOfSystemUseCmd = new DelegateCommand(ExecuteOpenNoticeOfSystemUse, CanExecuteOpenNoticeOfSystemUse);
        // Must follow the field assignments above, because it reads through dataExchange.
        SetSystemUseNoticeVisibility();

        ValueListViewModel = ServiceLocator.Current.GetInstance<IValueListViewModel>();
        // Anchored pattern that selects only the Login group, the group LoginName and Password
        // carry.
        ValueListViewModel.Groupfilter = "^Login$";
        // The value list edits the properties of this view model.
        ValueListViewModel.Model = this;
    }

    /// <summary>
    /// Any failure while reading the block is logged and hides the notice with empty text, so
    /// CanExecuteOpenNoticeOfSystemUse returns false.
    /// </summary>
    private void SetSystemUseNoticeVisibility() {
        try {
            var profile = dataExchange.GetContainer(GarnoTor.ComCardProContainerIDs.AdminWrite_AllRolesReadConfigContainer);
            var systemUseNoticeBlock = profile.GetBlock<SystemUseNotification>(TelterenComCardAddress.SystemUseNotification);
            SystemUseNoticeVisible = systemUseNoticeBlock.Enabled;
            SystemUseNoticeText = systemUseNoticeBlock.Message;
        }
        catch (Exception e) {
            log.Error($"Failed to get system use notification", e);
            SystemUseNoticeVisible = false;
            SystemUseNoticeText = "";
        }
    }

    public string SystemUseNoticeText { get; private set; }

    public bool SystemUseNoticeVisible {
        get => _systemUseNoticeVisible;
        set {
            _systemUseNoticeVisible = value;
            RaisePropertiesChanged();
        }
    }

    private void ExecuteOk() {
        loginAttemptRunning = true;
        // Cleared first, so a message from an earlier attempt does not remain after a Success or
        // Aborted result.
        ErrorMessage = string.Empty;
        try {
            UserAuthenticationResult authenticationResult = attemptAuthentication(LoginName, Password);
            // A value other than the three cases below leaves the dialog open with an empty
            // message.
            switch (authenticationResult.AuthenticationAttemptResult) {
                case AuthenticationAttemptResult.Success: {
                    CloseDialogWithResult(authenticationResult, ResultEnum.OK);
                    break;
                }
                case AuthenticationAttemptResult.Aborted: {
                    // Only the password is cleared. Its setter also clears ErrorMessage.
                    Password = string.Empty;
                    break;
                }
                case AuthenticationAttemptResult.Failed: {
                    // A non-empty message makes CanExecuteOk false, so OK stays off until the name
                    // or password is edited, because both setters clear the message.
                    ErrorMessage = resDic["msgInvalidCredentials"] as string;
                    break;
                }
            }
        }
        catch (Exception) {
            ErrorMessage = resDic["lblUnexpectedError"] as string;
        }
        finally {
            // Runs even after an exception, so OK and Cancel do not stay disabled.
            loginAttemptRunning = false;
        }
    }

    public string ErrorMessage {
        get { return _errorMessage; }
        set {
            _errorMessage = value;
            RaisePropertiesChanged();
        }
    }

    private void ExecuteCancel() {
        // Cancel reports an Aborted result with a null second argument.
        CloseDialogWithResult(new UserAuthenticationResult(AuthenticationAttemptResult.Aborted, null), ResultEnum.Cancel);
    }

    [DisplayName("lblLoginName")]
    [Description("lblLoginName")]
    [Cardinality(32)]
    [Group("Login")]
    [CommonDAVFramework.Attributes.Order(10)]
    public string LoginName {
        get => _loginName;
        set {
            _loginName = value;
            RaisePropertyChanged(nameof(LoginName));
            ErrorMessage = "";
        }
    }

    private bool CanExecuteOk() {
        // Example: after a Failed result ErrorMessage is non-empty, so this returns false. Typing
        // one character into LoginName sets it back to "", and it returns true.
        return !loginAttemptRunning && ErrorMessage == string.Empty;
    }

    private bool CanExecuteCancel() {
        return !loginAttemptRunning;
    }

    private bool CanExecuteForgotPassword() {
        return true;
    }

    private void ExecuteForgotPassword() {
        var messageText = resDic["lblForgotPasswordTitle"] as string;
        if (comInterface.IsConnectedViaFtdi()) {
            ButtonStrings bs = new(null, null, "lblResetToFactoryDefault2", null, null, null);
            var msgResult = msgProvider.ShowModalMsg(messageText, resDic["lblForgotPasswordUsb"] as string, ButtonSetEnum.OkCancel, ErrorLevelEnum.Warning, bs);
            if (msgResult != ResultEnum.OK) {
                return;
            }
            var confirmResetToFactoryDefaultViewModel = TelterenComCardDevice.GetConfirmResetToFactoryDefaultViewModel();
            var factoryDefaultResult = msgProvider.ShowModalMsg<object>(resDic["lblResetToFactoryDefault2"] as string, new ConfirmResetToFactoryDefaultView(confirmResetToFactoryDefaultViewModel), ButtonSetEnum.OkCancel, ErrorLevelEnum.Warning);
            // && binds tighter than ||. Example: OK with a successful reset makes the whole
            // condition false, so ExecuteCancel closes the dialog. OK with a failed reset returns
            // here, and so does Cancel.
            if (factoryDefaultResult.Item1 == ResultEnum.Cancel || factoryDefaultResult.Item1 == ResultEnum.OK && !ExecuteResetToFactoryDefault(comInterface.ConnectionName)) {
                return;
            }
            ExecuteCancel();
        }
        else {
            msgProvider.ShowModalMsg(messageText, resDic["lblForgotPasswordTcp"] as string, ButtonSetEnum.Ok, ErrorLevelEnum.Info);
        }
    }

    /// <summary>
    /// Returns true only when the command does not throw. Every failure is logged and returns
    /// false. Error code 26 shows its own locked-state message instead of the generic failure text.
    /// </summary>
    private bool ExecuteResetToFactoryDefault(string connectionName) {
        try {
            commandExecution.ExcuteCmd(new ResetToFactoryDefaultCommand());
            msgProvider.ShowMsg(connectionName, resDic["msgResetToFactoryDefaultSuccesfull"] as string, ErrorLevelEnum.Info);
            return true;
        }
        catch (EnhancedCommandErrorException ex) {
            log.Error(ex, ex);
            if (ex.ErrorCode == 26u) {
                CommonErrorMessageHelper.ShowModalRightsOkSystemProgramStateLocked();
            }
            else {
                msgProvider.ShowMsg(connectionName, resDic["msgFailedToResetToFactoryDefault"] as string, ErrorLevelEnum.Error);
            }
        }
        catch (Exception ex) {
            log.Error(ex, ex);
            msgProvider.ShowMsg(connectionName, resDic["msgFailedToResetToFactoryDefault"] as string, ErrorLevelEnum.Error);
        }
        return false;
    }

    private bool CanExecuteOpenNoticeOfSystemUse() {
        // Needs both the enabled flag and non-empty text from the device block.
        return SystemUseNoticeVisible && !string.IsNullOrEmpty(SystemUseNoticeText);
    }

    private void ExecuteOpenNoticeOfSystemUse() {
        // The view's data context is this view model, so it binds to SystemUseNoticeText.
        var view = new SystemUseNotificationView { DataContext = this };
        msgProvider.ShowModalMsg(resDic["lblLegalNoticeOfSystemUsage"] as string, view, ButtonSetEnum.Ok);
    }

    /// <summary>
    /// OnResult is raised before CloseCallback, so LoginDialog stores Result before the dialog
    /// closes. CloseCallback must already be set.
    /// </summary>
    private void CloseDialogWithResult(UserAuthenticationResult resultObject, ResultEnum resultState) {
        OnResult?.Invoke(this, resultObject);
        CloseCallback(resultState);
    }

    [DisplayName("lblPassword")]
    [Description("lblPassword")]
    [Cardinality(32)]
    [Group("Login")]
    [CommonDAVFramework.Attributes.Order(20)]
    [IsPassword(false)]
    public string Password {
        get => _password;
        set {
            _password = value;
            RaisePropertyChanged(nameof(Password));
            ErrorMessage = "";
        }
    }

    public Action<ResultEnum> CloseCallback { get; set; }
    public DelegateCommand OkCmd { get; set; }
    public DelegateCommand CancelCmd { get; set; }

    public DelegateCommand ForgotPasswordCmd { get; set; }

    public DelegateCommand OpenNoticeOfSystemUseCmd { get; set; }

    public event EventHandler<UserAuthenticationResult> OnResult;
    public event EventHandler<bool> OnResultReadyChanged;

    public bool ResultReady {
        get { return _resultReady; }
        set {
            _resultReady = value;
            // Raises both a property change and OnResultReadyChanged, in that order.
            RaisePropertyChanged(nameof(ResultReady));
            OnResultReadyChanged?.Invoke(this, _resultReady);
        }
    }
}
