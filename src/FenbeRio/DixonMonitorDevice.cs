/*
 * Monitor card device that adds tunable-parameter updates, a service-mode simulation feature and
 * software switches on top of its base device. Tuning calls go straight to ConfigUpdateHelper. The
 * simulation ribbon button is created in CreateAdditionalRibbonItems and starts collapsed. It
 * becomes visible only when the simulation model is active and service mode is on, and
 * ShowSimulationButton checks this again after status-root and service-mode changes. Outgoing
 * SimulationActivate and SoftwareSwitchActivate blocks are built from 1-based SimItem indices.
 * Incoming simulation status blocks are cached by Notification_BlockChanged and read back, only
 * while online, to refresh the simulation and switch items.
 */
using DravaRia;
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using DravaRia.TunableParameters;
using Zalmevan2MonitorModule;
using PelraVia;
using PelraVia.GeneratedCode;
using BsonParser;
using CommonDeviceInterface.Device;
using CommonDeviceInterfaces.Device;
using CommonUIInterface;
using CommonUIInterface.AppHandling;
using CommonUIInterface.GlobalApplicationSettings;
using CommonUIInterface.Ribbon;
using CommonUIInterface.UiMessages;
using CommonUIInterface.UiTaskHandler;
using CommonUIInterfaces.UiMessages;
using DixonBaseInterface;
using DixonBaseInterface.DixonProtocol.EnhancedDataExechangeProtocol;
using FenbeRio.ConfigDifference;
using FenbeRio.Simulation;
using FenbeRio.SoftwareSwitches;
using FenbeRio.StateMachine;
using WendyMonitorModule.StateMachine;
using GenericUIModule.ConfirmAndAvoidFurtherDialog;
using log4net;
using Prism.Commands;
using Prism.Events;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using WendyBaseInterface;
using WendyBaseInterface.Config;
using WendyBaseInterface.StatusParser;
using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;
using WendyBaseInterface.WendySystem;

namespace FenbeRio
{
    public class DixonMonitorDevice : Zalmevan2MonitorDevice, ITunableParamatersDevice, ISimulatedDevice, IRequiresSpecificComCard
    {
        public readonly FenbeRio.SoftwareSwitches.SoftwareSwitchManager switchModel;
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Static, so a single 'do not show again' choice suppresses the simulation warning for
        /// every instance of this class for the rest of the process.
        /// </summary>
        private static bool AvoidFurtherDialogsSimulationWarning = false;
        protected readonly SimulationActivateModel simModel;
        private DelegateCommand simulationModeCmd;
        private readonly SubscriptionToken serviceModeChangeSubscription;
        private readonly IServiceModeManager _serviceModeManager;
        private RibbonSingleItem _simulationRibbon;
        private bool _isDialogActive;
        /// <summary>
        /// Last simulation status block from the card (component COMPONENT_SIMULATION_STATUS, index
        /// 1). It is stored even while offline, but GetSimulationStatusBlock hands it out only
        /// while online.
        /// </summary>
        protected AbstractBlock _latestSimulationStatus;

        public DixonMonitorDevice()
            : base()
        {
            base.DeviceType = new DixonMonitorCardDeviceType();

            // The service mode manager and the event subscription feed ShowSimulationButton, which
            // needs both the simulation model state and the current service mode.
            _serviceModeManager = CommonServiceLocator.ServiceLocator.Current.GetInstance<IServiceModeManager>();

            serviceModeChangeSubscription = this.EventAggregator
                .GetEvent<ServiceModeChangedEvent>()
                .Subscribe(OnServiceModeChanged);

            simModel = new SimulationActivateModel(this, I18nMgr);
            // Mirrors the model's DialogActive changes into the command state and into
            // IsDialogActive; see SimModel_PropertyChanged.
            simModel.PropertyChanged += SimModel_PropertyChanged;

            switchModel = new SoftwareSwitchManager(this, I18nMgr);
        }

        /// <summary>
        /// The event argument is ignored; ShowSimulationButton reads the current state from the
        /// service mode manager instead.
        /// </summary>
        private void OnServiceModeChanged(bool active)
        {
            ShowSimulationButton();
        }

