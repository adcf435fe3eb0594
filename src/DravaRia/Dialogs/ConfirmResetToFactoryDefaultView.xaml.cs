/*
 * Hosts the factory-reset confirmation dialog and hands it the supplied view model as its data
 * context. The dialog result interface is satisfied without its own state: Result is always null,
 * ResultReady is always true, and the ready-changed event stores no handlers. Closing therefore
 * happens only through the view model's CloseCallback.
 */
using CommonUIInterfaces.UiMessages;
using System;

namespace DravaRia.Dialogs
{
    /// <summary>
    /// Interaction logic for ConfirmResetToFactoryDefaultView.xaml
    /// </summary>
    public partial class ConfirmResetToFactoryDefaultView : System.Windows.Controls.UserControl, IMsgResultInterface
    {
        readonly ConfirmResetToFactoryDefaultViewModel _viewModel;

        public ConfirmResetToFactoryDefaultView(ConfirmResetToFactoryDefaultViewModel viewModel)
        {
            this.DataContext = viewModel;
            // The data context is set before InitializeComponent so that bindings in the markup
            // resolve against this view model when they are first created.
            _viewModel = viewModel;
            InitializeComponent();
        }

        public object Result { get { return null; } }

        public bool ResultReady { get { return true; } set { } }

        /// <summary>
        /// Forwards to the view model, so a callback assigned by the dialog host is the one the OK
        /// and Cancel commands invoke.
        /// </summary>
        public Action<ResultEnum> CloseCallback
        {
            get => _viewModel.CloseCallback;
            set => _viewModel.CloseCallback = value;
        }

        public event EventHandler<bool> OnResultReadyChanged
        {
            add { }
            remove { }
        }

        public void OnCloseDialog(ResultEnum result)
        {

        }
    }
}
