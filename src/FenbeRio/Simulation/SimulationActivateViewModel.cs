/*
 * Backs the simulation dialog of a monitor device by wrapping a shared SimulationActivateModel and
 * showing its items split by kind. Each call to NewTimeToSend works out whether any item
 * simulates. While one does, it sends the activation block when the resend interval has passed or
 * when the model reports changes. When simulation turns from active to inactive, every item's
 * Simulate flag is cleared and an off block is sent. A locked system program state stops all sends
 * and forces simulation off; it is reported either by the parent system's property change or by a
 * device exception during a send. The countdown text is worked out from LastChange and the
 * selected simulation time.
 */
using DravaRia.AtgCommunication;
using CommonDAVFramework.Helper;
using GenericUIModule.ViewModels;
using log4net;
using CommonServiceLocator;
using CommonUIInterface.Navigation;
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Threading;
using System.Linq.Expressions;
using WendyBaseInterface.WendySystem;
using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;

namespace FenbeRio.Simulation
{
    public class SimulationActivateViewModel : BindableBase
    {
        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Resolved once, when the type is first used, so the service locator must already be
        /// configured by then.
        /// </summary>
        private static CommonUIInterfaces.I18n.Ii18nManager _i18nManager = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommonUIInterfaces.I18n.Ii18nManager>();

        private SimulationActivateModel _simModel;
        private DixonMonitorDevice _device;
        readonly IWendySystem _parentWendySystem = null;
        private bool _simulationActive = false;
        private bool _otherSimulationActive = false;
        private bool _systemProgramStateLocked = false;
        /// <summary>
        /// Placeholder selection only; InitSimTimes replaces it in the constructor with one of the
        /// preset instances.
        /// </summary>
        private SimulationTime _selectedSimulationTime = new SimulationTime() { Name = "1 h", Value = SimulationActivateModel.MaxSimulationTime_Sec };
        /// <summary>
        /// Starts one second in the past, so the first NewTimeToSend already sees at least one
        /// second elapsed since the last send.
        /// </summary>
        private DateTime _lastSend = DateTime.Now.Subtract(TimeSpan.FromSeconds(1d));
        /// <summary>
        /// Baseline for the countdown in SimOffTime; it is reset on every detected change and on
        /// every off send.
        /// </summary>
        private DateTime _lastChange = DateTime.Now;


        /// <summary>
        /// Takes the model's current item list, subscribes to list replacements and to the parent
        /// system's program state, then sets up the time presets and the change detector.
        /// </summary>
        public SimulationActivateViewModel(DixonMonitorDevice device, SimulationActivateModel simModel)
        {
            _simModel = simModel;
            _device = device;
            SimItems = simModel.SimItems;
            // Weak, as below: a list the model rebuilds while the dialog is open replaces this one.
            PropertyChangedEventManager.AddHandler(simModel, SimModel_SimItemsChanged, nameof(SimulationActivateModel.SimItems));


            _parentWendySystem = _device.GetParentSystem();
            // Without a parent system, SystemProgramStateLocked can only become true through a
            // send that fails with InvalidSysProgStateDataExchangeException.
            if (_parentWendySystem != null)
            {
                PropertyChangedEventManager.AddHandler((INotifyPropertyChanged)_parentWendySystem, CurrentSystemProgramState_Changed, nameof(IWendySystem.CurrentSystemProgramState));
            }

            // The preset must be selected before InitChangeDetector, so that SetOriginals runs
            // after SelectedSimulationTime holds its real value.
            this.InitSimTimes();
            this.InitChangeDetector();
        }

        /// <summary>
        /// SimItems is a plain auto-property, so only the four filtered views are announced;
        /// bindings to those views re-run their LINQ queries on the new list.
        /// </summary>
        private void SimModel_SimItemsChanged(object sender, PropertyChangedEventArgs e)
        {
            SimItems = _simModel.SimItems;
            RaisePropertyChanged(nameof(NumSimItems));
            RaisePropertyChanged(nameof(BoolSimItems));
            RaisePropertyChanged(nameof(DiSimItems));
            RaisePropertyChanged(nameof(OperationModeSimItems));
        }

