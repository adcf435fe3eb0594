/*
 * Dialog content that shows the message it is given and returns the state of its check box as
 * Result, boxed from a nullable bool. It starts ready. Every assignment to ResultReady raises
 * OnResultReadyChanged with the new value, even when the value is unchanged.
 */
using CommonUIInterfaces.UiMessages;
using System;
using System.Windows.Controls;

namespace GenericUIModule.ConfirmAndAvoidFurtherDialog
{
    /// <summary>
    /// Interaction logic for ConfirmAndAvoidFurtherDialog.xaml
    /// </summary>
    public partial class ConfirmAndAvoidFurtherDialog : UserControl, IMsgResultInterface
    {
        private bool _resultReady = true;

        public object Result
        {
            get
            {
                return cbShowAgain.IsChecked;
            }
        }
        public bool ResultReady
        {
            get
            {
                return _resultReady;
            }
            set
            {
                _resultReady = value;
                OnResultReadyChanged?.Invoke(this, _resultReady);
            }
        }

        public event EventHandler<bool> OnResultReadyChanged;

        public Action<ResultEnum> CloseCallback { get; set; }

        public ConfirmAndAvoidFurtherDialog(string messageText)
        {
            InitializeComponent();
            tbMessage.Text = messageText;
        }

        /// <summary>
        /// Does nothing on close, because Result reads the check box directly whenever it is asked.
        /// </summary>
        public void OnCloseDialog(ResultEnum result)
        {
        }
    }
}
