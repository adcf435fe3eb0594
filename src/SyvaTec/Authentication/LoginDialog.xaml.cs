/*
 * Hosts the login view model in a WPF user control that implements the message result interface.
 * The constructor subscribes to the view model's OnResult, so each authentication result the view
 * model reports lands in Result. CloseCallback is passed straight through to the view model, which
 * calls it when it closes. ResultReady raises OnResultReadyChanged on every set.
 */
using CommonUIInterfaces.UiMessages;
using System;
using System.Windows.Controls;

namespace SyvaTec.Authentication;

/// <summary>
/// Interaction logic for LoginDialog.xaml
/// </summary>
public partial class LoginDialog : UserControl, IMsgResultInterface {
    private readonly LoginDialogViewModel _dialogViewModel;

    private bool _resultReady = true;

    public LoginDialog(LoginDialogViewModel dialogViewModel) {
        InitializeComponent();

        _dialogViewModel = dialogViewModel;
        _dialogViewModel.OnResult += DialogViewModel_OnResult;
        DataContext = _dialogViewModel;
    }

    private void DialogViewModel_OnResult(object sender, DravaRia.AtgCommunication.UserAuthenticationResult e) {
        Result = e;
    }

    public object Result { get; set; }

    /// <summary>
    /// Empty: closing is driven by the view model through the CloseCallback it holds.
    /// </summary>
    public void OnCloseDialog(ResultEnum result) { }

    public Action<ResultEnum> CloseCallback {
        get { return _dialogViewModel.CloseCallback; }
        set { _dialogViewModel.CloseCallback = value; }
    }

    public event EventHandler<bool> OnResultReadyChanged;

    public bool ResultReady {
        get { return _resultReady; }
        set {
            _resultReady = value;
            OnResultReadyChanged?.Invoke(this, _resultReady);
        }
    }
}
