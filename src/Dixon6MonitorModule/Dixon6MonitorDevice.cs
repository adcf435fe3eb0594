using System.Collections.Generic;
using System.Linq;
using CommonDeviceInterface.Device;
using CommonDeviceInterfaces.Device;
using Dixon5MonitorModule;
using Dixon6BaseInterface;
using FenbeRio.Simulation;
using PelraVia.GeneratedCode;
using System.Collections.ObjectModel;
using BsonParser;
using DravaRia.AtgCommunication;
using System.Reflection;
using log4net;
using System.Text;
using PelraVia.DefaultDataDescriptions;

namespace Dixon6MonitorModule
{
    public class Dixon6MonitorDevice : Dixon5MonitorDevice
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public Dixon6MonitorDevice()
        {            
            DeviceType = new Dixon6MonitorCardDeviceType();            
        }

        public override bool CheckInterfaceVersion(short major, ushort minor, ushort build, ushort revision)
        {
            return (major == 1 && minor == 4 && build == 0 && revision == 0);
        }

        /// <summary>
        /// Creates a virtual clone for paramconfig
        /// </summary>
        /// <returns>the cloned device</returns>
        public override IDevice CreateVirtualClone()
        {
            // The key is rebuilt from XmlKey, and the running configuration is cloned only when
            // one exists.
            var clone = new Dixon6MonitorDevice
            {
                Key = new DravaRia.AtgDeviceKey(XmlKey.Modultype, XmlKey.Subtype)
            };

            if (RunningConfigGen != null)
            {
                clone.RunningConfigGen = RunningConfigGen.Clone();
            }

            return clone;
        }

        public override void AddDebugStatusFlags(BsonDocument StatusMetaData)
        {
            // Without the debug flag, nothing is added and the metadata is left as it is.
            if (ShowDebugStatus)
            {
                Dixon6MonitorStatusData.AddStatusDataVibDynCh1AndCh2(StatusMetaData);
                Dixon6MonitorStatusData.AddStatusDataDistStatCh1AndCh2(StatusMetaData);
                Dixon6MonitorStatusData.AddStatusDataPeakVueCh1AndCh2(StatusMetaData);
                Dixon6MonitorStatusData.AddStatusDataCombDistStatCh(StatusMetaData);
                Dixon6MonitorStatusData.AddStatusDataCombCh(StatusMetaData);
                Dixon6MonitorStatusData.AddSpeedStatusDataCh1AndCh2(StatusMetaData);
                Dixon6MonitorStatusData.AddSystemStatusData(StatusMetaData);
                Dixon6MonitorStatusData.AddTimeData(StatusMetaData);
            }
        }

        public override AbstractBlock GetSoftwareSwitchActivateBlock(BlockAddress baSimulationActivate, List<SimItem> switchItems)
        {
            // Timeout 0 is used here, whereas the simulation block takes its timeout from the
            // simulation model.
            var softwareSwitchActivate = new SoftwareSwitchActivateExt
            {
                Timeout = 0
            };

            // Indices are 1-based, so item Index must be between 1 and the array length. If a
            // numeric and a boolean item share an index, the boolean item, written later, wins.
            switchItems.OfType<NumSimItem>().ToList().ForEach(item =>
            {
                var index = item.Index - 1;
                softwareSwitchActivate.Isactive[index] = (byte)(item.Simulate ? 1 : 0);
                softwareSwitchActivate.Value[index] = item.Simulate ? item.Value : 0.0f;
            });

            switchItems.OfType<BoolSimItem>().ToList().ForEach(item =>
            {
                var index = item.Index - 1;
                softwareSwitchActivate.Isactive[index] = (byte)(item.Simulate ? 1 : 0);
                // A boolean item is written as 1 only when it is both simulated and true;
                // otherwise it is 0.
                softwareSwitchActivate.Value[index] = item.Simulate && item.Value ? 1 : 0;
            });
         
            softwareSwitchActivate.Mode = 1;
            
            // The software switch block is sent to the same component and index as the simulation
            // block.
            softwareSwitchActivate.Address.Component = baSimulationActivate.Component; // Same as Simulation
            softwareSwitchActivate.Address.Index = baSimulationActivate.Index;          // Same as Simulation

            if (Log.IsDebugEnabled)
            {
                var isActiveDigits = new StringBuilder();
                var valueDigits = new StringBuilder();
                // The digits are concatenated without separators, so slots 1,0,1 log as "101".
                for (int i = 0; i < softwareSwitchActivate.Value.Length; i++)
                {
                    isActiveDigits.Append(softwareSwitchActivate.Isactive[i]);
                    valueDigits.Append(softwareSwitchActivate.Value[i]);
                }

                Log.DebugFormat("Write to Card:  Simulate: {0} - Value: {1}", isActiveDigits, valueDigits);
            }

            return softwareSwitchActivate;
        }
    