        ~DixonMonitorDevice()
        {
            // Releases the event-aggregator subscription taken in the constructor when the device
            // is finalized.
            serviceModeChangeSubscription?.Dispose();
        }

        protected override AbstractState CreateInitialState()
        {
            return new InitialState();
        }

        protected override void OnStatusRootChanged()
        {
            base.OnStatusRootChanged();

            // Runs synchronously on the GUI thread because it updates UI-bound models and the
            // ribbon item. The switches and the simulation model are rebuilt before the button
            // visibility is computed from them.
            UiTaskHandler.DoInGUISync(() =>
            {
                switchModel.UpdateConfiguration();
                simModel.CreateSimulationActivationModel();
                ShowSimulationButton();
            });
        }

        protected void ShowSimulationButton()
        {
            // Does nothing until CreateAdditionalRibbonItems has created the ribbon item. Example:
            // a model that is active while service mode is off gives Collapsed.
            if (this._simulationRibbon != null)
            {
                _simulationRibbon.Visibility = ((this.simModel.Active == true) && (this._serviceModeManager.ServiceModeActive == true))
                    ? Visibility.Visible
                    : Visibility.Collapsed;
            }
        }

        protected override void InitDataExechange()
        {
            // SendTuningConfigBlocks casts this instance back to IDixonDataExechange, so the
            // resolved service is what tuning blocks are sent through.
            EnhancedDataExechange = CommonServiceLocator.ServiceLocator.Current.GetInstance<IDixonDataExechange>();
        }

        public virtual Tuple<TunableCheckResult, IEnumerable<Tuple<short, AbstractBlock>>> CheckTunableChanges(IDeviceConfig currentRunningConfig, IDeviceConfig newConfig)
        {
            // Only two WendyConfig instances can be compared; any other combination, including
            // null, is reported as NonTunableChanges with no block list.
            if (currentRunningConfig is WendyConfig)
            {
                if (newConfig is WendyConfig)
                {
                    var currentRunningContainer = (currentRunningConfig as WendyConfig).ConfigContainer;
                    var newContainer = (newConfig as WendyConfig).ConfigContainer;

                    return ConfigUpdateHelper.CheckTunableChanges(currentRunningContainer, newContainer, DixonMonitorWhiteList.WhiteList);
                }
            }

            return new Tuple<TunableCheckResult, IEnumerable<Tuple<short, AbstractBlock>>>(TunableCheckResult.NonTunableChanges, null);
        }

        public virtual void SendTuningConfigBlocks(IEnumerable<AbstractBlock> tunableBlocksToSend)
        {
            ConfigUpdateHelper.SendTuningConfigBlocks(EnhancedDataExechange as IDixonDataExechange, tunableBlocksToSend);
        }

        public virtual void CopyBlockRevisions(IDeviceConfig currentConfig, IDeviceConfig newConfig)
        {
            ConfigUpdateHelper.CopyBlockRevisions(currentConfig, newConfig);
        }

        public virtual void IncrementBlockRevisions(IDeviceConfig config, IEnumerable<Tuple<short, AbstractBlock>> blocksToIncrement)
        {
            ConfigUpdateHelper.IncrementBlockRevisions(config, blocksToIncrement);
        }

        public override IDevice CreateVirtualClone()
        {
            // The clone is a new device keyed by the XML key's module type and subtype. Only the
            // running config generator is carried over, and only when one exists.
            var newInstance = new DixonMonitorDevice { Key = new AtgDeviceKey(this.XmlKey.Modultype, this.XmlKey.Subtype) };

            if (RunningConfigGen != null)
            {
                newInstance.RunningConfigGen = RunningConfigGen.Clone();
            }

            return newInstance;
        }

        public override bool CheckInterfaceVersion(short major, ushort minor, ushort build, ushort revision)
        {
            return major == 1 && minor == 3 && build == 0 && revision == 0;
        }

