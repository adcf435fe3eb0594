/*
 * A WPF user control for a message dialog. It creates its own AddKeyDialogViewModel as DataContext
 * and hands back that view model's NewKey as the dialog result. ResultReady starts true, and
 * listeners hear of every change through OnResultReadyChanged.
 */
using CommonUIInterfaces.UiMessages;
using System;
using System.Windows;
using System.Windows.Controls;

namespace SyvaTec.Services.SnapshotService.Profile.Groups.Dialogs
{
    public partial class AddKeyDialog : UserControl, IMsgResultInterface
    {
        private Action<ResultEnum> _closeCallback;
        private bool _resultReady = true;

        public AddKeyDialog()
        {
            // The view model is assigned before InitializeComponent, so XAML bindings already find
            // it when the markup loads.
            DataContext = new AddKeyDialogViewModel();
            InitializeComponent();
        }

        public object Result
        {
            get
            {
                // ViewModel uses an as-cast, so Result is null if DataContext has been replaced by
                // anything other than an AddKeyDialogViewModel.
                if (this.ViewModel == null)
                {
                    return null;
                }

                return ViewModel.NewKey;
            }
        }

        private AddKeyDialogViewModel ViewModel => this.DataContext as AddKeyDialogViewModel;
        public void OnCloseDialog(ResultEnum result)
        {
          
        }

        public Action<ResultEnum> CloseCallback
        {
            get { return this._closeCallback; }
            set { this._closeCallback = value; }
        }

        public bool ResultReady
        {
            get { return _resultReady; }
            set
            {
                _resultReady = value;
               
                // Raised on every set, even when the value does not change, and carries the new
                // value.
                OnResultReadyChanged?.Invoke(this, _resultReady);
            }
        }

        public event EventHandler<bool> OnResultReadyChanged;
    }
}
