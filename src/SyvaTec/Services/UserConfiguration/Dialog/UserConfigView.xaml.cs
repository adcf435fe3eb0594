using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using CommonUIInterfaces.UiMessages;

namespace SyvaTec.Services.UserConfiguration.Dialog
{
    /// <inheritdoc cref="UserControl" />
    /// <summary>
    ///     Interaction logic for UserConfigView.xaml
    /// </summary>
    public partial class UserConfigView : IMsgResultInterface
    {

        private readonly AbstractUserConfigViewModel _userConfigViewModel;

        private Window _window;

        private bool _resultReady;

        /// <summary>
        ///     Initializes a new instance of the <see cref="UserConfigView" /> class.
        /// </summary>
        /// <param name="abstractUserConfigViewModel"></param>
        public UserConfigView(AbstractUserConfigViewModel abstractUserConfigViewModel)
        {
            // The handler is attached before InitializeComponent and removes itself on first
            // Loaded, so the window Closing hook is added only once even if the control is
            // reloaded.
            Loaded += UserControl_Loaded;

            InitializeComponent();

            _userConfigViewModel = abstractUserConfigViewModel;
            // Subscribing before UpdateResultReady lets the initial validation state reach this
            // view and its own OnResultReadyChanged listeners.
            _userConfigViewModel.OnResultReadyChanged += UserConfig_OnResultReadyChanged;
            _userConfigViewModel.UpdateResultReady();
            DataContext = _userConfigViewModel;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            Loaded -= UserControl_Loaded;
            // Window.GetWindow needs the control to be in a window, which is why this runs on
            // Loaded and not in the constructor.
            _window = Window.GetWindow(this);
            _window.Closing += Window_Closing;
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            _window.Closing -= Window_Closing;

            // Closing is never vetoed here; the handler only detaches itself so the window holds
            // no reference back to this view.
            e.Cancel = false;
        }


        private void UserConfig_OnResultReadyChanged(object sender, bool e)
        {
            // Takes the value from the view model, not the event argument, so both always agree.
            ResultReady = _userConfigViewModel.ResultReady;
        }

        /// <inheritdoc cref="UserControl" />
        public event EventHandler<bool> OnResultReadyChanged;

        /// <inheritdoc cref="UserControl" />
        public bool ResultReady
        {
            get { return _resultReady; }
            set
            {
                _resultReady = value;
                // Raised on every set, even when the value did not change.
                OnResultReadyChanged?.Invoke(this, _resultReady);
            }
        }

        /// <inheritdoc cref="UserControl" />
        public object Result => null;

        /// <inheritdoc cref="UserControl" />
        /// <summary>
        ///     Callback coming from PresentationManager, passed on to the view model
        /// </summary>
        public Action<ResultEnum> CloseCallback
        {
            get => _userConfigViewModel.CloseCallback;
            set => _userConfigViewModel.CloseCallback = value;
        }

        /// <inheritdoc cref="UserControl" />
        /// <summary>
        ///     Callback called from PresentationManager, not used currently
        /// </summary>
        /// <param name="result"></param>
        public void OnCloseDialog(ResultEnum result)
        {
        }
    }
}
