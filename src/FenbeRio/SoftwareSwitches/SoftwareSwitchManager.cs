/*
 * Builds and holds the list of simulation items behind the software-switch ribbon commands and
 * sends their state to the device. UpdateConfiguration, run on every service-mode change, rebuilds
 * SwitchItems from the device's "GUI.Simulation" status node, then relabels each command and shows
 * or hides it. CreateCommands adds two multi commands for the bypass channels and their ribbon
 * items. ExecuteCommand changes the matching item's Simulate and Value, builds an activation block
 * from the whole list and sends it when online, while CanExecuteCommand reads the same items to
 * decide which choices are enabled.
 */
using DravaRia.AtgCommunication;
using CommonDeviceInterface.Device;
using CommonServiceLocator;
using CommonUIInterface.AppHandling;
using CommonUIInterface.GlobalApplicationSettings;
using CommonUIInterface.Ribbon;
using CommonUIInterfaces.I18n;
using FenbeRio.Simulation;
using GenericUIModule.ViewModels;
using log4net;
using Prism.Events;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;


using WendyBaseInterface;
using log4net.Core;
namespace FenbeRio.SoftwareSwitches
{
    public class SoftwareSwitchManager : BindableBase
    {
        /// <summary>
        /// Logger.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private CommonUIInterfaces.I18n.Ii18nManager _i18nManager;
        private CommonUIInterface.GlobalApplicationSettings.IServiceModeManager _serviceModeManager;


        private DixonMonitorDevice _device;
        /// <summary>
        /// Replaced rather than refilled by CreateNewActivationModel, and the old list is cleared
        /// first, so references taken earlier end up seeing an empty list.
        /// </summary>
        public List<SimItem> SwitchItems { get; private set; }
        /// <summary>
        /// Filled only by CreateCommands; UpdateConfiguration walks this list, so commands not
        /// added here are never relabelled or shown.
        /// </summary>
        private List<SoftwareSwitchCommand> switchCommands { get; set; }

        private bool _switchStatusChanged;
        /// <summary>
        /// The setter raises the notification even when the value is unchanged; multi commands
        /// relay it to their toggle children, which re-query can-execute.
        /// </summary>
        public bool SwitchStatusChanged
        {
            get
            {
                return _switchStatusChanged;
            }
            set
            {
                _switchStatusChanged = value;
                RaisePropertyChanged("SwitchStatusChanged");
            }
        }

        /// <summary>
        /// Set true once a GUI.Simulation node with children is found; nothing in this class sets
        /// it back to false.
        /// </summary>
        public bool Active { get; private set; }

        /// <summary>
        /// Address passed to GetSoftwareSwitchActivateBlock on every ExecuteCommand.
        /// </summary>
        private readonly BlockAddress _ba_SimulationActivate = new BlockAddress(BlockAddress.COMPONENT_SIMULATION_ACTIVE, 2, 0);

        /// <summary>
        /// Disposed only in the finalizer.
        /// </summary>
        private SubscriptionToken updateConfigurationSubscription;





        /// <summary>
        /// Resolves the service-mode manager and the event aggregator through the global service
        /// locator, so both must be registered before construction.
        /// </summary>
        public SoftwareSwitchManager(DixonMonitorDevice device, Ii18nManager i18nManager)
        {
            _device = device;
            _i18nManager = i18nManager;
            _serviceModeManager = ServiceLocator.Current.GetInstance<IServiceModeManager>();
            updateConfigurationSubscription = ServiceLocator.Current.GetInstance<IEventAggregator>().GetEvent<ServiceModeChangedEvent>().Subscribe(OnServiceModeChanged);
            SwitchItems = new List<SimItem>();
            switchCommands = new List<SoftwareSwitchCommand>();
        }

        /// <summary>
        /// The mode flag is ignored; UpdateConfiguration reads ServiceModeActive itself.
        /// </summary>
        private void OnServiceModeChanged(bool active)
        {
            UpdateConfiguration();
        }