        /// <summary>
        /// Forcing SimulationActive to false goes through its setter, which sends the off block
        /// only if simulation was active before.
        /// </summary>
        private void CurrentSystemProgramState_Changed(object sender, PropertyChangedEventArgs e)
        {
            SystemProgramStateLocked = _parentWendySystem.CurrentSystemProgramState == SystemProgramState.Locked;
            if (SystemProgramStateLocked)
            {
                SimulationActive = false;
            }
        }

        /// <summary>
        /// Picks the preset whose seconds equal the model's PreferredSimTimeout, or else "1 h". For
        /// example, 600 selects "10 min", while 45 matches nothing, selects "1 h", and through the
        /// setter writes 3600 back to the model.
        /// </summary>
        private void InitSimTimes()
        {
            SimulationTimes = new ObservableCollection<SimulationTime>() { new SimulationTime() { Name = "30 sec", Value = 30 }, new SimulationTime() { Name = "1 min", Value = 60 }, new SimulationTime() { Name = "10 min", Value = 600 } };
            var def = new SimulationTime() { Name = "1 h", Value = 3600 };
            SimulationTimes.Add(def);

            var foundSimTimeFromModel = SimulationTimes.FirstOrDefault(x => x.Value == this._simModel.PreferredSimTimeout);

            this.SelectedSimulationTime = foundSimTimeFromModel == null ? def : foundSimTimeFromModel;
        }

        public void NewTimeToSend()
        {
            RaisePropertyChanged("SimulationStateText");

            try
            {
                // Recomputed on every call, so clearing the last Simulate flag turns simulation
                // off here, and the setter sends the off block.
                SimulationActive = _simModel.SimItems.LongCount(x => x.Simulate) > 0;

                // _lastSend only advances after a successful online send, so while the device is
                // offline this branch is taken on every call.
                if (DateTime.Now.Subtract(_lastSend).TotalMilliseconds >= SimulationActivateModel.SimulationResendTime_mSec)
                {
                    if (SimulationActive)
                    {
                        var block = _device.GetSimulationActivateBlock(_simModel._ba_SimulationActivate, _simModel.SimItems);
                        this.SendToDevice(block);
                    }
                    // Item values are refreshed from the device status even when nothing is
                    // simulated.
                    _simModel.UpdateValueSettings(_device.StatusRoot as StatusNodeElement);
                }

                // Independent of the resend branch above, so one call can send the same block
                // twice.
                if (_simModel.HasChanges) // something has changed => send and set new time
                {
                    if (SimulationActive)
                    {
                        var block = _device.GetSimulationActivateBlock(_simModel._ba_SimulationActivate, _simModel.SimItems);
                        this.SendToDevice(block);
                    }

                    // Restarts the countdown, so any edit extends the simulation by the full
                    // selected time.
                    LastChange = DateTime.Now;
                    _simModel.UpdateValueSettings(_device.StatusRoot as StatusNodeElement);
                }

                // True only when this dialog simulates nothing, the model marks the card as
                // simulated and the state is not locked; it disables the controls through
                // GlobalEnableSimulations.
                this.OtherSimulationActive = !SimulationActive && _simModel._isCardSimulated && !this.SystemProgramStateLocked;
            }
            catch (Exception ex)
            {
                _device.MsgProvider.ShowMsg(this._device.DisplayName, $"Error while sending simulation activate: {ex.Message}", CommonUIInterfaces.UiMessages.ErrorLevelEnum.Error);
            }
        }

        /// <summary>
        /// The flags are cleared before GetSimulationOffBlock, so the block is built from items
        /// that no longer simulate. This runs whether or not simulation was active.
        /// </summary>
        public void SendSimulationOff()
        {
            try
            {
                foreach (var item in _simModel.SimItems)
                {
                    item.Simulate = false;
                }

                var block = _device.GetSimulationOffBlock(_simModel._ba_SimulationActivate, _simModel.SimItems);
                this.SendToDevice(block);
                LastChange = DateTime.Now;
            }
            catch (Exception ex)
            {
                _device.MsgProvider.ShowMsg(this._device.DisplayName, $"Error while sending simulation deactivate: {ex.Message}", CommonUIInterfaces.UiMessages.ErrorLevelEnum.Error);
            }
        }

        public ObservableCollection<SimItem> SimItems { get; set; }

        public ObservableCollection<SimulationTime> SimulationTimes { get; set; }

