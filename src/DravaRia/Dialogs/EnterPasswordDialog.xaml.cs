/*
 * Presents a password field as a dialog body. Result returns the typed password on every read.
 * ResultReady starts true, and setting it raises OnResultReadyChanged with the new value. The
 * close callback is only stored here for the dialog host to use.
 */
using CommonUIInterfaces.UiMessages;
using System;

namespace DravaRia.Dialogs
{
    /// <summary>
    /// Interaction logic for EnterPasswordDialog.xaml
    /// </summary>
    public partial class EnterPasswordDialog : System.Windows.Controls.UserControl, IMsgResultInterface
    {
        Action<ResultEnum> _closeCallback;
        bool _resultReady = true;

        public EnterPasswordDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Reads the password box on each access, so the value reflects whatever has been typed at
        /// that moment.
        /// </summary>
        public object Result { get { return pwBox.Password; } }
        public void OnCloseDialog(ResultEnum result)
        {

        }
        public Action<ResultEnum> CloseCallback { get { return this._closeCallback; } set { this._closeCallback = value; } }
        public bool ResultReady
        {
            get { return _resultReady; }
            set
            {
                _resultReady = value;
                // Fires on every assignment, including one that does not change the value.
                if (OnResultReadyChanged != null) OnResultReadyChanged(this, _resultReady);
            }
        }

        public event EventHandler<bool> OnResultReadyChanged;
    }
}