        ~SoftwareSwitchManager()
        {
            updateConfigurationSubscription?.Dispose();
        }


        /// <summary>
        /// Update/Create command array with channel descriptions
        /// </summary>
        public void UpdateConfiguration()
        {
            // Initializing is accepted as well as Online, so the configuration can be read before the
            // device is fully online.
            if (_device.OnlineState == OnlineStateEnum.Online || _device.OnlineState == OnlineStateEnum.Initializing)
            {
                // The items are rebuilt first so the lookups below match against the current
                // channel configuration.
                CreateNewActivationModel();
                foreach (SoftwareSwitchCommand switchCommand in switchCommands)
                {
                    // A command matches an item whose FunctionTypeId equals its CommandId; when
                    // both a bool and a numeric item match, the bool branch wins.
                    var item = SwitchItems.OfType<BoolSimItem>().FirstOrDefault(x => x.FunctionTypeId == switchCommand.CommandId);
                    var numItem = SwitchItems.OfType<NumSimItem>().FirstOrDefault(x => x.FunctionTypeId == switchCommand.CommandId);

                    if (item != null)
                    {

                        // Relabels with the item's Evaluation string only when the ribbon item
                        // supports updating; other ribbon types keep their text.
                        var updatableRibbonItem = switchCommand.Command as II18NUpdatableRibbonItem;
                        if(updatableRibbonItem != null)
                            updatableRibbonItem.UpdateStringId(item.Evaluation);


                        // Matched commands are visible only in service mode; for a multi command
                        // the value also reaches its three toggles.
                        switchCommand.CommandVisibility = _serviceModeManager.ServiceModeActive ? Visibility.Visible : Visibility.Collapsed;
                    }
                    else if (numItem != null)
                    {
                        var updatableRibbonItem = switchCommand.Command as II18NUpdatableRibbonItem;
                        if (updatableRibbonItem != null)
                            updatableRibbonItem.UpdateStringId(numItem.Evaluation);

                        switchCommand.CommandVisibility = _serviceModeManager.ServiceModeActive ? Visibility.Visible : Visibility.Collapsed;
                    }
                    else
                    {
                        // Commands whose channel has no item in the current configuration are
                        // hidden in either mode.
                        switchCommand.CommandVisibility = Visibility.Collapsed;
                    }

                }
            }
        }

        /// <summary>
        /// Update Switch Status
        /// </summary>
        /// <param name="state"></param>
        public void UpdateForSwitchStatus(AbstractBlock state)
        {
            // Ignored until a simulation configuration has been read; the device's result is
            // stored in SwitchStatusChanged, which always raises the notification chain.
            if (Active)
                SwitchStatusChanged = _device.UpdateSoftwareSwitchItems(state);
        }

        /// <summary>
        /// Create command array for Switch Commands
        /// </summary>
        /// <param name="ribbons"></param>
        public void CreateCommands(List<RibbonItem> ribbons)
        {
            // If no bypass item is configured yet, for example before UpdateConfiguration has run,
            // the fixed label is used and the command is still created.
            var resetBypassA = SwitchItems.OfType<BoolSimItem>().FirstOrDefault(x => x.FunctionTypeId == SimInputChannelType.Di_Fct_Bypass_1);
            var resetBypassCommandA = new SoftwareSwitchMultiCommand(resetBypassA != null ? resetBypassA.Channel : "Bypass A", SimInputChannelType.Di_Fct_Bypass_1, _device, this);
            switchCommands.Add(resetBypassCommandA);

            var resetBypassB = SwitchItems.OfType<BoolSimItem>().FirstOrDefault(x => x.FunctionTypeId == SimInputChannelType.Di_Fct_Bypass_2);
            var resetBypassCommandB = new SoftwareSwitchMultiCommand(resetBypassB != null ? resetBypassB.Channel : "Bypass B", SimInputChannelType.Di_Fct_Bypass_2, _device, this);
            switchCommands.Add(resetBypassCommandB);

            // Each multi command re-raises this manager's notifications. Calling CreateCommands
            // again adds two more commands, then subscribes and adds a ribbon item for every multi
            // command in the list again, including the earlier ones.
            foreach (SoftwareSwitchMultiCommand command in switchCommands.OfType<SoftwareSwitchMultiCommand>())
            {
                PropertyChanged += command.SoftwareSwitchMultiCommand_PropertyChanged;
                ribbons.Add(command.GetCommand());
            }
        }

