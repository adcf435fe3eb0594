using CommonUIInterfaces.UiMessages;
using Prism.Mvvm;
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SeldaRen.Services.SnapshotService.Profile.Groups.Dialogs
{
    /// <summary>
    /// Interaction logic for AddKeyDialog.xaml
    /// </summary>
    public partial class AddKeyDialog : UserControl, IMsgResultInterface
    {
        private Action<ResultEnum> _closeCallback;
        public AddKeyDialog()
        {
            DataContext = new AddKeyDialogViewModel();
            InitializeComponent();
        }

        public object Result
        { 
            get 
            { 
                if(ViewModel == null)
                {
                    return null;
                }
                return ViewModel.NewKey;
            }
        }

        private AddKeyDialogViewModel ViewModel
        {
            get
            {
                return DataContext as AddKeyDialogViewModel;
            }
        }

        public void OnCloseDialog(ResultEnum result)
        {
        }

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

        private bool _resultReady = true;
        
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

    public class AddKeyDialogViewModel : BindableBase
    {
        private SystemKey _newKey;

        public SystemKey NewKey { get { return _newKey; } set { _newKey = value; } }

        public AddKeyDialogViewModel()
        {
            _newKey = new SystemKey() { Name = "New key" ,IsSyncKey = true , KeyColor = Colors.CornflowerBlue };
        }
    }
}
