/*
 * Builds and maintains the bindable list of simulation entries that a dialog shows for a device,
 * using the device's status tree. CreateSimulationActivationModel runs the steps in order: it
 * clears the list, then CreateNewActivationModel reads the "GUI.Simulation" node. Each child node
 * there becomes one or more items, chosen by its parsed index, and per-channel DiSimItem groups
 * are appended before the list is sorted and replaced. UpdateValueSettings then asks the device to
 * refresh its common items and copies live digital-input states from "Data.IO" into groups that
 * are not being simulated. HasChanges polls the items and clears their change flags as a side
 * effect.
 */
using CommonUIInterfaces.I18n;
using GenericUIModule.ViewModels;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DravaRia.AtgCommunication;
using WendyBaseInterface.Config;

namespace FenbeRio.Simulation
{
    /// <summary>
    /// The timing values are static and mutable, so they are shared by every instance. Duration and
    /// PreferredSimTimeout copy them when an instance is constructed, so a later change to the
    /// statics affects only models built afterwards.
    /// </summary>
    public class SimulationActivateModel: BindableBase
    {
        // Wenn es darum geht das man nicht immer 3600sek Simulieren will sonder nur x sek, für solche fälle wird in der Unittest dieser wert verringert.
        public static uint MaxSimulationTime_Sec = 3600;
        public static uint SimulationResendTime_mSec = 2000;
        public static int SimulationDurationTime_Sec = 4;
        // Wenn es darum geht das man die Simulation eine Kurze zeit ausschalten will stell alle x msek sicher das die simulation aktiviert ist.
        public static uint SimulationCheckTime_mSec = 500;
        /// <summary>
        /// Backing field for DialogActive, which is the property that raises change notification.
        /// </summary>
        private bool _dialogActive;
        public ObservableCollection<SimItem> SimItems { get; private set; }
        public bool DialogActive
        {
            get { return _dialogActive; }
            // No equality check is made, so PropertyChanged is raised on every assignment, even
            // when the same value is written again.
            set
            {
                _dialogActive = value;
                RaisePropertyChanged(nameof(DialogActive));
            }
        }

        /// <summary>
        /// CloseDialog, SimulationActive and Active are plain auto properties that raise no change
        /// notification; only DialogActive and SimItems notify in this class.
        /// </summary>
        public bool CloseDialog { get; set; }
        public bool SimulationActive { get; set; }
        /// <summary>
        /// Set only by CreateNewActivationModel. It is true when a "GUI.Simulation" node with
        /// children exists, unless a "DisableSimulation" text value turns it off.
        /// </summary>
        public bool Active { get; private set; }
        /// <summary>
        /// Get-only and initialised from the static at construction, so it keeps that value for the
        /// lifetime of the instance.
        /// </summary>
        public int Duration { get; } = SimulationDurationTime_Sec;

        /// <summary>
        /// Writable only from inside the assembly. It starts from MaxSimulationTime_Sec as that
        /// static stands when the instance is created.
        /// </summary>
        public uint PreferredSimTimeout { get; internal set; } = MaxSimulationTime_Sec;

        private Ii18nManager _i18nManager;

        public readonly BlockAddress _ba_SimulationActivate = new BlockAddress(BlockAddress.COMPONENT_SIMULATION_ACTIVE, 0x01, 0x00);

        private DixonMonitorDevice _device;
        public bool _isCardSimulated;

        /// <summary>
        /// The collection starts empty and gets items only once CreateSimulationActivationModel
        /// runs against the device's status root.
        /// </summary>
        public SimulationActivateModel(DixonMonitorDevice device, Ii18nManager i18nManager)
        {
            _device = device;
            SimItems = new ObservableCollection<SimItem>();
            _i18nManager = i18nManager;
        }

        /// <summary>
        /// Items must exist before values are updated, because UpdateDigitalInputSimulationItems
        /// looks up DiSimItems in SimItems. If StatusRoot is not a StatusNodeElement, the as-cast
        /// yields null and both walks are skipped, but the device refresh still runs.
        /// </summary>
        public void CreateSimulationActivationModel()
        {
            // The current instance is emptied first, so a null status root leaves an empty list
            // rather than stale items; a successful build then swaps in a new instance.
            SimItems.Clear();
            CreateNewActivationModel(_device.StatusRoot as StatusNodeElement);
            UpdateValueSettings(_device.StatusRoot as StatusNodeElement);
        }