        /// <summary>
        /// Execute Simulation Command
        /// </summary>
        /// <param name="commandId"></param>
        /// <param name="switchCommandType"></param>
        public void ExecuteCommand(SimInputChannelType commandId, SwitchCommandType switchCommandType)
        {

            // Passes null instead of a received block, and the returned flag is discarded.
            _device.UpdateSoftwareSwitchItems(null);

            var itemToggle = SwitchItems.OfType<BoolSimItem>().FirstOrDefault(x => x.FunctionTypeId == commandId);

            if (itemToggle != null)
            {
                // DISABLE and any unhandled type stop simulating with Value false; OFF and ON both
                // simulate, with Value false or true.
                switch (switchCommandType)
                {
                    case SwitchCommandType.DISABLE:
                        itemToggle.Simulate = false;
                        itemToggle.Value = false;
                        break;
                    case SwitchCommandType.OFF:
                        itemToggle.Simulate = true;
                        itemToggle.Value = false;
                        break;
                    case SwitchCommandType.ON:
                        itemToggle.Simulate = true;
                        itemToggle.Value = true;
                        break;
                    default:
                        itemToggle.Simulate = false;
                        itemToggle.Value = false;
                        break;
                }
            }

            // Both lookups run, so a channel with both kinds of item has both changed. OP_M_1 to
            // OP_M_4 simulate Values 0 to 3; for example OP_M_3 sets Simulate true and Value 2.
            // Any other type, DISABLE included, stops simulating with Value 0.
            NumSimItem numSimItem = SwitchItems.OfType<NumSimItem>().FirstOrDefault(x => x.FunctionTypeId == commandId);

            if (numSimItem != null)
            {
                switch (switchCommandType)
                {
                    case SwitchCommandType.OP_M_1:
                        numSimItem.Simulate = true;
                        numSimItem.Value = 0;
                        break;
                    case SwitchCommandType.OP_M_2:
                        numSimItem.Simulate = true;
                        numSimItem.Value = 1;
                        break;
                    case SwitchCommandType.OP_M_3:
                        numSimItem.Simulate = true;
                        numSimItem.Value = 2;
                        break;
                    case SwitchCommandType.OP_M_4:
                        numSimItem.Simulate = true;
                        numSimItem.Value = 3;
                        break;
                    default:
                        numSimItem.Simulate = false;
                        numSimItem.Value = 0;
                        break;
                }
            }
            // The whole SwitchItems list is passed, not only the item just changed.
            AbstractBlock block = _device.GetSoftwareSwitchActivateBlock(_ba_SimulationActivate, SwitchItems);


            // The send result is ignored: when offline nothing is sent, yet the local items keep
            // their new values.
            SendToDevice(block);

        }