        protected override void UpdateEnabledStateOfButtons()
        {
            base.UpdateEnabledStateOfButtons();

            UiTaskHandler.DoInGUISync(() =>
            {
                // The command exists only after CreateAdditionalRibbonItems has run, so earlier
                // calls skip the refresh.
                if (simulationModeCmd != null)
                {
                    simulationModeCmd.RaiseCanExecuteChanged();
                }
            });
        }
        protected override IEnumerable<RibbonItem> CreateAdditionalRibbonItems()
        {
            List<RibbonItem> ui_Collection = new List<RibbonItem>();
            ImageSource simulationIcon = GlobalResources["ico_set_time"] as ImageSource;

            // CanActivateSimulationMode decides whether the button can be pressed.
            // UpdateEnabledStateOfButtons and SimModel_PropertyChanged ask for that decision to be
            // made again.
            simulationModeCmd = new DelegateCommand(ActivateSimulationMode, CanActivateSimulationMode);
            _simulationRibbon = new I18nRibbonItem(moduleName: "FenbeRio", subkey: "lblSimulation", executeCmd: simulationModeCmd, imageSource: simulationIcon);
            // Starts hidden; ShowSimulationButton shows it once the simulation model is active and
            // service mode is on.
            _simulationRibbon.Visibility = System.Windows.Visibility.Collapsed;
            ui_Collection.Add(_simulationRibbon);

            // Software switch commands are added only for real devices, not for virtual ones.
            if (Key.IsVirtual == false)
            {
                switchModel.CreateCommands(ui_Collection);
            }

            // Device-specific items are appended after the base class items.
            return base.CreateAdditionalRibbonItems().Concat(ui_Collection);
        }

        private void ActivateSimulationMode()
        {
            try
            {
                // Nothing happens while the device is not online.
                if (OnlineState == OnlineStateEnum.Online)
                {
                    // Only the warning is skipped once suppressed; the locked-program check
                    // below runs every time.
                    if (AvoidFurtherDialogsSimulationWarning == false)
                    {
                        Tuple<ResultEnum, bool> result = MsgProvider.ShowModalMsg<bool>(I18nResources["lblWarning"] as string,
                            new ConfirmAndAvoidFurtherDialog(I18nResources["msgSimulationModeWarning"] as string),
                            ButtonSetEnum.OkCancel
                        );

                        // Item2 is the dialog's 'avoid further' choice; it is stored even when the
                        // user then cancels.
                        if (result.Item2 == true)
                        {
                            AvoidFurtherDialogsSimulationWarning = true;
                        }

                        if (result.Item1 != ResultEnum.OK)
                        {
                            return;
                        }
                    }

                    // With no parent system the null-conditional gives null, which is not equal to
                    // Locked, so the dialog is still shown.
                    bool isSimSysProgramLocked = GetParentSystem()?.CurrentSystemProgramState == SystemProgramState.Locked;
                    if (isSimSysProgramLocked)
                    {
                        CommonErrorMessageHelper.ShowModalRightsOkSystemProgramStateLocked();
                        return;
                    }

                    // The activation model is rebuilt right before the dialog opens, as in
                    // OnStatusRootChanged.
                    simModel.CreateSimulationActivationModel();
                    SimulationActivateViewModel.ShowDialog(this, simModel);
                }
            }
            catch (Exception ex)
            {
                // A failure in the dialogs or the model is shown to the user as an error message
                // and is not rethrown.
                MsgProvider.ShowMsg(DisplayName, $"Error while sending simulation activate: {ex.Message}", ErrorLevelEnum.Error, null);
            }
        }

        private void SimModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Before the command exists, DialogActive changes are not mirrored into IsDialogActive
            // either.
            if (simulationModeCmd != null)
            {
                if (e.PropertyName == nameof(simModel.DialogActive))
                {
                    simulationModeCmd.RaiseCanExecuteChanged();
                    IsDialogActive = simModel.DialogActive;
                }
            }
        }

        private bool CanActivateSimulationMode()
        {
            // Example: the device is online, no simulation dialog is open and the user holds
            // WriteCards_KeySwitch, so this gives true. If any one of these is missing, the button
            // is disabled.
            return OnlineState == OnlineStateEnum.Online
                && simModel.DialogActive == false
                && SystemUserHasRight(UserRights.WriteCards_KeySwitch);
        }

        //check if current app has opened sim dialog
        public bool IsSimulationActiveByThisMachineStudio()
        {
            // The simulation and this instance's dialog must both be active. Compare
            // IsSimulationActiveByAnyMachineStudio, which reads the card's status block instead.
            return simModel != null && simModel.SimulationActive == true && simModel.DialogActive == true;
        }

