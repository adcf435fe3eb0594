/*
 * Hosts the change-password view model as the body of a modal message. The view model becomes the
 * data context. The close callback is passed straight through to the view model so that the view
 * model can end the dialog. Every change to ResultReady is pushed to subscribers.
 */
using System;
using System.Windows.Controls;
using CommonUIInterfaces.UiMessages;

namespace SyvaTec.Authentication
{
	public partial class ChangeOwnPasswordDialog : UserControl, IMsgResultInterface
    {
        private readonly ChangeOwnPasswordDialogViewModel _dialogViewModel;
	    /// <summary>
	    /// Starts true; only the ResultReady setter changes it, and every set raises
	    /// OnResultReadyChanged, even when the value stays the same.
	    /// </summary>
	    private bool _resultReady = true;

        public ChangeOwnPasswordDialog(ChangeOwnPasswordDialogViewModel dialogViewModel)
        {
            InitializeComponent();
            _dialogViewModel = dialogViewModel;
            DataContext = _dialogViewModel;
        }

        public object Result { get; set; }
        public void OnCloseDialog(ResultEnum result)
        {
        }

        public Action<ResultEnum> CloseCallback
        {
            // Both reads and writes go to the view model, so the callback the message host assigns
            // is the one the view model invokes.
            get { return _dialogViewModel.CloseCallback; }
            set { _dialogViewModel.CloseCallback = value; }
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
				if (OnResultReadyChanged != null)
				{
					OnResultReadyChanged(this, _resultReady);
				}
			}
		}
	    public event EventHandler<bool> OnResultReadyChanged;
    }
}
