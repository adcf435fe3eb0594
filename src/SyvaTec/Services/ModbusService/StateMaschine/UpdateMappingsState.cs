namespace SyvaTec.Services.ModbusService.StateMaschine
{
    using CommonUIInterface.Parameter;
    using GenericUIModule.ViewModels;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using DravaRia.AtgCommunication;
    using DravaRia.StateMaschine;
    using PelraVia.GeneratedCode;
    using RalveZo;
    using global::SyvaTec.Services.ModbusService.Profile.Common;
    using BsonParser;
    using log4net;
    using CommonDeviceInterface.Device;
    using CommonUIInterface.UiTaskHandler;
    using WendyBaseInterface;
    using WendyBaseInterface.Modbus;
    using WendyBaseInterface.StateMachine.StateMachineEvents;
    using GenericUIModule.WidgetDescription;
    using WendyRackModule.Racks.BaseRack;
    using IxveRa;
    using WendyProfileModule;
    using System.Diagnostics.CodeAnalysis;
    using System.Reflection;
    using CommonUIInterfaces.UiMessages;
    using SeldaRen.Services.ModbusService.StateMaschine;
    using MucePath = SeldaRen.Services.ModbusService.MucePath;
    using ModbusHoldingRegisterViewModel = SeldaRen.Services.ModbusService.Profile.Common.ModbusHoldingRegisterViewModel;
    using ModbusRegistertypeEnum = WendyBaseInterface.Modbus.ModbusRangeRegisterType;

    [SuppressMessage("ReSharper", "once CheckNamespace")]
    public class UpdateMappingsState : AbstractModbusBaseState
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public AbstractState OnDisconnection(OnDisconnectionEvent evt)
        {
            return new OfflineState();
        }

        public override void EnterState()
        {
            Service.OnlineState = OnlineStateEnum.Working;
            // The state sets itself to Working and then asks for container 1. The result comes
            // back as a receive or receive-failed event handled by this state.
            Service.EnhancedDataExechange.GetContainerAsync(GarnoTor.ComCardProContainerIDs.ConfigContainer, GetContainerCallback);
        }

        private void GetContainerCallback(Exception ex, AtgContainer result)
        {
            if (ex != null)
            {
                Context.OnStateMachineEvent(new OnContainerRecvFailedEvent());
                Log.Error(ex, ex);
            }
            else
            {
                Context.OnStateMachineEvent(new OnContainerRecvEvent(result));
            }
        }

        private void SetContainerCallback(Exception ex)
        {
            if (ex != null)
            {
                Context.OnStateMachineEvent(new OnContainerSendFailedEvent(ex));
                Log.Error(ex, ex);
            }
            else
            {
                Context.OnStateMachineEvent(new OnContainerSendEvent());
            }
        }

        public AbstractState OnContainerRecv(OnContainerRecvEvent evt)
        {
            if (Log.IsDebugEnabled) Log.Debug($">{MethodBase.GetCurrentMethod().Name}");
            try
            {
                var container = evt.Container;
                var responseContainer = container.Clone() as AtgContainer;

                var statusBson = GetModbusMapping();
                Log.InfoFormat("write statusBson -> Modbus.DataHashTable: \r\n{0}", statusBson.GetSubDocument("Modbus.DataHashTable")?.GetContentAsTree());

                // Writes the rebuilt map into the copied container under the value 32760.
                ProfileHelper.SetModbusMetaData(responseContainer, statusBson, 32760);
                // The revisions of the received container are merged into the copy and then
                // raised, so the device sees the copy as newer than what it sent.
                container.MergeBlockRevision(responseContainer);
                responseContainer.IncrementAllBlockRevision();
                // With the NoSync flag, the map is built and logged but not sent, so no send event
                // arrives and the state stays here.
                if (!ParameterParser.FlagEnabled("NoSync"))
                    Service.EnhancedDataExechange.SetContainerAsync(responseContainer, SetContainerCallback);
            }
            catch (Exception ex)
            {
                UiTaskHandler.DoInGUISync(() => Service.MsgProvider.ShowMsg(
                                              resDic["lblModbusSyncFailed"],
                                              ErrorLevelEnum.Error));
                Log.Error(ex, ex);
                if (Log.IsDebugEnabled) Log.Debug($"<{MethodBase.GetCurrentMethod().Name}: {resDic["lblModbusSyncFailed"]}");
                // Any failure while building the map ends in OfflineState and shows an error
                // message, without sending anything.
                return new OfflineState();
            }
            if (Log.IsDebugEnabled) Log.Debug($"<{MethodBase.GetCurrentMethod().Name}");
            return this;
        }

        /// <summary>
        /// Returns false when there is no service.
        /// </summary>
        private bool IsSystemOnline()
            => Service != null && ((CommonDeviceInterfaces.Device.IDevice)Service.System).OnlineState == OnlineStateEnum.Online;

        private static bool IsDeviceOnline(WendyBaseDevice wendyBaseDevice)
            => wendyBaseDevice.OnlineState == OnlineStateEnum.Online;


        /// <summary>
        /// While the whole system is offline, any device at that slot is accepted, so mappings can
        /// be built from configuration alone. Once the system is online, only online devices count.
        /// </summary>
        private bool DeviceProvidesSources(WendyBaseDevice wendyBaseDevice)
            => (!IsSystemOnline() || IsDeviceOnline(wendyBaseDevice));

        /// <summary>
        /// Maps one user element into groupRange at an address relative to the range start. It
        /// needs a device at the element's rack and slot that can provide sources, a status element
        /// under the path after "Data.", and a matching data type; otherwise it marks the mapping
        /// state as Error.
        /// </summary>
        public void AddMapping(ModbusRange groupRange, string Prefix, BsonDocument doc, IEnumerable<WendyBaseDevice> allBobBaseDevice, ModbusServiceImpl StateProvider = null)
        {
            var path = doc.GetElementValue<string>(Prefix + "path");
            if (string.IsNullOrEmpty(path))
            {
                // No path => No mapping!
                return;
            }
            var dtype = doc.GetElementValue<string>(Prefix + "dataType");
            // Any type name that starts with STRING is treated as a string; every other name must
            // parse exactly as an enum member, or Enum.Parse throws.
            var dataType = dtype.StartsWith(nameof(ModbusUserCfgGroupType.STRING))
                ? ModbusUserCfgGroupType.STRING
                : (ModbusUserCfgGroupType)Enum.Parse(typeof(ModbusUserCfgGroupType), dtype);
            var addr = (ushort)doc.GetElementValue<int>(Prefix + "addr");
            // For example, address 110 in a range starting at 100 becomes offset 10. The value is
            // cast to ushort before the subtraction.
            addr = (ushort)(addr - groupRange.StartAddr);
            var bitpos = doc.GetElementValue<byte>(Prefix + "bitpos");
            var unsigned = doc.GetElementValue<bool>(Prefix + "unsigned");
            var len = doc.GetElementValue<int>(Prefix + "len");
            var rackNo = MucePath.GetRackNo(path);
            var slotNo = MucePath.GetSlotNo(path);
            var device = allBobBaseDevice.FirstOrDefault(x => x.SlotNo == slotNo && x.RackNo == rackNo && DeviceProvidesSources(x));
            // The element path is the part after the first "Data.", with 5 being the length of
            // "Data.".
            string statusElementPath = path.Substring(path.IndexOf("Data.") + 5);
            var statusDataElement = device?.StatusRoot as StatusNodeElement;
            {
                if (statusDataElement != null && (statusDataElement["Data"] is StatusNodeElement basicCardElement)
                    && basicCardElement[statusElementPath] is AbstractStatusElement abstractStatusElement
                    && DataTypeEqual(abstractStatusElement, dataType)
                    && dataType != ModbusUserCfgGroupType.INT64)
                {
                    basicCardElement.MapUid(statusElementPath, x =>
                    {
                        switch (dataType)
                        {
                            case ModbusUserCfgGroupType.BOOL:
                                groupRange.AddBooleanMapping(addr, x, rackNo, slotNo, (ushort)bitpos);
                                break;
                            case ModbusUserCfgGroupType.INT8:
                                if (unsigned)
                                {
                                    groupRange.AddUInt8Mapping(addr, x, rackNo, slotNo, destinationBit: (ushort)bitpos);
                                }
                                else
                                {
                                    groupRange.AddInt8Mapping(addr, x, rackNo, slotNo, bitOffset: (ushort)bitpos);
                                }
                                break;
                            case ModbusUserCfgGroupType.INT16:
                                if (unsigned)
                                {
                                    groupRange.AddUInt16Mapping(addr, x, rackNo, slotNo);
                                }
                                else
                                {
                                    groupRange.AddInt16Mapping(addr, x, rackNo, slotNo);
                                }
                                break;
                            case ModbusUserCfgGroupType.INT32:
                                if (unsigned)
                                {
                                    groupRange.AddUInt32Mapping(addr, x, rackNo, slotNo);
                                }
                                else
                                {
                                    groupRange.AddInt32Mapping(addr, x, rackNo, slotNo);
                                }
                                break;
                            case ModbusUserCfgGroupType.FLOAT32:
                                groupRange.AddFloat32Mapping(addr, x, rackNo, slotNo);
                                break;
                            case ModbusUserCfgGroupType.STRING:
                                // len counts registers and the string mapping takes a byte count,
                                // so len 10 becomes 20 bytes.
                                groupRange.AddStringMapping(addr, x, rackNo, slotNo, (ushort)(len * 2));
                                break;
                        }

                    });
                    return;
                }
            }
            // This line is reached only when no mapping was added, because the success branch
            // returns early.
            StateProvider.ModbusMappingState = StateEnum.Error;
        }

        /// <summary>
        /// INT8, INT16, INT32 and INT64 each accept both the signed and unsigned CLR type of that
        /// width. Signedness comes from the element's "unsigned" flag, not from the status type.
        /// Any type not listed here returns false.
        /// </summary>
        public static bool DataTypeEqual(AbstractStatusElement abstractStatusElement, ModbusUserCfgGroupType dataType)
        {
            var numericStatusValueElement = abstractStatusElement as NumericStatusValueElement;
            switch (dataType)
            {
                case ModbusUserCfgGroupType.BOOL:
                    return abstractStatusElement is BoolStatusValueElement;
                case ModbusUserCfgGroupType.FLOAT32:
                    return numericStatusValueElement != null
                           && numericStatusValueElement.NumDataType.Equals(typeof(float));
                case ModbusUserCfgGroupType.INT8:
                    return numericStatusValueElement != null
                           && (numericStatusValueElement.NumDataType == typeof(byte) || numericStatusValueElement.NumDataType == typeof(sbyte));
                case ModbusUserCfgGroupType.INT16:
                    return numericStatusValueElement != null
                           && (numericStatusValueElement.NumDataType == typeof(ushort) || numericStatusValueElement.NumDataType == typeof(short));
                case ModbusUserCfgGroupType.INT32:
                    return numericStatusValueElement != null
                           && (numericStatusValueElement.NumDataType == typeof(uint) || numericStatusValueElement.NumDataType == typeof(int));
                case ModbusUserCfgGroupType.INT64:
                    return numericStatusValueElement != null
                           && (numericStatusValueElement.NumDataType == typeof(ulong) || numericStatusValueElement.NumDataType == typeof(long));
                case ModbusUserCfgGroupType.STRING:
                    return abstractStatusElement is TextStatusValueElement;
            }
            return false;
        }



        /// <summary>
        /// Builds one holding-register range named CustomRange that spans from the lowest user
        /// address to the highest end address (addr + len - 1). User elements are read as
        /// Elements.1, Elements.2 and so on, stopping at the first missing or empty index.
        /// </summary>
        public IEnumerable<ModbusRange> CreateDynamicModbusMappings(BsonDocument doc
            , IEnumerable<WendyBaseDevice> allBobBaseDevice
            , ModbusServiceImpl StateProvider = null)
        {
            var allGroupRanges = new List<ModbusRange>();
            // Both states are reset to Ok before the mappings are added; AddMapping only ever sets
            // the mapping state to Error, so one failed element leaves it at Error for the whole
            // run.
            StateProvider.ModbusMappingState = StateEnum.Ok;
            StateProvider.ModbusMappingInfoState = StateEnum.Ok;
            int i = 1;
            int minAddr = int.MaxValue;
            int maxAddr = int.MinValue;
            int customRangeLength = 0;

            // Find min and max addr values
            if (doc.GetSubDocument($"Modbus.UserConfiguration.Elements.{i}")?.Elements.Count > 0)
            {
                while (doc.GetSubDocument($"Modbus.UserConfiguration.Elements.{i}")?.Elements.Count > 0)
                {
                    var Prefix = $"Modbus.UserConfiguration.Elements.{i}.";
                    var addr = doc.GetElementValue<int>(Prefix + "addr");
                    var len = doc.GetElementValue<int>(Prefix + "len");
                    if (addr < minAddr)
                        minAddr = addr;
                    if (addr + len - 1 > maxAddr)
                        maxAddr = addr + len - 1;
                    i++;
                }
                // Elements at addresses 100 (len 2) and 110 (len 4) give minAddr 100, maxAddr 113,
                // and a length of 14.
                customRangeLength = maxAddr - minAddr + 1;
            }
            else
            {
                // With no user elements, the range is still added, starting at 0 with length 0.
                minAddr = 0;
                maxAddr = 0;
                customRangeLength = 0;
            }
            var groupRange = new ModbusRange
            {
                Name = "CustomRange",
                StartAddr = (ushort)minAddr,
                Length = customRangeLength > ushort.MaxValue ? ushort.MaxValue : (ushort)customRangeLength,
                Registertype = (byte)ModbusRegistertypeEnum.Register
            };
            i = 1;
            while (doc.GetSubDocument("Modbus.UserConfiguration.Elements." + i)?.Elements.Count > 0)
            {
                this.AddMapping(groupRange, "Modbus.UserConfiguration.Elements." + i + ".", doc, allBobBaseDevice, StateProvider);
                i++;
            }
            allGroupRanges.Add(groupRange);
            return allGroupRanges;
        }

        public AbstractState OnContainerRecvFailed(OnContainerRecvFailedEvent evt)
        {
            Log.Error("OnContainerRecvFailed: Failed to sync modbus mappings (receive container failed)!");
            UiTaskHandler.DoInGUISync(() => Service.MsgProvider.ShowMsg(
                                          resDic["lblModbusSyncFailedRcv"],
                                          ErrorLevelEnum.Error));
            return new OfflineState();
        }

        public AbstractState OnContainerSend(OnContainerSendEvent evt)
        {
            if (Log.IsDebugEnabled) Log.Debug("OnContainerSend");
            UiTaskHandler.DoInGUISync(() =>
                                          Service.MsgProvider.ShowMsg(
                                              resDic["lblModbusSyncDone"],
                                              ErrorLevelEnum.Info));
            return new NormalState();
        }

        public AbstractState OnContainerSendFailed(OnContainerSendFailedEvent evt)
        {
            Log.Error("OnContainerSendFailed: Failed to sync modbus mappings (send container failed)!", evt.OccurredException);
            UiTaskHandler.DoInGUISync(() =>
                                          Service.MsgProvider.ShowMsg(
                                              resDic["lblModbusSyncFailedSnd"],
                                              ErrorLevelEnum.Error));
            return new OfflineState();
        }

        /// <summary>
        /// Creates DataHash string from <paramref name="allBobBaseDevice"/> 
        /// and updates statusBson "Modbus.DataHashTable" Hash Table Entries, 
        /// one per System Card.
        /// </summary>
        /// <param name="allBobBaseDevice"></param>
        /// <param name="modbusBson"></param>
        /// <param name="DynMapStateHash"></param>
        private static void UpdateHashMapping(IEnumerable<WendyBaseDevice> allBobBaseDevice
                                      , BsonDocument modbusBson
                                      , string DynMapStateHash)
        {
            if (Log.IsDebugEnabled) Log.DebugFormat($">{{0}}(allBobBaseDevice: {{1}})", MethodBase.GetCurrentMethod().Name, allBobBaseDevice?.Count());

            // These limits of 2 racks with 14 and 12 slots must match the ones in
            // CreateModbusMapping, so hash entries and mapping sets cover the same slots.
            byte rackNo = 1;
            while (rackNo <= 2)
            {
                byte slotNo = 1;
                while (slotNo <= (rackNo == 1 ? 14 : 12))
                {
                    var bobBaseDevice = allBobBaseDevice?.FirstOrDefault(x => x.SlotNo == slotNo && x.RackNo == rackNo && x.OnlineState == OnlineStateEnum.Online);
                    string dataHash = "";
                    if (bobBaseDevice?.StatusRoot is StatusNodeElement statusNodeElementRootContent)
                    {
                        if (statusNodeElementRootContent["DataHash"] is TextStatusValueElement textStatusValueElement)
                        {
                            dataHash = textStatusValueElement.Value;
                        }
                    }
                    modbusBson.SetElement("Modbus." + UIMetaDataPaths.DataHashTable(rackNo, slotNo) + ".C", dataHash);
                    Log.InfoFormat("statusBson.SetElement: dev: '{0}', rackNo: {1}, slotNo: {2}, dataHash: '{3}')", bobBaseDevice?.DisplayName, rackNo, slotNo, dataHash);
                    slotNo++;
                }
                rackNo++;
            }

            modbusBson.SetElement("Modbus.DynMapHash.C", DynMapStateHash);
            Log.InfoFormat("statusBson.SetElement: '{0}', DynMapStateHash: '{1}')", "DynMapHash", DynMapStateHash);
            if (Log.IsDebugEnabled) Log.Debug($"<{MethodBase.GetCurrentMethod().Name}");
        }


        /// <summary>
        /// Creates the modbus mapping sets for all rack slots.
        /// </summary>
        /// <param name="allBobBaseDevice">All Bob base cards in the backplane</param>
        /// <param name="systemInterfaceVersion"></param>
        /// <param name="swapRegisterRanges"></param>
        /// <param name="forReport">True: Also on devices that are not online; False: Only on online devices</param>
        /// <returns>Host modbus mapping</returns>
        public static IEnumerable<WendyModbusMappingSet> CreateModbusMapping(IEnumerable<WendyBaseDevice> allBobBaseDevice, VersionInfo systemInterfaceVersion, bool swapRegisterRanges, bool forReport = false)
        {
            int TimeDataCounter = 0;
            int TPTableCounter = 0;
            var modbusMapping = new List<WendyModbusMappingSet>();
            //add ComCard and Modul Cards of System 1

            byte rackNo = 1;
            // The loop walks every possible slot in a fixed order, 14 in rack 1 and 12 in rack 2,
            // whether or not a card is fitted. This gives 26 mapping sets in a stable order.
            while (rackNo <= 2) //The numbers 2, 14 and 12 are the max number of supported racks and cards per rack
            {
                byte slotNo = 1;
                while (slotNo <= (rackNo ==1 ? 14 : 12))
                {
                    var wendyModbusMappingSet = new WendyModbusMappingSet(rackNo, slotNo);
                    // Range by card address count per rack
                    const ushort rangeAdrCount  = 14;

                    // With forReport false, offline cards are treated like empty slots, so only
                    // the online-state, configuration-number and main-value ranges are set for
                    // them.
                    var bobBaseDevice = allBobBaseDevice.FirstOrDefault(x => x.SlotNo == slotNo && x.RackNo == rackNo
                                                                        && (forReport || x.OnlineState == OnlineStateEnum.Online));
                    if (bobBaseDevice?.StatusRoot is StatusNodeElement statusNodeElement)
                    {
                        if (statusNodeElement["Data"] is StatusNodeElement basicCardElement)
                        {
                            var parser = new WendyModbusParser();
                            parser.Parse(wendyModbusMappingSet, basicCardElement);
                        }
                        wendyModbusMappingSet.BasicCardRange.InUse = true;
                        // BasicCardRange gets 300 registers per slot, indexed as (rackNo - 1) * 14
                        // + (slotNo - 1), so rack 2 slot 1 starts at 14 * 300 = 4200 and rack 1
                        // slot 14 at 13 * 300 = 3900.
                        wendyModbusMappingSet.BasicCardRange.StartAddr = (ushort)(((rackNo - 1) * rangeAdrCount + (slotNo - 1)) * 300 + 00000);

                        wendyModbusMappingSet.DescriptionRange.InUse = true;
                        // DescriptionRange gets 340 registers per slot from 20000 upward; rack 2
                        // slot 12 is index 25, so it starts at 25 * 340 + 20000 = 28500.
                        wendyModbusMappingSet.DescriptionRange.StartAddr = (ushort)(((rackNo - 1) * rangeAdrCount + (slotNo - 1)) * 340 + 20000);

                        //for V1-V2 Retro-Mapping: 0
                        //for everything else: 62000
                        var systemContainerStartboundary = swapRegisterRanges ? (ushort)0 : (ushort)62000;
                        const ushort systemContainerBlockLength = 2070;
                        var offsetBetweenTwoSystems    = swapRegisterRanges ? (ushort)10000 : (ushort)0;
                    
                        // Every slot shares the same freeze register at the boundary plus 2003,
                        // while the activation register differs per slot.
                        var confirmContainerStartAddress = (ushort)(systemContainerStartboundary + 2003);
                        // One activation register per slot after the boundary plus 2010; rack 1
                        // slot 3 gives 2 + 62000 + 2010 = 64012 without the swap.
                        var committedContainerStartAddress = (ushort)(((rackNo - 1) * rangeAdrCount + (slotNo - 1)) + systemContainerStartboundary + 2010);
                        // Each slot owns a 2070-register block; with swapRegisterRanges the block
                        // is shifted by 10000, so rack 1 slot 2 starts at 2070 + 10000 = 12070, or
                        // at 2070 without the swap.
                        var msgContainerStartAddr = (ushort)(((rackNo - 1) * rangeAdrCount + (slotNo - 1)) * systemContainerBlockLength + offsetBetweenTwoSystems);
                        wendyModbusMappingSet.TimeDataRange1.FreezeRegisterType = (byte) ModbusRegistertypeEnum.InputRegister;
                        wendyModbusMappingSet.TimeDataRange1.FreezeDestinationBit = 0;
                        wendyModbusMappingSet.TimeDataRange1.FreezeRegisterAddress = confirmContainerStartAddress;
                        wendyModbusMappingSet.TimeDataRange1.ActivationRegisterType = (byte) ModbusRegistertypeEnum.InputRegister;
                        wendyModbusMappingSet.TimeDataRange1.ActivationDestinationBit = 0;
                        wendyModbusMappingSet.TimeDataRange1.ActivationRegisterAddress = committedContainerStartAddress;
                        wendyModbusMappingSet.TimeDataRange1.InUse = true;
                        wendyModbusMappingSet.TimeDataRange1.StartAddr = msgContainerStartAddr;
                        
                        wendyModbusMappingSet.TimeDataRange2.FreezeRegisterType = (byte) ModbusRegistertypeEnum.InputRegister;
                        wendyModbusMappingSet.TimeDataRange2.FreezeDestinationBit = 0;
                        wendyModbusMappingSet.TimeDataRange2.FreezeRegisterAddress = confirmContainerStartAddress;
                        wendyModbusMappingSet.TimeDataRange2.ActivationRegisterType = (byte) ModbusRegistertypeEnum.InputRegister;
                        // Both time ranges share the same activation register and differ only in
                        // the bit: bit 0 for the first range and bit 8 for the second.
                        wendyModbusMappingSet.TimeDataRange2.ActivationDestinationBit = 8;
                        wendyModbusMappingSet.TimeDataRange2.ActivationRegisterAddress = committedContainerStartAddress;
                        wendyModbusMappingSet.TimeDataRange2.InUse = true;
                        // The second time range starts 1035 registers into the slot block, which
                        // splits the 2070-register block into two halves.
                        wendyModbusMappingSet.TimeDataRange2.StartAddr = (ushort)(msgContainerStartAddr + 1035);

                        if(wendyModbusMappingSet.SoftwareInputRange.ModbusMapping.Count > 0)
                        {
                            wendyModbusMappingSet.SoftwareInputRange.InUse = true;
                            // Each slot gets 50 registers starting at the boundary itself; with
                            // the swap this starts at 0 and so shares the low addresses used by
                            // other ranges.
                            wendyModbusMappingSet.SoftwareInputRange.StartAddr = (ushort)(((rackNo - 1) * rangeAdrCount + (slotNo - 1)) * 50 + systemContainerStartboundary);
                        }

                        wendyModbusMappingSet.CommandRange.InUse = true;
                        wendyModbusMappingSet.CommandRange.StartAddr = (ushort)(systemContainerStartboundary + 2001); //64001 Input register

                        wendyModbusMappingSet.TriggerRange.InUse = true;
                        wendyModbusMappingSet.TriggerRange.StartAddr = (ushort)(systemContainerStartboundary + 3000);

                        if (wendyModbusMappingSet.TriggerRangeState.ModbusMapping.Count > 0 && wendyModbusMappingSet.TriggerRangePretime.ModbusMapping.Count > 0)
                        {
                            wendyModbusMappingSet.TriggerRangeState.InUse = true;
                            // TPTableCounter counts only slots that have both state and pretime
                            // mappings, so addresses are packed by how many such cards came
                            // before, not by slot number. The third such card gets an offset of 2
                            // * 12 = 24.
                            wendyModbusMappingSet.TriggerRangeState.StartAddr = (ushort)(systemContainerStartboundary + 3050 + TPTableCounter * 12);
                            wendyModbusMappingSet.TriggerRangePretime.InUse = true;
                            wendyModbusMappingSet.TriggerRangePretime.StartAddr = (ushort)(systemContainerStartboundary + 3075 + TPTableCounter * 12);

                            TPTableCounter++;
                        }


                        if (wendyModbusMappingSet.CurrentTimeRange.ModbusMapping.Count > 0)
                        {
                            wendyModbusMappingSet.CurrentTimeRange.InUse = true;
                            // Addresses are packed by TimeDataCounter, which counts only slots
                            // that have current-time mappings, so a slot without them leaves no
                            // gap.
                            wendyModbusMappingSet.CurrentTimeRange.StartAddr = (ushort)(systemContainerStartboundary + 3100 + TimeDataCounter * 10);
                            TimeDataCounter++;

                        }

                        if (bobBaseDevice is TelterenComCardDevice telterenComCardDevice)
                        {
                            var rack = bobBaseDevice.Parent as AbstractBaseRack;
                            if (rack != null)
                            {
                                // The slot position decides the reboot range: position 0 uses the
                                // left range (boundary + 2004) and position 1 uses the right range
                                // (boundary + 2005). A card whose rack is not an AbstractBaseRack
                                // gets neither.
                                var isLeft = rack.GetComCardSlotPosition((WendyComCardDevice) (telterenComCardDevice)) == 0;
                                var isRight= rack.GetComCardSlotPosition((WendyComCardDevice) telterenComCardDevice) == 1;

                                //Set LEFT modbus Entrys
                                if (isLeft)
                                {
                                    wendyModbusMappingSet.RebootComCardLeftRange.InUse = true;
                                    wendyModbusMappingSet.RebootComCardLeftRange.StartAddr = (ushort)(systemContainerStartboundary + 2004);
                                    wendyModbusMappingSet.RebootComCardLeftRange.DefaultSlotId = bobBaseDevice.SlotNo;
                                }

                                //Set RIGHT modbus Entrys
                                if (isRight)
                                {
                                    wendyModbusMappingSet.RebootComCardRightRange.InUse = true;
                                    wendyModbusMappingSet.RebootComCardRightRange.StartAddr = (ushort)(systemContainerStartboundary + 2005);
                                    wendyModbusMappingSet.RebootComCardRightRange.DefaultSlotId = bobBaseDevice.SlotNo;
                                }

                            }
                        }

                        if (wendyModbusMappingSet.SystemCommandsCoilRange.ModbusMapping.Count > 0)
                        {
                            wendyModbusMappingSet.SystemCommandsCoilRange.InUse = true;
                            // The system command coil is always placed at address 0 for every slot
                            // that has one.
                            wendyModbusMappingSet.SystemCommandsCoilRange.StartAddr = (ushort)0; //1 Coil
                        }

                        if (wendyModbusMappingSet.CardCommandsCoilRange.ModbusMapping.Count > 0)
                        {
                            wendyModbusMappingSet.CardCommandsCoilRange.InUse = true;
                            // Card command coils get 100 per slot from 100 upward, so rack 1 slot
                            // 1 starts at 100 and never overlaps the system coil at 0.
                            wendyModbusMappingSet.CardCommandsCoilRange.StartAddr = (ushort)(((rackNo - 1) * rangeAdrCount + (slotNo - 1)) * 100 + 100); //1+100 Coil
                        }
                    }
                    //Online state range
                    //need for modbus profile check if cards are working
                    wendyModbusMappingSet.OnlineStateRange.InUse = true;
                    // One register per slot from 43380, set whether or not a device is present.
                    // The profile check reads it to tell which cards are working, so empty slots
                    // must still get an address.
                    wendyModbusMappingSet.OnlineStateRange.StartAddr = (ushort)(((rackNo - 1) * rangeAdrCount + (slotNo - 1)) * 1 + 43380);

                   
                        if (wendyModbusMappingSet.ModbusStructureVersionNumberRange.ModbusMapping.Count > 0)
                        {
                            wendyModbusMappingSet.ModbusStructureVersionNumberRange.InUse = true;
                            wendyModbusMappingSet.ModbusStructureVersionNumberRange.StartAddr = (ushort)43499;
                        }


                    wendyModbusMappingSet.CardConfigurationNumberRange.InUse = true;
                    // One register per slot from 43500, set for every slot including empty ones;
                    // rack 2 slot 12 gives 25 + 43500 = 43525.
                    wendyModbusMappingSet.CardConfigurationNumberRange.StartAddr = (ushort)(((rackNo - 1) * rangeAdrCount + (slotNo - 1)) * 1 + 43500);

                    //Main Values Range
                    var slotCount = rackNo == 1 ? 12 : 12;
                    if ((slotNo) <= slotCount)
                    {
                        //Main Value Uneshaft speed
                        wendyModbusMappingSet.MainValuesUMCardRange.InUse = true;
                        // Four registers per slot; rack 2 slot 12 is index 23, so it starts at 23
                        // * 4 + 42000 = 42092.
                        wendyModbusMappingSet.MainValuesUMCardRange.StartAddr = (ushort)(((rackNo - 1) *slotCount  + (slotNo - 1)) * 4 + 42000); ////42000 up to 42239

                        //Main Value TPCard
                        wendyModbusMappingSet.MainValuesTPCardRange.InUse = true;
                        wendyModbusMappingSet.MainValuesTPCardRange.StartAddr = (ushort)(((rackNo - 1) * slotCount + (slotNo - 1)) * 16 + 42240); ////42240 up to 43199


                        wendyModbusMappingSet.AlarmStatesRange.InUse = true;
                        wendyModbusMappingSet.AlarmStatesRange.StartAddr = (ushort)(((rackNo - 1) * slotCount + (slotNo - 1)) * 2 + 43200); ////43200 up to 43247

                        //COK State
                        wendyModbusMappingSet.CokStateRange.InUse = true;
                        wendyModbusMappingSet.CokStateRange.StartAddr = (ushort)(((rackNo - 1) * slotCount + (slotNo - 1)) * 1 + 43320); ////43320 up to 43343

                        wendyModbusMappingSet.UMCardSpeedPerChannelRange.InUse = true;
                        wendyModbusMappingSet.UMCardSpeedPerChannelRange.StartAddr = (ushort)(((rackNo - 1) * slotCount + (slotNo - 1)) * 4 + 43600);

                        wendyModbusMappingSet.UMCardEddyCurrentDCVoltageDataRange.InUse = true;
                        wendyModbusMappingSet.UMCardEddyCurrentDCVoltageDataRange.StartAddr = (ushort)(((rackNo - 1) * slotCount + (slotNo - 1)) * 4 + 44000);

                        wendyModbusMappingSet.UMCardSpecialValuesDataRange.InUse = true;
                        wendyModbusMappingSet.UMCardSpecialValuesDataRange.StartAddr = (ushort)(((rackNo - 1) * slotCount + (slotNo - 1)) * 4 + 44200);

                        wendyModbusMappingSet.UMCardAnalysisDataRange.InUse = true;
                        // Forty registers per slot, giving 24 * 40 = 960 registers from 44500 to
                        // 45459.
                        wendyModbusMappingSet.UMCardAnalysisDataRange.StartAddr = (ushort)(((rackNo - 1) * slotCount + (slotNo - 1)) * 40 + 44500);

                        wendyModbusMappingSet.UMCardMeasurementPhysicalQuantityDataRange.InUse = true;
                        wendyModbusMappingSet.UMCardMeasurementPhysicalQuantityDataRange.StartAddr = (ushort)(((rackNo - 1) * slotCount + (slotNo - 1)) * 1 + 45700);

                        wendyModbusMappingSet.UMCardAnalysisPhysicalQuantityDataRange.InUse = true;
                        wendyModbusMappingSet.UMCardAnalysisPhysicalQuantityDataRange.StartAddr = (ushort)(((rackNo - 1) * slotCount + (slotNo - 1)) * 1 + 45750);
                    }

                    modbusMapping.Add(wendyModbusMappingSet);
                    slotNo++;
                }
                rackNo++;
            }

            return modbusMapping;
        }

        /// <summary>
        /// Numbers every range in use as "Modbus.RG.1", "Modbus.RG.2" and so on, in slot order and
        /// then in the fixed field order below, with the custom ranges last. Changing this order
        /// changes the number each range gets.
        /// </summary>
        private static void WriteModbusMapping(IEnumerable<WendyModbusMappingSet> mappings,
                                               BsonDocument modbusBson,
                                               IEnumerable<ModbusRange> custom = null)
        {
            int RangeCounter = 0;

            foreach (var mapping in mappings)
            {
                if (mapping.BasicCardRange.InUse)
                {
                    RangeCounter++;
                    mapping.BasicCardRange.WriteToBson(modbusBson, "Modbus.RG." + RangeCounter);
                }

                if (mapping.DescriptionRange.InUse)
                {
                    RangeCounter++;
                    mapping.DescriptionRange.WriteToBson(modbusBson, "Modbus.RG." + RangeCounter);
                }

                if (mapping.TimeDataRange1.InUse)
                {
                    RangeCounter++;
                    mapping.TimeDataRange1.WriteToBson(modbusBson, "Modbus.RG." + RangeCounter);
                }

                if (mapping.TimeDataRange2.InUse)
                {
                    RangeCounter++;
                    mapping.TimeDataRange2.WriteToBson(modbusBson, "Modbus.RG." + RangeCounter);
                }

                if (mapping.CommandRange.InUse)
                {
                    RangeCounter++;
                    mapping.CommandRange.WriteToBson(modbusBson, "Modbus.RG." + RangeCounter);
                }

                if (mapping.TriggerRange.InUse)
                {
                    RangeCounter++;
                    mapping.TriggerRange.WriteToBson(modbusBson, "Modbus.RG." + RangeCounter);
                }

                if (mapping.TriggerRangeState.InUse)
                {
                    RangeCounter++;
                    mapping.TriggerRangeState.WriteToBson(modbusBson, "Modbus.RG." + RangeCounter);
                }

                if (mapping.TriggerRangePretime.InUse)
                {
                    RangeCounter++;
                    mapping.TriggerRangePretime.WriteToBson(modbusBson, "Modbus.RG." + RangeCounter);
                }

                if (mapping.CurrentTimeRange.InUse)
                {
                    RangeCounter++;
                    mapping.CurrentTimeRange.WriteToBson(modbusBson, "Modbus.RG." + RangeCounter);
                }

                if (mapping.OnlineStateRange.InUse)
                {
                    RangeCounter++;
                    mapping.OnlineStateRange.WriteToBson(modbusBson, "Modbus.RG." + RangeCounter);
                }

                    if (mapping.CardConfigurationNumberRange.InUse)
                    {
                        RangeCounter++;
                        mapping.CardConfigurationNumberRange.WriteToBson(modbusBson, "Modbus.RG." + RangeCounter);
                    }

                    if (mapping.ModbusStructureVersionNumberRange.InUse)
                    {
                        RangeCounter++;
                        mapping.ModbusStructureVersionNumberRange.WriteToBson(modbusBson, "Modbus.RG." + RangeCounter);
                    }
                    //UM Range
                    if (mapping.UMCardSpeedPerChannelRange.InUse)
                    {
                        RangeCounter++;
                        mapping.UMCardSpeedPerChannelRange.WriteToBson(modbusBson, "Modbus.RG." + RangeCounter);
                    }

                    if (mapping.UMCardEddyCurrentDCVoltageDataRange.InUse)
                    {
                        RangeCounter++;
                        mapping.UMCardEddyCurrentDCVoltageDataRange.WriteToBson(modbusBson, "Modbus.RG." + RangeCounter);
                    }

                    if (mapping.UMCardSpecialValuesDataRange.InUse)
                    {
                        RangeCounter++;
                        mapping.UMCardSpecialValuesDataRange.WriteToBson(modbusBson, "Modbus.RG." + RangeCounter);
                    }
                    if (mapping.UMCardAnalysisDataRange.InUse)
                    {
                        RangeCounter++;
                        mapping.UMCardAnalysisDataRange.WriteToBson(modbusBson, "Modbus.RG." + RangeCounter);
                    }
                    if (mapping.UMCardMeasurementPhysicalQuantityDataRange.InUse)
                    {
                        RangeCounter++;
                        mapping.UMCardMeasurementPhysicalQuantityDataRange.WriteToBson(modbusBson, "Modbus.RG." + RangeCounter);
                    }
                    if (mapping.UMCardAnalysisPhysicalQuantityDataRange.InUse)
                    {
                        RangeCounter++;
                        mapping.UMCardAnalysisPhysicalQuantityDataRange.WriteToBson(modbusBson, "Modbus.RG." + RangeCounter);
                    }
                    if (mapping.MainValuesUMCardRange.InUse)
                    {
                        RangeCounter++;
                        mapping.MainValuesUMCardRange.WriteToBson(modbusBson, "Modbus.RG." + RangeCounter);
                    }

                    if (mapping.MainValuesTPCardRange.InUse)
                    {
                        RangeCounter++;
                        mapping.MainValuesTPCardRange.WriteToBson(modbusBson, "Modbus.RG." + RangeCounter);
                    }

                    if (mapping.AlarmStatesRange.InUse)
                    {
                        RangeCounter++;
                        mapping.AlarmStatesRange.WriteToBson(modbusBson, "Modbus.RG." + RangeCounter);
                    }

                    if (mapping.CokStateRange.InUse)
                    {
                        RangeCounter++;
                        mapping.CokStateRange.WriteToBson(modbusBson, "Modbus.RG." + RangeCounter);
                    }

                if (mapping.SoftwareInputRange.InUse)
                {
                    RangeCounter++;
                    mapping.SoftwareInputRange.WriteToBson(modbusBson, "Modbus.RG." + RangeCounter);
                }

                if (mapping.CardCommandsCoilRange.InUse)
                {
                    RangeCounter++;
                    mapping.CardCommandsCoilRange.WriteToBson(modbusBson, "Modbus.RG." + RangeCounter);
                }

                if (mapping.SystemCommandsCoilRange.InUse)
                {
                    RangeCounter++;
                    mapping.SystemCommandsCoilRange.WriteToBson(modbusBson, "Modbus.RG." + RangeCounter);
                }

                if (mapping.RebootComCardLeftRange.InUse)
                {
                    RangeCounter++;
                    mapping.RebootComCardLeftRange.WriteToBson(modbusBson, "Modbus.RG." + RangeCounter);
                }

                if (mapping.RebootComCardRightRange.InUse)
                {
                    RangeCounter++;
                    mapping.RebootComCardRightRange.WriteToBson(modbusBson, "Modbus.RG." + RangeCounter);
                }
            }

            if (custom != null)
            {
                foreach (var mapping in custom)
                {
                    RangeCounter++;
                    mapping.WriteToBson(modbusBson, "Modbus.RG." + RangeCounter);
                }
            }
        }

        private BsonDocument GetModbusMapping()
        {
            var bsonDocument = new BsonDocument();
            if (Log.IsDebugEnabled) Log.DebugFormat(">{0}", MethodBase.GetCurrentMethod().Name);
            var configBson = Service?.RunningConfig?.ConfigBson;
            if (configBson == null)
            {
                if (Log.IsDebugEnabled) Log.Debug($"<{MethodBase.GetCurrentMethod().Name}");
                // With no running config, an empty document is returned, so the metadata written
                // to the device carries no hash table and no ranges.
                return bsonDocument;
            }
            var allBobBaseDevice = Service.System.GetAllDevice().OfType<WendyBaseDevice>();
            var DynMapStateHash = configBson.GetElementValueOrFallback<string>("Modbus.UserConfiguration.ChkSum", "NotFound");
            // The hash entries are written before the ranges, and they are written even when the
            // profile is unknown.
            UpdateHashMapping(allBobBaseDevice, bsonDocument, DynMapStateHash);
            IEnumerable<WendyModbusMappingSet> modbusMapping;
            IEnumerable<ModbusRange> dynamicModbusMapping;
            var profileName = configBson.GetElementValueOrFallback<string>("Info.Profile.Name", "NotFound");
            var swapHoldingRegisterRanges = ModbusHoldingRegisterViewModel.GetSwapHoldingRegisterRangesEnabled(Service?.RunningConfig?.ConfigContainer);
            // An unknown or missing profile name writes no ranges at all, only the hash table and
            // the checksum entry.
            switch (profileName)
            {
                case "TelterenFreeAssignableModbusProfile":
                    modbusMapping = CreateModbusMapping(allBobBaseDevice, Service.System.InterfaceVersion, swapHoldingRegisterRanges);
                    // For this profile, only input-register and input-coil ranges from the cards
                    // are kept. Every other card range is emptied and disabled, so the user
                    // configuration supplies the writable map.
                    foreach (var wendyModbusMappingSet in modbusMapping)
                    {
                        foreach (var prop in typeof(WendyModbusMappingSet)
                            .GetProperties()
                            .Where(x => x.PropertyType.IsAssignableFrom(typeof(ModbusRange))))
                        {
                            if (prop.GetValue(wendyModbusMappingSet) is ModbusRange range &&
                                (range.Registertype != (int)ModbusRegistertypeEnum.InputRegister 
                                && range.Registertype != (int)ModbusRegistertypeEnum.Coil))
                            {
                                range.ModbusMapping.Clear();
                                range.InUse = false;
                            }
                        }
                    }
                    dynamicModbusMapping = CreateDynamicModbusMappings(Service.RunningConfig.ConfigBson, allBobBaseDevice, Service as ModbusServiceImpl);
                    break;
                case "TelterenModbusServiceProfile":
                    modbusMapping        = CreateModbusMapping(allBobBaseDevice, Service.System.InterfaceVersion, swapHoldingRegisterRanges);
                    dynamicModbusMapping = CreateDynamicModbusMappings(Service.RunningConfig.ConfigBson, allBobBaseDevice, Service as ModbusServiceImpl);
                    break;
                default:
                    modbusMapping        = new List<WendyModbusMappingSet>();
                    dynamicModbusMapping = new List<ModbusRange>();
                    break;
            }

            WriteModbusMapping(modbusMapping, bsonDocument, dynamicModbusMapping);
            if (Log.IsDebugEnabled) Log.Debug($"<{MethodBase.GetCurrentMethod().Name}");

            return bsonDocument;
        }
    }
}