        /// <summary>
        /// Excluded from XML serialization. It is set only from SimModel_PropertyChanged and raises
        /// a property change each time.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public bool IsDialogActive
        {
            get
            {
                return _isDialogActive;
            }

            private set
            {
                _isDialogActive = value;
                RaisePropertyChanged(nameof(IsDialogActive));
            }
        }

        public bool CloseSimulation()
        {
            if (simModel != null && simModel.DialogActive == true)
            {
                // The assignment expression evaluates to true, so this sets the model's
                // CloseDialog request and reports true. With no open dialog, nothing is requested
                // and false is returned.
                return simModel.CloseDialog = true;
            }
            return false;
        }

        public bool IsComCardCompatibleToDevice()
        {
            return DixonCompabilityHelper.IsEveryComCardInCorrespondingSystemCompatible(this);
        }

        /// <summary>
        /// Builds a one-time software switch block. Each item's 1-based Index selects slot Index -
        /// 1, so Index 1 writes slot 0, and an Index of 0 or one past the slot count fails on the
        /// indexer.
        /// </summary>
        public virtual AbstractBlock GetSoftwareSwitchActivateBlock(BlockAddress baSimulationActivate, List<SimItem> switchItems)
        {
            SoftwareSwitchActivate sa = new SoftwareSwitchActivate();

            // Timeout is 0 here, unlike GetSimulationActivateBlock, which uses the simulation
            // duration.
            sa.Timeout = 0;

            switchItems.OfType<NumSimItem>().ToList().ForEach(item =>
            {
                var idx = item.Index - 1;
                sa.Isactive[idx] = (byte)(item.Simulate ? 1 : 0);
                // A slot that is not simulated is sent with value 0, whatever value the item
                // holds.
                sa.Value[idx] = (item.Simulate ? item.Value : 0);
            }
            );

            // Bool items are written after numeric ones, so if both share an Index, the bool
            // item's values end up in that slot.
            switchItems.OfType<BoolSimItem>().ToList().ForEach(item =>
            {
                var idx = item.Index - 1;
                sa.Isactive[idx] = (byte)(item.Simulate ? 1 : 0);
                // The value is 1 only when the item is simulated and true; simulated-false and
                // not-simulated both send 0.
                sa.Value[idx] = (item.Simulate && item.Value) ? 1 : 0;
            }
            );

            sa.Mode = 1; //onetime
            sa.Address.Component = baSimulationActivate.Component;
            sa.Address.Index = baSimulationActivate.Index;

            if (Log.IsDebugEnabled)
            {
                StringBuilder loggedSimulate = new StringBuilder();
                StringBuilder loggedValue = new StringBuilder();
                for (int i = 0; i < sa.Value.Length; i++)
                {
                    loggedSimulate.Append(sa.Isactive[i]);
                    loggedValue.Append(sa.Value[i]);
                }
                Log.DebugFormat("Write to Card:  Simulate: {0} - Value: {1}", loggedSimulate, loggedValue);
            }

            return sa;
        }

        public virtual AbstractBlock GetSimulationOffBlock(BlockAddress ba_SimulationActivate, ObservableCollection<SimItem> simItems)
        {
            // The simItems argument is not read. Every slot is cleared and Timeout is 0, so each
            // slot is sent inactive with value 0.
            SimulationActivate sa = new SimulationActivate();

            sa.Timeout = 0;

            for (int i = 0; i < sa.Value.Length; i++)
            {
                sa.Isactive[i] = 0;
                sa.Value[i] = 0;
            }

            sa.Mode = 1; //onetime
            sa.Address.Component = ba_SimulationActivate.Component;
            sa.Address.Index = ba_SimulationActivate.Index;

            return sa;
        }

