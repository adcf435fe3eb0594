using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using CommonUIInterfaces.UiMessages;

namespace SyvaTec.Services.UserConfiguration.Dialog
{
    /// <inheritdoc cref="UserControl" />
    /// <summary>
    ///     Interaction logic for ChangeSystemUseNotificationView.xaml
    /// </summary>
    public partial class ChangeSystemUseNotificationView : IMsgResultInterface
    {
        private readonly ChangeSystemUseNotificationViewModel _configViewModel;

        private Window _window;

        private bool _resultReady;

        /// <inheritdoc cref="UserControl" />
        /// <summary>
        ///     Initializes a new instance of the <see cref="ChangeSystemUseNotificationView" />
        ///     class.
        /// </summary>
        public ChangeSystemUseNotificationView(ChangeSystemUseNotificationViewModel configViewModel)
        {
            // Hooked before InitializeComponent and removed on first Loaded, so Window_Closing is
            // attached at most once.
            Loaded += UserControl_Loaded;
            InitializeComponent();

            _configViewModel = configViewModel;
            _configViewModel.OnResultReadyChanged += ConfigOnResultReadyChanged;
            // Called after subscribing so the starting validation state is forwarded to this view.
            _configViewModel.UpdateResultReady();
            DataContext = _configViewModel;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            Loaded -= UserControl_Loaded;
            // Only on Loaded is the control inside a window, so the lookup cannot be done in the
            // constructor.
            _window = Window.GetWindow(this);
            _window.Closing += Window_Closing;
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            _window.Closing -= Window_Closing;

            // Closing is always allowed; detaching the handler keeps the window from referencing
            // this view afterwards.
            e.Cancel = false;
        }

        private void ConfigOnResultReadyChanged(object sender, bool e)
        {
            // Reads the view model property instead of the event argument so both values stay in
            // step.
            ResultReady = _configViewModel.ResultReady;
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
                // Raised on every assignment, whether or not the value changed.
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
            get => _configViewModel.CloseCallback;
            set => _configViewModel.CloseCallback = value;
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