        /// <summary>
        /// Check if Simulation Command can be executed
        /// </summary>
        /// <param name="commandId"></param>
        /// <param name="switchCommandType"></param>
        /// <returns></returns>
        public bool CanExecuteCommand(SimInputChannelType commandId, SwitchCommandType switchCommandType)
        {
            // A bool item enables only the choices that would change its state. DISABLE needs
            // Simulate true. OFF is disabled only while Simulate is true and Value is false. ON is
            // disabled only while Simulate and Value are both true.
            var itemToggle = SwitchItems.OfType<BoolSimItem>().FirstOrDefault(x => x.FunctionTypeId == commandId);

            if (itemToggle != null)
            {
                switch (switchCommandType)
                {
                    case SwitchCommandType.DISABLE:
                        return (itemToggle.Simulate == true) ? true : false;

                    case SwitchCommandType.OFF:
                        return (itemToggle.Simulate == false || itemToggle.Value == true) ? true : false;

                    case SwitchCommandType.ON:
                        return (itemToggle.Simulate == false || itemToggle.Value == false) ? true : false;
                }
            }

            // OP_M_1 is disabled only while simulating Value 0. OP_M_2 to OP_M_4 are disabled
            // whenever Value is 1, 2 or 3, without looking at Simulate; for example Simulate false
            // with Value 2 still disables OP_M_3.
            NumSimItem numSimItem = SwitchItems.OfType<NumSimItem>().FirstOrDefault(x => x.FunctionTypeId == commandId);

            if (numSimItem != null)
            {
                switch (switchCommandType)
                {
                    case SwitchCommandType.DISABLE:
                        return (numSimItem.Simulate == true) ? true : false;


                    case SwitchCommandType.OP_M_1:
                        return (numSimItem.Value == 0 && numSimItem.Simulate == true) ? false : true;


                    case SwitchCommandType.OP_M_2:
                        return (numSimItem.Value == 1) ? false : true;


                    case SwitchCommandType.OP_M_3:
                        return (numSimItem.Value == 2) ? false : true;


                    case SwitchCommandType.OP_M_4:
                        return (numSimItem.Value == 3) ? false : true;

                }

            }
            // With no matching item, or a type its item does not handle, the command stays
            // enabled; for example OP_M_1 on a bool-only channel ends here.
            return true;

        }



        #region Helper