        /// <summary>
        /// Setting a new time also stores it as the model's preference and restarts the countdown
        /// from now.
        /// </summary>
        public SimulationTime SelectedSimulationTime
        {
            get
            {
                return _selectedSimulationTime;
            }

            set
            {
                _selectedSimulationTime = value;
                RaisePropertyChanged();
                LastChange = DateTime.Now;
                _simModel.PreferredSimTimeout = _selectedSimulationTime.Value;
            }
        }

        /// <summary>
        /// Each view is recomputed on every read; numeric items are sorted by Description.
        /// </summary>
        public IEnumerable<SimItem> NumSimItems => SimItems.OfType<NumSimItem>().OrderBy(x => x.Description);
        /// <summary>
        /// Only boolean items on the Modbus channel are listed directly; the others are reached
        /// through their DiSimItem.
        /// </summary>
        public IEnumerable<SimItem> BoolSimItems => SimItems.OfType<BoolSimItem>().Where(x=>x.InputChannelId == SimInputChannelType.Di_Modbus);
        public IEnumerable<SimItem> DiSimItems => SimItems.OfType<DiSimItem>();
        public IEnumerable<OpSimItem> OperationModeSimItems => SimItems.OfType<OpSimItem>();


		/// <summary>
		/// Silently does nothing while the device is not online. An
		/// InvalidSysProgStateDataExchangeException wrapped in the exchange exception switches to
		/// the locked state instead of showing a message.
		/// </summary>
		private void SendToDevice(AbstractBlock block)
        {
            if (SystemProgramStateLocked)
            {
                Log.Warn($"Execution of SetBlock prevented because System Program State Locked!");
                return;
            }

            try
            {
                if (_device != null && _device.OnlineState == CommonDeviceInterface.Device.OnlineStateEnum.Online)
                {
                    _device.EnhancedDataExechange.SetBlock(block);
                    _lastSend = DateTime.Now;
                }
            }
            catch (EnhancedDataExchangeException ex)
            {
                if (ex.InnerException is InvalidSysProgStateDataExchangeException)
                    SystemProgramStateLocked = true;
                else
                    _device.MsgProvider.ShowMsg(this._device.DisplayName, $"Error while sending simulation values: {ex.Message}", CommonUIInterfaces.UiMessages.ErrorLevelEnum.Error);
            }
            catch (Exception ex)
            {
                _device.MsgProvider.ShowMsg(this._device.DisplayName, $"Error while sending simulation values: {ex.Message}", CommonUIInterfaces.UiMessages.ErrorLevelEnum.Error);
            }
        }

        /// <summary>
        /// SimOffTime and SimulationStateText are derived from this value, so both are re-announced
        /// with it.
        /// </summary>
        public DateTime LastChange
        {
            get
            {
                return _lastChange;
            }

            private set
            {
                _lastChange = value;
                RaisePropertyChanged("LastChange");
                RaisePropertyChanged("SimOffTime");
                RaisePropertyChanged("SimulationStateText");
            }
        }

        public string SimOffTime
        {
            get
            {
                // Remaining time is selected seconds minus elapsed seconds minus one. For example,
                // 60 s selected with 15.4 s elapsed gives 43.6 s, shown as "00:43". Only minutes
                // and seconds are formatted, so an hour component would not appear.
                var endSim = TimeSpan.FromSeconds(this.SelectedSimulationTime.Value - DateTime.Now.Subtract(this.LastChange).TotalSeconds - 1.0);
                return endSim.ToString("mm\\:ss");
            }
        }

        public bool SimulationActive
        {
            get { return _simulationActive; }
            set
            {
                // Only the change from true to false clears the model's card flag and sends the
                // off block; setting false again does nothing extra.
                if (value == false && _simulationActive == true)
                {
                    _simModel._isCardSimulated = false;
                    this.SendSimulationOff();
                }
                _simulationActive = value;
                _simModel.SimulationActive = value;
                RaisePropertyChanged();
                RaisePropertyChanged(nameof(this.SimulationStateText));
            }
        }

        public bool OtherSimulationActive
        {
            get { return _otherSimulationActive; }
            set
            {
                _otherSimulationActive = value;
                RaisePropertyChanged();
                RaisePropertyChanged(nameof(this.GlobalEnableSimulations));
            }
        }

