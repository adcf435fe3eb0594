using System;
using CommonUIInterfaces.UiMessages;
using System.Windows.Controls;
using CommonUIInterfaces;

namespace JalbeVex.View
{
    /// <summary>
    /// Interaction logic for EnterNameDialog.xaml
    /// </summary>
    public partial class EnterNameDialog : UserControl, IMsgResultInterface
    {
        private Action<ResultEnum> _closeCallback;
        /// <summary>
        /// Starts true, so the dialog can be confirmed before the user edits the name.
        /// </summary>
        private bool _resultReady = true;

        public EnterNameDialog(string name)
        {
            InitializeComponent();
            nameTB.Text = name;
        }

        /// <summary>
        /// Returns the current text, which may be empty; callers must check it.
        /// </summary>
        public object Result => nameTB.Text;

        public void OnCloseDialog(ResultEnum result)
        {
            
        }

        public Action<ResultEnum> CloseCallback
        {
            get { return _closeCallback; }
            set { _closeCallback = value; }
        }

        public bool ResultReady
        {
            get { return _resultReady; }
            set
            {
                _resultReady = value;
                // Notifies listeners on every assignment, even when the value does not change.
                OnResultReadyChanged?.Invoke(this, _resultReady);
            }
        }

        public event EventHandler<bool> OnResultReadyChanged;
    }
}