        public override AbstractBlock GetSimulationOffBlock(BlockAddress ba_SimulationActivate, ObservableCollection<SimItem> simItems)
        {
            var simulationActivate = new SimulationActivateExt
            {
                Timeout = 0
            };

            // All slots are zeroed and the items are not read, so every slot is marked inactive
            // with value 0.
            for (int i = 0; i < simulationActivate.Value.Length; i++)
            {
                simulationActivate.Isactive[i] = 0;
                simulationActivate.Value[i] = 0;
            }

            simulationActivate.Mode = 1;

            simulationActivate.Address.Component = ba_SimulationActivate.Component;
            simulationActivate.Address.Index = ba_SimulationActivate.Index;        

            return simulationActivate;
        }

        public override AbstractBlock GetSimulationActivateBlock(BlockAddress ba_SimulationActivate, ObservableCollection<SimItem> simItems)
        {
            // Active simulation is limited by SimulationDurationTime_Sec, whereas the off and
            // switch blocks use timeout 0.
            var simulationActivate = new SimulationActivateExt
            {
                Timeout = SimulationActivateModel.SimulationDurationTime_Sec
            };

            simItems.OfType<NumSimItem>().ToList().ForEach(item =>
            {
                var index = item.Index - 1;
                simulationActivate.Isactive[index] = (byte)(item.Simulate ? 1 : 0);
                simulationActivate.Value[index] = item.Simulate ? item.Value : 0;
            });

            simItems.OfType<BoolSimItem>().ToList().ForEach(item =>
            {
                var index = item.Index - 1;
                simulationActivate.Isactive[index] = (byte)(item.Simulate ? 1 : 0);
                simulationActivate.Value[index] = (item.Simulate && item.Value) ? 1 : 0;
            });

            // Each item family writes its own Isactive/Value pair at Index minus 1. Families are
            // written in the order numeric, boolean, op, op-bool, so a later family overwrites a
            // shared slot.
            simItems.OfType<OpSimItem>().ToList().ForEach(item =>
            {
                var index = item.Index - 1;
                simulationActivate.Isactive[index] = (byte)(item.Simulate ? 1 : 0);
                simulationActivate.Value[index] = item.Simulate ? item.Value : 0;
            });

            var opBoolItems = simItems.OfType<OpBoolSimItem>().ToList();
            // Only one or two op-bool items are handled. With zero or three or more, no op-bool
            // slot or slot 30 is written.
            if (opBoolItems.Count == 1)
            {
                var item = opBoolItems[0];
                var itemSimulate = item.Simulate;
                // With a single item, slot 30 receives state+1: false gives 1 and true gives 2, or
                // 0 when not simulated.
                uint state = (uint)(item.Value ? 1 : 0);
                uint value = state;
                value += 1;

                simulationActivate.Isactive[item.Index - 1] = (byte)(item.Simulate ? 1 : 0);
                simulationActivate.Value[item.Index - 1] = state;

                uint codeSlot = 30;
                simulationActivate.Isactive[codeSlot] = (byte)(itemSimulate ? 1 : 0);
                simulationActivate.Value[codeSlot] = itemSimulate ? value : 0;
            }
            else if (opBoolItems.Count == 2)
            {
                var item0 = opBoolItems[0];
                var item1 = opBoolItems[1];
                // Slot 30 is activated if either item is simulated, even if the other is not.
                var anySimulate = item0.Simulate || item1.Simulate;
                uint state0 = (uint)(item0.Value ? 1 : 0);
                uint state1 = (uint)(item1.Value ? 1 : 0);
                // The two states form a 2-bit number with item1 as the high bit. Because the bits
                // never overlap, XOR acts as OR. For example, item0 true and item1 false gives
                // 0^1=1, then 2; both true gives 2^1=3, then 4. Results range from 1 to 4.
                uint value = state1 << 1;
                value = value ^ state0;
                value += 1;

                simulationActivate.Isactive[item0.Index - 1] = (byte)(item0.Simulate ? 1 : 0);
                simulationActivate.Value[item0.Index - 1] = state0;
                simulationActivate.Isactive[item1.Index - 1] = (byte)(item1.Simulate ? 1 : 0);
                simulationActivate.Value[item1.Index - 1] = state1;

                uint codeSlot = 30;
                simulationActivate.Isactive[codeSlot] = (byte)(anySimulate ? 1 : 0);
                simulationActivate.Value[codeSlot] = anySimulate ? value : 0;
            }

            simulationActivate.Mode = 1;

            simulationActivate.Address.Component = ba_SimulationActivate.Component;
            simulationActivate.Address.Index = ba_SimulationActivate.Index;

            return simulationActivate;
        }

