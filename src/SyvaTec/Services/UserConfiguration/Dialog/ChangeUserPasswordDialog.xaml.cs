/*
 * Code-behind for the change-password dialog. It binds to its view model and mirrors the view
 * model's ResultReady into its own ResultReady and event. It also forwards CloseCallback, so the
 * callback set by the host is the one the view model invokes on OK or Cancel.
 */
using CommonUIInterfaces.UiMessages;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace SyvaTec.Services.UserConfiguration.Dialog
{
    public partial class ChangeUserPasswordDialog : UserControl, IMsgResultInterface
    {
        private readonly ChangeUserPasswordViewModel _dialogViewModel;
        private Window _window;

        /// <summary>
        /// Starts true and follows the view model only from the view model's next ResultReady
        /// change. The view model sets its first value in its own constructor, before this dialog
        /// subscribes.
        /// </summary>
        private bool _resultReady = true;

        public ChangeUserPasswordDialog(ChangeUserPasswordViewModel dialogViewModel)
        {
            Loaded += UserControl_Loaded;

            InitializeComponent();

            _dialogViewModel = dialogViewModel;
            _dialogViewModel.OnResultReadyChanged += UserConfig_OnResultReadyChanged;
            DataContext = _dialogViewModel;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribes first so the handler runs only once, then hooks the hosting window's
            // Closing event.
            Loaded -= UserControl_Loaded;
            _window = Window.GetWindow(this);
            _window.Closing += Window_Closing;
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Detaches itself and explicitly lets the close proceed.
            _window.Closing -= Window_Closing;
            e.Cancel = false;
        }

        private void UserConfig_OnResultReadyChanged(object sender, bool e)
        {
            ResultReady = _dialogViewModel.ResultReady;
        }

        public object Result { get; set; }

        public void OnCloseDialog(ResultEnum result)
        {
        }

        public Action<ResultEnum> CloseCallback
        {
            get => _dialogViewModel.CloseCallback;
            set => _dialogViewModel.CloseCallback = value;
        }

        public bool ResultReady
        {
            get => _resultReady;
            set
            {
                _resultReady = value;
                OnResultReadyChanged?.Invoke(this, _resultReady);
            }
        }

        public event EventHandler<bool> OnResultReadyChanged;
    }
}