        /// <summary>
        /// Create SimItem list for Simulation Commands
        /// </summary>
        private void CreateNewActivationModel()
        {
            // For each child node of GUI.Simulation that is not a text value, collects the named
            // values into locals, then creates one item from them.
            List<SimItem> tempSimItems;
            try
            {

                StatusNodeElement statusNodeElement = _device.StatusRoot as StatusNodeElement;
                // If StatusRoot is not a StatusNodeElement, SwitchItems is left unchanged. If
                // GUI.Simulation is missing or has no children, the list is replaced by an empty
                // one.
                if (statusNodeElement != null)
                {
                    // Create new List of SimItems
                    tempSimItems = new List<SimItem>();
                    var simNode = statusNodeElement["GUI.Simulation"] as StatusNodeElement;

                    if (simNode != null)
                    {
                        if (simNode.Childern != null)
                        {
                            Active = true;
                            // A child that is neither a text value nor a StatusNodeElement gives a
                            // null cast and throws, so the catch ends the rebuild with SwitchItems
                            // unchanged.
                            simNode.Childern.ForEach(delegate (AbstractStatusElement node)
                            {
                                if (!(node is TextStatusValueElement))
                                {
                                    if ((node as StatusNodeElement).Childern != null)
                                    {
                                        // Values missing from a node keep these defaults; for
                                        // example an absent Index or Type is treated as 0.
                                        int index = 0;
                                        int type = 0;
                                        string evaluation = "";
                                        string profile = "";
                                        string channel = "";
                                        string unit = "";

                                        double minRange = 0;
                                        double maxRange = 0;

                                        string inputName = "";
                                        int inputId = 0;

                                        (node as StatusNodeElement).Childern.ForEach(delegate (AbstractStatusElement item)
                                        {
                                            if (item is TextStatusValueElement)
                                            {

                                                // int.Parse throws on a non-numeric Index, Type or
                                                // DigitalInput_Id, which aborts the whole rebuild.
                                                // If a name repeats, the last value wins.
                                                if ((item as TextStatusValueElement).Name == "Index")
                                                    index = int.Parse((item as TextStatusValueElement).Value);
                                                if ((item as TextStatusValueElement).Name == "Type")
                                                    type = int.Parse((item as TextStatusValueElement).Value);
                                                if ((item as TextStatusValueElement).Name == "Evaluation")
                                                    evaluation = (item as TextStatusValueElement).Value;
                                                if ((item as TextStatusValueElement).Name == "Profile")
                                                    profile = (item as TextStatusValueElement).Value;
                                                if ((item as TextStatusValueElement).Name == "Channel")
                                                    channel = (item as TextStatusValueElement).Value;
                                                if ((item as TextStatusValueElement).Name == "Unit")
                                                    unit = (item as TextStatusValueElement).Value;
                                                if ((item as TextStatusValueElement).Name == "DigitalInput_Id")
                                                    inputId = int.Parse((item as TextStatusValueElement).Value);
                                                if ((item as TextStatusValueElement).Name == "DigitalInput_Name")
                                                    inputName = (item as TextStatusValueElement).Value;

                                            }
                                            if (item is NumericStatusValueElement)
                                            {
                                                if ((item as NumericStatusValueElement).Name == "RangeMin")
                                                {
                                                    minRange = (item as NumericStatusValueElement).Value;
                                                }
                                                if ((item as NumericStatusValueElement).Name == "RangeMax")
                                                {
                                                    maxRange = (item as NumericStatusValueElement).Value;
                                                }

                                            }
                                        });

                                        // Index alone decides the kind: the NA value drops the
                                        // node, Operation_Mode gives a numeric item, and every
                                        // other value gives a bool SwitchItem.
                                        var currentChannelType = SwitchItem.channelToChannelType(index);

                                        if (currentChannelType == SwitchChannelType.Di_Fct_Operation_Mode)
                                        {
                                            // FunctionTypeId comes from Type and is what commands
                                            // match on; InputChannelId comes from DigitalInput_Id.
                                            // Both go through the same conversion.
                                            NumSwitchItem tempItem = new NumSwitchItem(_i18nManager)
                                            {
                                                Index = (byte)index,
                                                Channel = channel,
                                                Profile = profile,
                                                Evaluation = evaluation,
                                                InputChannelId = SwitchItem.InputToInputTypeDi(inputId),
                                                InputChannelName = inputName,
                                                FunctionTypeId = SwitchItem.InputToInputTypeDi(type)

                                            };
                                            tempSimItems.Add(tempItem);

                                        }
                                        else if (currentChannelType != SwitchChannelType.NA)
                                        {
                                            SwitchItem tempItem = new SwitchItem(_i18nManager)
                                            {
                                                Index = (byte)index,
                                                Channel = channel,
                                                Profile = profile,
                                                Evaluation = evaluation,
                                                InputChannelId = SwitchItem.InputToInputTypeDi(inputId),
                                                InputChannelName = inputName,
                                                FunctionTypeId = SwitchItem.InputToInputTypeDi(type)

                                            };
                                            tempSimItems.Add(tempItem);

                                        }
                                    }
                                }
                            });
                        }

                    }
                    // The old list is emptied before the new one is assigned.
                    SwitchItems.Clear();
                    SwitchItems = tempSimItems;
                }
            }
            catch (Exception ex)
            {
                // An error during the rebuild is only logged; callers go on with whatever
                // SwitchItems holds.
                if (Log.IsErrorEnabled)
                {
                    Log.Error(ex, ex);
                }
            }
        }

        /// <summary>
        /// Send activation block to device
        /// </summary>
        /// <param name="block"></param>
        /// <returns></returns>
        private bool SendToDevice(AbstractBlock block)
        {
            try
            {
                // Returns false when there is no device, when it is not online, or when SetBlock
                // throws, in which case the error is logged.
                if (_device != null && _device.OnlineState == OnlineStateEnum.Online)
                {
                    _device.EnhancedDataExechange.SetBlock(block);

                    return true;
                }
            }
            catch (Exception _ex)
            {
                Log.Error(_ex, _ex);
            }

            return false;
        }
        #endregion
    }



}