        public override AbstractBlock GetSimulationStatusBlock()
        {
            // Status is reported only while online, so every reader below treats an offline card
            // as having no status.
            if (OnlineState != OnlineStateEnum.Online)
                return null;

            // The cast yields null when the latest status is missing or of another block type.
            return _latestSimulationStatus as SimulationStatusExt;
        }   

        public override bool IsSimulationActiveByAnyMachineStudio()
        {
            if (simModel != null)
            {
                // The card counts as simulated if any element of Activemasksimmode is nonzero. A
                // missing simModel or missing status gives false.
                if(GetSimulationStatusBlock() is SimulationStatusExt state)
                {
                    return state.Activemasksimmode.Any(x => x != 0);
                }
            }
            return false;
        }    

        public override void UpdateCommonSimulationItems()
        {
            var block = GetSimulationStatusBlock();
            // No status, for example when offline, leaves every item untouched.
            if (block is SimulationStatusExt state)
            {
                simModel._isCardSimulated = state.Activemasksimmode.Any(x => x != 0);

                // Only items not currently simulated are refreshed, so values being simulated are
                // not overwritten by the card's readings.
                simModel.SimItems.OfType<OpSimItem>().Where(x => x.Simulate == false).ToList()
                    .ForEach(newItem => { newItem.UpdateValue = state.Value[newItem.Index - 1]; });

                simModel.SimItems.OfType<NumSimItem>().Where(x => x.Simulate == false).ToList()
                    .ForEach(newItem => { newItem.UpdateValue = state.Value[newItem.Index - 1]; });

                simModel.SimItems.OfType<BoolSimItem>().Where(x => x.Simulate == false).ToList()
                    .ForEach(newItem => { var val = state.Value[newItem.Index - 1]; newItem.UpdateValue = (val == 1f); });
            }
        }

        public override bool UpdateSoftwareSwitchItems(AbstractBlock currState = null)
        {
            // An explicitly passed block takes precedence over the latest status; a block of
            // another type returns false with no update.
            var block = currState ?? GetSimulationStatusBlock();
            if (!(block is SimulationStatusExt state))
                return false;

            bool hasChanges = false;

            // Word [1] becomes the high 32 bits and word [0] the low 32 bits. Item Index n tests
            // bit n-1, so Index 33 tests bit 0 of word [1].
            long switchedState = ((long)state.Activemasksoftwareswitch[1] << 32) | ((long)state.Activemasksoftwareswitch[0]);
            switchModel.SwitchItems.OfType<NumSimItem>().ToList()
                .ForEach(newItem => 
                {  
                    var val = state.Value[newItem.Index - 1];
                    newItem.Simulate = (switchedState & ((long)1 << (int)newItem.Index - 1)) != 0;
                    newItem.Value = val;
                    // hasChanges becomes true if any single item reports changes after its update.
                    hasChanges |= newItem.HasChanges;
                });

            switchModel.SwitchItems.OfType<BoolSimItem>().ToList()
                .ForEach(newItem =>
                {  
                    var val = state.Value[newItem.Index - 1];
                    newItem.Simulate = (switchedState & ((long)1 << (int)newItem.Index - 1)) != 0;
                    newItem.Value = (val == 1);
                    hasChanges |= newItem.HasChanges;
                });

            return hasChanges;
        }
    }
}
