/*
 * Hosts a MsgDialogViewModell in a themed window. The constructor hands the window's Close to the
 * view model as its CloseAction, takes the icon from it and makes the main window the owner. The
 * Closing handler refuses to close a Close-button dialog while its message implements
 * IMsgResultInterface and ResultReady is false.
 */
using CommonUIInterfaces.UiMessages;
using DevExpress.Xpf.Core;
using System.ComponentModel;
using System.Windows;

namespace UIMessageModule
{
    /// <summary>
    /// Interaction logic for MsgDialog.xaml
    /// </summary>
    public partial class MsgDialog : ThemedWindow
    {
        public MsgDialog(MsgDialogViewModell viewModel)
        {
            InitializeComponent();

            viewModel.CloseAction = Close;

            this.Closing += MsgDialog_Closing;

            this.Icon = viewModel.Icon;
            // WindowManager.AddWindow can later replace this owner with the most recently opened
            // dialog.
            this.Owner = Application.Current.MainWindow;
            DataContext = viewModel;
        }

        private void MsgDialog_Closing(object sender, CancelEventArgs e)
        {
            // Only the Close button set is guarded here; with any other set the window closes
            // regardless of ResultReady.
            if (ViewModel.ButtonSet == ButtonSetEnum.Close)
            {
                IMsgResultInterface res = ViewModel.Msg as IMsgResultInterface;
                if (res != null)
                {
                    e.Cancel = !res.ResultReady;
                }
            }
        }

        private void ViewModell_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (ViewModel.ButtonSet == ButtonSetEnum.Close)
            {
                WindowStyle = WindowStyle.None;
            }
        }

        public MsgDialogViewModell ViewModel
        {
            get { return this.DataContext as MsgDialogViewModell; }
        }
    }
}
