/*
 * Dialog control that collects an old password and a new one typed twice, and checks the new one
 * whenever either new box gets a key release or loses focus. UpdateMessage sets the bound Message
 * text and then ResultReady. The ResultReady setter raises OnResultReadyChanged so the host can
 * react. Result packages the old password and the new one into a PasswordChangeObj.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CommonDAVFramework.Attributes;
using CommonUIInterfaces.UiMessages;
using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using System.ComponentModel;
using System.Windows.Media.Animation;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using log4net;
using DixonBaseInterface;
using System.Text.RegularExpressions;

namespace SeldaRen.View
{
    /// <summary>
    /// Interaction logic for ChangePasswortDialog.xaml
    /// </summary>
    [I18NAttribute("SeldaRen")]
    public partial class ChangePasswortDialog : UserControl, IMsgResultInterface, INotifyPropertyChanged
    {
        private Ii18nManager _i18nManager;
        private Visibility _passwordSet;
        private Action<ResultEnum> _closeCallback;



        public Visibility PasswordSet
        {
            get { return _passwordSet; }
            set
            {
                _passwordSet = value;
                RaisePropertyChanged(nameof(PasswordSet));
            }
        }

        public String Message
        {
            get { return _message; }
            set { _message = value; RaisePropertyChanged(nameof(Message)); }
        }

        private string _message = "";
        /// <summary>
        /// Starts false, so ready is not reported before any key or focus event has run UpdateMessage.
        /// </summary>
        private bool _resultReady = false;

        public ChangePasswortDialog(bool isPasswordProtected)
        {
            // The field is set before InitializeComponent, so no PropertyChanged is raised for
            // this initial value.
            _passwordSet = isPasswordProtected ? Visibility.Visible : Visibility.Collapsed;
            InitializeComponent();
            _i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();
        }

        /// <summary>
        /// Builds a new object on every read and takes the new password from the second box; when
        /// ResultReady is true, both new boxes hold the same text.
        /// </summary>
        public object Result => new PasswordChangeObj() { NewPassword =  newPwBox2.Password, OldPassword = oldPwBox.Password};

        public void OnCloseDialog(ResultEnum result)
        {
            // input validation before closing the dialog
          
            if ( newPwBox1.Password != newPwBox2.Password )
            {
                result = ResultEnum.Cancel;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public Action<ResultEnum> CloseCallback
        {
            get
            {
                return _closeCallback;
            }
            set
            {
                _closeCallback = value;
            }
        }


        private void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private void newPwBox1_LostFocus(object sender, RoutedEventArgs e)
        {
            UpdateMessage();
        }

        private void newPwBox2_LostFocus(object sender, RoutedEventArgs e)
        {
            UpdateMessage();
        }

        private bool CheckNewPassword()
        {
            // Reads Message, so it must run after Message is updated; an empty first box never
            // counts as ready.
            return newPwBox1.Password == newPwBox2.Password && newPwBox1.Password.Length > 0 && string.IsNullOrEmpty(Message);
        }

        private void UpdateMessage()
        {
            String message = newPwBox1.Password == newPwBox2.Password ? "" : _i18nManager.GetResourceDictionary("SeldaRen")["lblPasswordNotEqual"] as String;
            // Mismatch text is dropped while either box is empty; for example, first box
            // "abc1!xyz" with an empty second box gives "" here.
            message = newPwBox1.Password.Length == 0 || newPwBox2.Password.Length == 0 ? "" : message;

            // Requires at least one letter, one digit and one of the listed symbols, with 8 to 19
            // characters drawn only from letters, digits and those symbols.
            var pwChecking = "^(?=.*[a-zA-Z])(?=.*\\d)(?=.*[_.,;:#~+*&%$!\"-])[a-zA-Z\\d_.,;:#~+*&%$!\"-]{8,19}$";
            if (!Regex.IsMatch(newPwBox1.Password, pwChecking))
            {
                // The rule text replaces any mismatch text; the 19 passed in matches the pattern's
                // upper length bound.
                message = string.Format(_i18nManager.GetResourceDictionary("SeldaRen")["lblPasswordValidationX"] as String, 19);
            }

            // An empty first box clears all text, so no error shows before typing starts.
            message = newPwBox1.Password.Length == 0 ? "" : message;

            Message = message;
            // Assigned after Message so that CheckNewPassword sees the current text.
            ResultReady = CheckNewPassword();
        }

        private void newPwBox1_KeyUp(object sender, KeyEventArgs e)
        {
            UpdateMessage();
        }

        private void newPwBox2_KeyUp(object sender, KeyEventArgs e)
        {
            UpdateMessage();
        }

        public bool ResultReady
        {
            get { return _resultReady; }
            set
            {
                _resultReady = value;

                // Raised on every assignment, even when the value has not changed.
                OnResultReadyChanged?.Invoke(this, _resultReady);
            }
        }

        public event EventHandler<bool> OnResultReadyChanged;

    }
}