        /// <summary>
        /// Can be called repeatedly to refresh values. The device refresh runs before the
        /// digital-input copy.
        /// </summary>
        public void UpdateValueSettings(StatusNodeElement statusNodeElement)
        {
            _device.UpdateCommonSimulationItems();
            UpdateDigitalInputSimulationItems(statusNodeElement);
        }
        /// <summary>
        /// Maps status names "DigitalIn1".."DigitalIn5" to the group channel names "DI 1".."DI 5".
        /// For example, DigitalIn3 = true with a "DI 3" group whose Simulate is false sets
        /// UpdateValue to true. If Simulate is true, the user's simulated value is left alone. A
        /// missing node, missing children or missing group changes nothing.
        /// </summary>
        private void UpdateDigitalInputSimulationItems(StatusNodeElement statusNodeElement)
        {
            if (statusNodeElement != null)
                if (statusNodeElement["Data.IO"] is StatusNodeElement diNode)
                    if (diNode.Childern != null)
                        diNode.Childern.ForEach((item) =>
                        {
                            if (item is BoolStatusValueElement diValue)
                                switch (diValue.Name)
                                {
                                    case "DigitalIn1":
                                        // FirstOrDefault returns null when no group exists for the
                                        // channel, which happens when its DiSimItem was not added
                                        // because it had no items.
                                        var di1 = SimItems.OfType<DiSimItem>().FirstOrDefault(x =>  x.InputChannelName == "DI 1");
                                        if (di1 != null && !di1.Simulate)
                                             di1.UpdateValue  =  diValue.Value;
                                        break;
                                    case "DigitalIn2":
                                        var di2 = SimItems.OfType<DiSimItem>().FirstOrDefault(x => x.InputChannelName == "DI 2");
                                        if (di2 != null && !di2.Simulate)
                                            di2.UpdateValue = diValue.Value;
                                        break;
                                    case "DigitalIn3":
                                        var di3 = SimItems.OfType<DiSimItem>().FirstOrDefault(x => x.InputChannelName == "DI 3");
                                        if (di3 != null && !di3.Simulate)
                                            di3.UpdateValue = diValue.Value;
                                        break;
                                    case "DigitalIn4":
                                        var di4 = SimItems.OfType<DiSimItem>().FirstOrDefault(x => x.InputChannelName == "DI 4");
                                        if (di4 != null && !di4.Simulate)
                                            di4.UpdateValue = diValue.Value;
                                        break;
                                    case "DigitalIn5":
                                        var di5 = SimItems.OfType<DiSimItem>().FirstOrDefault(x => x.InputChannelName == "DI 5");
                                        if (di5 != null && !di5.Simulate)
                                            di5.UpdateValue = diValue.Value;
                                        break;
                                }
                        });
        }