        public virtual AbstractBlock GetSimulationActivateBlock(BlockAddress ba_SimulationActivate, ObservableCollection<SimItem> simItems)
        {
            SimulationActivate sa = new SimulationActivate();

            // Unlike the off block and the software switch block, this activation uses the model's
            // simulation duration as its Timeout.
            sa.Timeout = SimulationActivateModel.SimulationDurationTime_Sec;

            // Numeric, bool and OP items are written as in GetSoftwareSwitchActivateBlock: slot
            // Index - 1, with value 0 when the item is not simulated.
            simItems.OfType<NumSimItem>().ToList().ForEach(item =>
            {
                var idx = item.Index - 1;
                sa.Isactive[idx] = (byte)(item.Simulate ? 1 : 0);
                sa.Value[idx] = (item.Simulate ? item.Value : 0);
            }
            );

            simItems.OfType<BoolSimItem>().ToList().ForEach(item =>
            {
                var idx = item.Index - 1;
                sa.Isactive[idx] = (byte)(item.Simulate ? 1 : 0);
                sa.Value[idx] = (item.Simulate && item.Value) ? 1 : 0;
            }
            );

            simItems.OfType<OpSimItem>().ToList().ForEach(item =>
            {
                var idx = item.Index - 1;
                sa.Isactive[idx] = (byte)(item.Simulate ? 1 : 0);
                sa.Value[idx] = (item.Simulate ? item.Value : 0);
            }
            );

            // OP bool items also feed a combined slot at index 30. Only one or two such items are
            // handled; with none or more than two, this section writes nothing.
            List<OpBoolSimItem> simBoolItems = simItems.OfType<OpBoolSimItem>().ToList();
            if (simBoolItems.Count == 1)
            {
                var boolSimItem = simBoolItems[0];
                var opMask = (uint)30; // index was hard coded
                // For a single item, false gives mask 1 and true gives mask 2. The combined slot
                // gets 0 when the item is not simulated.
                var value = (uint)((boolSimItem.Value == true) ? 1 : 0);
                var valueMask = value + 1; // "Best case" offset of 1, which allows all OP to be in state "true" or state "false" in simulation
                sa.Isactive[boolSimItem.Index - 1] = (byte)(boolSimItem.Simulate ? 1 : 0);
                // The item's own slot gets its value even when the item is not simulated.
                sa.Value[boolSimItem.Index - 1] = value;

                sa.Isactive[opMask] = (byte)(boolSimItem.Simulate ? 1 : 0);
                sa.Value[opMask] = boolSimItem.Simulate ? valueMask : 0;
            }
            else if (simBoolItems.Count == 2)
            {
                var boolSimItem_0 = simBoolItems[0];
                var boolSimItem_1 = simBoolItems[1];
                var opMask = (uint)30; // index was hard coded
                var value0 = (uint)((boolSimItem_0.Value == true) ? 1 : 0);
                var value1 = (uint)((boolSimItem_1.Value == true) ? 1 : 0);
                // The combined slot is active if either item is simulated.
                var simulate = boolSimItem_0.Simulate || boolSimItem_1.Simulate;
                // value1 << 1 has bit 0 clear, so XOR with value0 acts as addition and the mask is
                // value1 * 2 + value0 + 1. For example, value0 = 1 and value1 = 0 give 2, and both
                // true give 4, so the mask ranges from 1 to 4.
                var valueMask = value1 << 1;
                valueMask = valueMask ^ value0;
                valueMask = valueMask + 1; // "Best case" offset of 1, which allows all OP to be in state "true" or state "false" in simulation

                sa.Isactive[boolSimItem_0.Index - 1] = (byte)(boolSimItem_0.Simulate ? 1 : 0);
                sa.Value[boolSimItem_0.Index - 1] = value0;
                sa.Isactive[boolSimItem_1.Index - 1] = (byte)(boolSimItem_1.Simulate ? 1 : 0);
                sa.Value[boolSimItem_1.Index - 1] = value1;

                sa.Isactive[opMask] = (byte)(simulate ? 1 : 0);
                sa.Value[opMask] = simulate ? valueMask : 0;
            }

            sa.Mode = 1; //onetime
            sa.Address.Component = ba_SimulationActivate.Component;
            sa.Address.Index = ba_SimulationActivate.Index;

            return sa;
        }

        protected override void Notification_BlockChanged(object sender, AbstractBlock e)
        {
            base.Notification_BlockChanged(sender, e);
            if (e.ComponentAddr == BlockAddress.COMPONENT_SIMULATION_STATUS &&
                e.Index == 1 /* Idx simulationstatusblock */)
                _latestSimulationStatus = e;
        }