        public bool SystemProgramStateLocked
        {
            get { return _systemProgramStateLocked; }
            set
            {
                _systemProgramStateLocked = value;
                RaisePropertyChanged();
                RaisePropertyChanged(nameof(this.GlobalEnableSimulations));
            }
        }

        /// <summary>
        /// Item controls are enabled only when no other simulation is active and the state is not
        /// locked.
        /// </summary>
        public bool GlobalEnableSimulations => this.OtherSimulationActive == false && this.SystemProgramStateLocked == false;
        /// <summary>
        /// The active text is a resource string with a {0} placeholder that is filled with
        /// SimOffTime.
        /// </summary>
        public string SimulationStateText => this.SimulationActive ? string.Format(_i18nManager.GetResourceDictionary("SharedDictionaries_Gobal")["lblSimulationEndsIn_0"] as string, this.SimOffTime) : _i18nManager.GetResourceDictionary("SharedDictionaries_Gobal")["lblSimulationInactive"] as string;

        public bool DialogActive
        {
            set
            {
                _simModel.DialogActive = value;
            }
        }

        public bool CloseDialog
        {
            get
            {
                return _simModel.CloseDialog;
            }

            set
            {
                _simModel.CloseDialog = value;
            }
        }

        /// <summary>
        /// Authentication is ensured before anything is built. The title is "system - device" when
        /// the device has a parent, and otherwise just the device name.
        /// </summary>
        public static void ShowDialog(DixonMonitorDevice device, SimulationActivateModel simModel)
        {
            AuthenticationHelper.EnsureAuthentication(device);

            var simulationControl = new UserControlSimulationItem();

            simulationControl.DataContext = new SimulationActivateViewModel(device, simModel);
            simModel.DialogActive = true;
            var systemName = getSystemName(device.View);
            string displayName;
            if (device.Parent != null)
            {
                displayName = $"{systemName} - {device.DisplayName}";
            }
            else
            {
                displayName = $"{device.DisplayName}";
            }
            var title = string.Format(_i18nManager.GetResourceDictionary("SharedDictionaries_Gobal")["lblSimulation{0}"] as string, displayName);
            ServiceLocator.Current.GetInstance<CommonUIInterfaces.UiMessages.IMsgProvider>().ShowNonModalMsg(title,
                simulationControl,
                CommonUIInterfaces.UiMessages.ButtonSetEnum.OkCancel, CommonUIInterfaces.UiMessages.ErrorLevelEnum.None, null);

        }

        protected ChangeDetector<SimulationActivateViewModel> _changeDetector;
        bool _hasChanges = false;

        /// <summary>
        /// Watches LastChange, SimOffTime and SelectedSimulationTime, and reports through
        /// SetHasChanges into HasChanges. The SetOriginals call comes after all three Add calls.
        /// </summary>
        private void InitChangeDetector()
        {
            _changeDetector = new ChangeDetector<SimulationActivateViewModel>(this);
            _changeDetector.SetHasChanges = new Action<bool>(x => HasChanges = x);
            _changeDetector.Add(x => x.LastChange);
            _changeDetector.Add(x => x.SimOffTime);
            _changeDetector.Add(x => x.SelectedSimulationTime);
            _changeDetector.SetOriginals();
        }

        public bool HasChanges
        {
            get { return _hasChanges; }
            private set
            {
                _hasChanges = value;
                RaisePropertyChanged("HasChanges");
            }
        }

        /// <summary>
        /// Drops the first view of the navigation path and returns the name at index 1 of the rest,
        /// which is the third view overall. For example, views A, B, C, D give C's name; a path of
        /// fewer than three views or no path gives "".
        /// </summary>
        public static string getSystemName(object view)
        {
            var path = new ObservableCollection<NavigationModule.NavigationPathItem>();

            var pathViews = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommonUIInterface.Navigation.INavigationManager>().GetPathToViewAsViews(view);
            if (pathViews != null)
            {
                foreach (var pathView in pathViews.Skip(1))
                {
                    var item = new NavigationModule.NavigationPathItem(pathView);
                    path.Add(item);
                }
            }

            if (path.Count < 2 || path[1] == null)
            {
                return "";
            }
            else
            {
                return path[1].Name;
            }


        }

    }


    /// <summary>
    /// A preset shown in the dialog: a display label, and its length in seconds.
    /// </summary>
    public class SimulationTime
    {
        public string Name { get; set; }
        public uint Value { get; set; }
    }
}