        /// <summary>
        /// Only a non-null node yields a rebuild. Children of "GUI.Simulation" are either text
        /// settings or sub-nodes, and each sub-node's values are collected into locals and turned
        /// into items by index. Items are gathered in a temporary list so that channel groups can
        /// be built from them before the bindable collection is replaced.
        /// </summary>
        private void CreateNewActivationModel(StatusNodeElement statusNodeElement)
        {
            if (statusNodeElement != null)
            {
                List<SimItem> tempSimItems = new List<SimItem>();
                // Active is reset here and stays false when there is no "GUI.Simulation" node or
                // that node has no children.
                Active = false;
                if (statusNodeElement["GUI.Simulation"] is StatusNodeElement simNode)
                    if (simNode.Childern != null)
                    {
                        Active = true;
                        simNode.Childern.ForEach((node) =>
                        {
                            if (node is TextStatusValueElement t)
                            {
                                if (t.Name == "DisableSimulation")
                                {
                                    string value = t.Value;
                                    // The comparison is exact and case-sensitive, so only the text
                                    // "true" disables simulation. Any other text, including
                                    // "True", enables it, and a later DisableSimulation entry
                                    // overrides an earlier one.
                                    Active = value != "true";
                                }
                                // This return leaves only the lambda for this child, so text
                                // children are never turned into items.
                                return;
                            }
                            // The locals start empty or zero, so any field missing from a sub-node
                            // keeps that default. A missing Index stays 0 and lands in the numeric
                            // branch.
                            if (node is StatusNodeElement miniStatus && miniStatus.Childern != null)
                            {
                                int index = 0;
                                String eval = "";
                                String profile = "";
                                String channel = "";
                                String unit = "";
                                // Five slots, indexed 0..4, hold input names. Empty strings mean
                                // an unused slot and are skipped further down.
                                string[] inputNames = new string[] { "", "", "", "", "" };
                                int inputId = 0;
                                int typeId = 0;
                                double minRange = 0;
                                double maxRange = 0;
                                double opModeCount = 0;
                                String opModeName1 = "";
                                String opModeName2 = "";
                                String opModeName3 = "";
                                String opModeName4 = "";
                                miniStatus.Childern.ForEach((item) =>
                                {
                                    if (item is TextStatusValueElement miniValue)
                                    {
                                        switch (miniValue.Name)
                                        {
                                            // Int32.Parse throws on non-numeric text. The
                                            // exception propagates out of both ForEach calls and
                                            // leaves the method before SimItems is replaced, so
                                            // the list stays cleared.
                                            case "Index": index = Int32.Parse(miniValue.Value); break;
                                            case "Type": typeId = Int32.Parse(miniValue.Value); break;
                                            case "Evaluation": eval = miniValue.Value; break;
                                            case "Profile": profile = miniValue.Value; break;
                                            case "Channel": channel = miniValue.Value; break;
                                            case "Unit": unit = miniValue.Value; break;
                                            case "DigitalInput_Id": inputId = Int32.Parse(miniValue.Value); break;
                                            // OpModes_Count and Type may arrive as text or as
                                            // numeric values. Whichever comes later in child order
                                            // wins.
                                            case "OpModes_Count": opModeCount = Int32.Parse(miniValue.Value); break;
                                            case "OpModes_Name_1": opModeName1 = miniValue.Value; break;
                                            case "OpModes_Name_2": opModeName2 = miniValue.Value; break;
                                            case "OpModes_Name_3": opModeName3 = miniValue.Value; break;
                                            case "OpModes_Name_4": opModeName4 = miniValue.Value; break;
                                            case "DigitalInput_Name": inputNames[0] = miniValue.Value; break;
                                            case "DigitalInput_Name2": inputNames[1] = miniValue.Value; break;
                                        }
                                        // This check runs after the switch for every text value.
                                        // For example, "DigitalInput_Names_3" writes slot 3 and
                                        // "DigitalInput_Names_0" overwrites what DigitalInput_Name
                                        // put in slot 0. A numeric suffix outside 0..4 throws
                                        // IndexOutOfRangeException.
                                        if (miniValue.Name.StartsWith("DigitalInput_Names_"))
                                        {
                                            if (Int32.TryParse(miniValue.Name.Replace("DigitalInput_Names_", ""), out int i))
                                            {
                                                inputNames[i] = miniValue.Value;
                                            }
                                        }
                                    }
                                    if (item is NumericStatusValueElement numValue)
                                    {
                                        switch (numValue.Name)
                                        {
                                            case "RangeMin": minRange = numValue.Value; break;
                                            case "RangeMax": maxRange = numValue.Value; break;
                                            case "OpModes_Count": opModeCount = numValue.Value; break;
                                            case "Type": typeId = (int)numValue.Value; break;
                                        }
                                    }
                                });
                                // Dispatch by index: below 19 gives a numeric item, 31 gives
                                // operation-mode items, 19 gives one bool item per named input,
                                // and every other value gives a single bool item.
                                if (index < 19)
                                {
                                    NumSimItem numItem = new NumSimItem(_i18nManager)
                                    {
                                        Index = (byte)index,
                                        Channel = channel,
                                        Profile = profile,
                                        Evaluation = eval,
                                        RangeMin = minRange,
                                        RangeMax = maxRange,
                                        Unit = unit
                                    };
                                    tempSimItems.Add(numItem);
                                }
                                else if (index == 31)
                                {
                                    // Items for index 31 are created only when at least one
                                    // operation mode is reported and at least one of the two
                                    // Enabled flags in the BasisInfo block is true. A flag missing
                                    // from the block counts as false.
                                    BasisInfo basisInfo = _device.RunningConfig.ConfigContainer.GetBlock<BasisInfo>(0x0A, 0x01);
                                    bool hasDI1 = basisInfo.GetValueOrFallback<bool>("ST-DOut1.Enabled", false);
                                    bool hasDI2 = basisInfo.GetValueOrFallback<bool>("ST-DOut2.Enabled", false);
                                    if ((opModeCount > 0) && (hasDI1 || hasDI2))
                                    {
                                        // For an Auto or Modbus input, a single OpSimItem carries
                                        // the mode count and up to four mode names. The count is
                                        // truncated to int when it is assigned.
                                        if (SimItem.InputToInputTypeDi(inputId) == SimInputChannelType.Di_Auto || SimItem.InputToInputTypeDi(inputId) == SimInputChannelType.Di_Modbus)
                                        {
                                            OpSimItem op = new OpSimItem(_i18nManager)
                                            {
                                                Index = (byte)index,
                                                Channel = channel,
                                                Profile = profile,
                                                Evaluation = eval,
                                                InputChannelId = SimItem.InputToInputTypeDi(inputId),
                                                InputChannelName = inputNames[0],
                                                OpModeCount = (int)opModeCount,
                                                OpModeName_1 = opModeName1,
                                                OpModeName_2 = opModeName2,
                                                OpModeName_3 = opModeName3,
                                                OpModeName_4 = opModeName4
                                            };
                                            tempSimItems.Add(op);
                                        }
                                        else if (SimItem.InputToInputTypeDi(inputId) == SimInputChannelType.Di_Ch_1 ||
                                                SimItem.InputToInputTypeDi(inputId) == SimInputChannelType.Di_Ch_2 ||
                                                SimItem.InputToInputTypeDi(inputId) == SimInputChannelType.Di_Ch_3 ||
                                                SimItem.InputToInputTypeDi(inputId) == SimInputChannelType.Di_Ch_4 ||
                                                SimItem.InputToInputTypeDi(inputId) == SimInputChannelType.Di_Ch_5)
                                        {//IF some TC settings are specified Digital inputs, we create  a bool element for each 1 and two
                                            // For input channels 1 to 5, name slots 0 and 1 each
                                            // produce an OpBoolSimItem with the fixed indexes 17
                                            // and 18, so they sort just before the digital-input
                                            // items. Other channel types produce nothing.
                                            if (inputNames[0] != "")
                                            {
                                                OpBoolSimItem op = new OpBoolSimItem(_i18nManager)
                                                {
                                                    Index = 17,//tc
                                                    Channel = channel,
                                                    Profile = "Operation Mode",
                                                    Evaluation = eval,
                                                    InputChannelId = SimItem.InputToInputTypeDi(inputId),
                                                    InputChannelName = inputNames[0],
                                                    FunctionTypeId = SimItem.InputToInputTypeDi(typeId),
                                                };

                                                tempSimItems.Add(op);
                                            }
                                            // Unlike the first item, which takes its channel from
                                            // inputId, this one derives its channel from the name
                                            // in slot 1.
                                            if (inputNames[1] != "")
                                            {
                                                OpBoolSimItem op = new OpBoolSimItem(_i18nManager)
                                                {
                                                    Index = 18, //Second tc
                                                    Channel = channel,
                                                    Profile = "Operation Mode",
                                                    Evaluation = eval,
                                                    InputChannelId = SimItem.InputNameToInputTypeDi(inputNames[1]),
                                                    InputChannelName = inputNames[1],
                                                    FunctionTypeId = SimItem.InputToInputTypeDi(typeId),

                                                };
                                                tempSimItems.Add(op);
                                            }
                                        }
                                    }
                                }
                                else if (index == 19)
                                {
                                    // Each non-empty slot becomes a BoolSimItem, and the known
                                    // names "DI 1".."DI 5" remap the index to 20..24. Index is not
                                    // reset between slots, so an unknown name reuses the previous
                                    // value. For example, slots "DI 2" and "X" both get 21, and an
                                    // unknown name in the first filled slot keeps 19.
                                    for(int i= 0; i < inputNames.Length; i++)
                                    {
                                        if(inputNames[i] != "")
                                        {
                                            switch (inputNames[i])
                                            {
                                                case "DI 1": index = 20; break;
                                                case "DI 2": index = 21; break;
                                                case "DI 3": index = 22; break;
                                                case "DI 4": index = 23; break;
                                                case "DI 5": index = 24; break;
                                                    
                                            }
                                            BoolSimItem bol = new BoolSimItem(_i18nManager)
                                            {
                                                Index = (byte)index,
                                                Channel = channel,
                                                Profile = profile,
                                                Evaluation = eval,
                                                InputChannelId = SimItem.InputNameToInputTypeDi(inputNames[i]),
                                                InputChannelName = inputNames[i],
                                                FunctionTypeId = SimItem.InputNameToInputTypeDi(inputNames[i])
                                            };
                                            tempSimItems.Add(bol);
                                        }
                                    }
                                }
                                else
                                {
                                    // For indexes 20..30 and above 31, a single item is built from
                                    // slot 0, inputId and typeId.
                                    BoolSimItem boolItem = new BoolSimItem(_i18nManager)
                                    {
                                        Index = (byte)index,
                                        Channel = channel,
                                        Profile = profile,
                                        Evaluation = eval,
                                        InputChannelId = SimItem.InputToInputTypeDi(inputId),
                                        InputChannelName = inputNames[0],
                                        FunctionTypeId = SimItem.InputToInputTypeDi(typeId)
                                    };
                                    tempSimItems.Add(boolItem);
                                }
                            }
                        });
                    }

                // One group per channel is built from the collected items and added only when
                // HasSimItems is true. Each later group receives the list with the earlier groups
                // already added.
                DiSimItem di1 = new DiSimItem(SimInputChannelType.Di_Ch_1, tempSimItems, _i18nManager);
                if (di1.HasSimItems)
                    tempSimItems.Add(di1);
                DiSimItem di2 = new DiSimItem(SimInputChannelType.Di_Ch_2, tempSimItems, _i18nManager);
                if (di2.HasSimItems)
                    tempSimItems.Add(di2);
                DiSimItem di3 = new DiSimItem(SimInputChannelType.Di_Ch_3, tempSimItems, _i18nManager);
                if (di3.HasSimItems)
                    tempSimItems.Add(di3);
                DiSimItem di4 = new DiSimItem(SimInputChannelType.Di_Ch_4, tempSimItems, _i18nManager);
                if (di4.HasSimItems)
                    tempSimItems.Add(di4);
                DiSimItem di5 = new DiSimItem(SimInputChannelType.Di_Ch_5, tempSimItems, _i18nManager);
                if (di5.HasSimItems)
                    tempSimItems.Add(di5);

                // OrderBy is stable, so items with equal indexes keep the order in which they were
                // added.
                var list = tempSimItems.OrderBy(x => (byte)x.Index);
                // SimItems is replaced, not refilled, and a property change is raised so that
                // bindings move to the new collection; the Clear in CreateSimulationActivationModel
                // only empties the old instance.
                SimItems = new ObservableCollection<SimItem>(list);
                RaisePropertyChanged(nameof(SimItems));
            }
        }

        /// <summary>
        /// Reading this property has a side effect: every item reporting HasChanges is visited and
        /// its ValueChanged flag is cleared. A second read therefore returns false until the items
        /// change again. The |= keeps the loop going past the first hit so that all flags are
        /// reset.
        /// </summary>
        public bool HasChanges
        {
            get
            {
                bool hasChanges = false;
                SimItems.ToList().ForEach(x =>
                {
                    if (x.HasChanges)
                    {
                        hasChanges |= x.ValueChanged;
                        x.ValueChanged = false;
                    }
                });
                return hasChanges;
            }
        }
    }
}