        public virtual AbstractBlock GetSimulationStatusBlock()
        {
            if (OnlineState == OnlineStateEnum.Online)
            {
                // Returns null when the cached block is missing or is not a SimulationStatus, and
                // always returns null while not online.
                return _latestSimulationStatus as SimulationStatus;
            }
            return null;
        }

        public virtual bool IsSimulationActiveByAnyMachineStudio()
        {
            // Returns false when there is no model, no status block, or the device is offline.
            // Otherwise any nonzero bit in Activemasksimmode counts as active.
            if (simModel != null)
            {
                var state = GetSimulationStatusBlock() as SimulationStatus;
                if (state != null)
                    return state.Activemasksimmode != 0; //not 0 if simulation from studio or cara is active
            }
            return false;
        }

        public virtual void UpdateCommonSimulationItems()
        {
            AbstractBlock block = GetSimulationStatusBlock();

            var state = block as SimulationStatus;
            if (state != null)
            {
                // Written only when a status block is available; otherwise the previous card
                // simulation flag stays.
                simModel._isCardSimulated = state.Activemasksimmode != 0; //not 0 if simulation from studio or cara is active

                // Items simulated locally keep their user-entered values; only the other items
                // take the card's current value through UpdateValue.
                var opSimItems = simModel.SimItems.OfType<OpSimItem>().ToList();
                opSimItems.ForEach(newItem =>
                {
                    var newValue = state.Value[newItem.Index - 1];
                    var isSimulated = newItem.Simulate;
                    if (isSimulated == false)
                        newItem.UpdateValue = newValue;
                }
                );
                var numSimItems = simModel.SimItems.OfType<NumSimItem>().ToList();
                numSimItems.ForEach(newItem =>
                {
                    var newValue = state.Value[newItem.Index - 1];
                    var isSimulated = newItem.Simulate; //we take simulate information from studio
                    if (isSimulated == false)
                        newItem.UpdateValue = newValue;
                }
                );
                var boolSimItems = simModel.SimItems.OfType<BoolSimItem>().ToList();
                boolSimItems.ForEach(newItem =>
                {
                    var newValue = state.Value[newItem.Index - 1];
                    var isSimulated = newItem.Simulate; //we take simulate information from studio

                    // Only a card value of exactly 1 reads as true; 0 or any other number reads as
                    // false.
                    if (isSimulated == false)
                        newItem.UpdateValue = (newValue == 1);
                }
                );
            }
        }

        public virtual bool UpdateSoftwareSwitchItems(AbstractBlock currState = null)
        {
            // An explicitly passed block is used in place of the cached status. A null block, or
            // one that is not a SimulationStatus, returns false without touching any item.
            AbstractBlock block = currState ?? GetSimulationStatusBlock();
            var state = block as SimulationStatus;
            if (state == null)
                return false;

            bool hasChanges = false;
            // Get switched state from status block
            // SimulationStatus saves the switch states only locally so there is no easier was to access the values
            var bitArray = new BitArray(new int[] { (int)state.Activemasksoftwareswitch });
            int[] switchedState = bitArray.Cast<bool>().Select(bit => bit ? 1 : 0).ToArray();

            var numSimItems = switchModel.SwitchItems.OfType<NumSimItem>().ToList();
            numSimItems.ForEach(newItem =>
            {
                var newValue = state.Value[newItem.Index - 1];

                // Unlike UpdateCommonSimulationItems, this overwrites both Simulate and Value from
                // the card for every item. An Index above 32 fails on switchedState.
                newItem.Simulate = (switchedState[newItem.Index - 1] == 1);
                newItem.Value = newValue;

                // The result is true if any item reports HasChanges after the update.
                hasChanges |= newItem.HasChanges;
            });
            var boolSimItems = switchModel.SwitchItems.OfType<BoolSimItem>().ToList();
            boolSimItems.ForEach(newItem =>
            {
                var newValue = state.Value[newItem.Index - 1];

                newItem.Simulate = (switchedState[newItem.Index - 1] == 1);
                newItem.Value = (newValue == 1);

                hasChanges |= newItem.HasChanges;
            });

            return hasChanges;
        }
    }
}
