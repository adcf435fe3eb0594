/*
 * Hosts the simulation dialog content and runs a repeating timer that sends simulation off once
 * the selected time has passed since the view model's last change. The same timer closes the
 * window when the view model asks. The timer starts in the constructor, and on first load the
 * control subscribes to its host window's Closing event. Closing stops the timer, sends off if the
 * simulation is still active and clears the view model's flags.
 */
using CommonUIInterfaces.UiMessages;
using System;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace FenbeRio.Simulation
{
    /// <summary>
    /// Interaction logic for UserControlSimulationItem.xaml
    /// </summary>
    public partial class UserControlSimulationItem : UserControl, IMsgResultInterface
    {
        private bool _resultReady = true;
        private Timer _sendTimer;
        private Action<ResultEnum> _closeCallback;
        public UserControlSimulationItem()
        {
            InitializeComponent();
            this.Loaded += UserControlSimulationItem_Loaded;

            _sendTimer = new Timer(SimulationActivateModel.SimulationCheckTime_mSec);
            _sendTimer.Elapsed += _sendTimer_Elapsed;
            _sendTimer.Start();
        }

        public void StopTimer()
        {
            _sendTimer.Stop();
        }

        private void _sendTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // System.Timers raises Elapsed on a thread-pool thread, so the work is marshalled to
            // the UI thread before it touches the view model or the window.
            Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
            {
                if (ViewModel == null)
                    return;

                // Example: with SelectedSimulationTime at 30 and LastChange 31 seconds ago,
                // simulation off is sent.
                if ((DateTime.Now.Subtract(ViewModel.LastChange).TotalSeconds >= (ViewModel.SelectedSimulationTime.Value)))
                {
                    ViewModel.SendSimulationOff();
                }

                if (ViewModel.CloseDialog)
                {
                    Window.GetWindow(this).Close();
                }
                ViewModel.NewTimeToSend();
            }));
        }

        private void UserControlSimulationItem_Loaded(object sender, RoutedEventArgs e)
        {
            Window.GetWindow(this).Closing += Window_Closing;
            // Unsubscribing keeps later Loaded events from attaching Closing a second time.
            Loaded -= UserControlSimulationItem_Loaded;
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            StopTimer();

            //only send it off when simulation on
            if (ViewModel.SimulationActive)
                ViewModel.SendSimulationOff();

            ViewModel.DialogActive = false;
            ViewModel.SimulationActive = false;
            ViewModel.CloseDialog = false;
        }

        public SimulationActivateViewModel ViewModel
        {
            // Null when DataContext is not a SimulationActivateViewModel, which the timer tick
            // checks for.
            get { return DataContext as SimulationActivateViewModel; }
            set { DataContext = value; }
        }
        // Result of the dialog.
        public object Result { get { return true; } }

        public event EventHandler<Boolean> OnResultReadyChanged;

        // Convenience property for making a dialog exit with OK
        // e.g. you wouldn't want a clickable OK button if mandatory
        // fields aren't filled in.
        public bool ResultReady
        {
            get { return _resultReady; }
            // The event fires on every set, even when the value is unchanged.
            set { _resultReady = value; if (OnResultReadyChanged != null) OnResultReadyChanged(this, _resultReady); }
        }
        public void OnCloseDialog(ResultEnum result)
        {
        }

        public Action<ResultEnum> CloseCallback { get => _closeCallback; set => _closeCallback = value; }

    }
}
