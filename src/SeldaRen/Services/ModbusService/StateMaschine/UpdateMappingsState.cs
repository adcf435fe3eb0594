/*
 * Rebuilds the Modbus register mapping for all rack slots and writes it, together with per-slot
 * data hashes, into the metadata of the device's container. On entry the state requests container
 * 1, and the asynchronous callbacks turn each result into a state-machine event. OnContainerRecv
 * clones the container, fills the status and Modbus metadata through CreateModbusMapping and sends
 * the clone back. The static CreateModbusMapping gives fixed start addresses per rack and slot,
 * CreateDynamicModbusMappings and AddMapping add the user-defined custom range, and
 * WriteModbusMapping numbers each range in use into consecutive Modbus.RG entries. Send and
 * receive outcomes lead to NormalState, OfflineState or a new mapping attempt after
 * re-authentication.
 */
using DravaRia.AtgCommunication;
using BsonParser;
using PelraVia.GeneratedCode;
using CommonDeviceInterface.Device;
using CommonDeviceInterfaces.Device;
using CommonUIInterface.Parameter;
using CommonUIInterface.UiTaskHandler;
using CommonUIInterfaces.UiMessages;
using GenericUIModule.ViewModels;
using GenericUIModule.WidgetDescription;
using System;
using System.Collections.Generic;
using System.Linq;
using WendyBaseInterface;
using WendyBaseInterface.Modbus;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using MelbeNia;
using IxveRa;
using WendyProfileModule;
using WendyRackModule.Racks.BaseRack;
using SeldaRen.Services.ModbusService.Profile.Common;

namespace SeldaRen.Services.ModbusService.StateMaschine
{
    /// <summary>
    /// State that pushes a freshly built Modbus mapping. It stays current (returns this) between
    /// starting the send and receiving its result, and leaves on success, on failure or on
    /// disconnection.
    /// </summary>
    public class UpdateMappingsState : AbstractModbusBaseState
    {
        /// <summary>
        /// One logger per class, named after the declaring type. The debug entry and exit traces
        /// below check IsDebugEnabled first, so the reflection lookup of the method name only runs
        /// when debug logging is on.
        /// </summary>
        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// A disconnection moves to OfflineState, whichever asynchronous step is still outstanding.
        /// </summary>
        public DravaRia.StateMaschine.AbstractState OnDisconnection(OnDisconnectionEvent evt)
        {
            return new OfflineState();
        }

        /// <summary>
        /// Marks the service online before the container has even arrived, then starts the
        /// asynchronous read whose outcome comes back through GetContainerCallback.
        /// </summary>
        public override void EnterState()
        {
            // we always go online
            Service.OnlineState = OnlineStateEnum.Online;

            // Container 1 is requested. The callback runs later, so EnterState returns at once and
            // the state waits for the resulting event.
            Service.EnhancedDataExechange.GetContainerAsync(1, GetContainerCallback);
        }

        /// <summary>
        /// Turns the read result into a state-machine event instead of acting on it here, so the
        /// follow-up work runs in OnContainerRecv or OnContainerRecvFailed through the context's
        /// event handling.
        /// </summary>
        private void GetContainerCallback(Exception ex, AtgContainer result)
        {
            if (ex != null)
            {
                // The failure event carries no exception, so the exception is only recorded by the
                // log call that follows.
                Context.OnStateMachineEvent(new OnContainerRecvFailedEvent());
                Log.Error(ex, ex);
            }
            else
            {
                Context.OnStateMachineEvent(new OnContainerRecvEvent(result));
            }
        }

        /// <summary>
        /// Mirrors GetContainerCallback for the write. Success leads to OnContainerSend and failure
        /// to OnContainerSendFailed, which needs the exception to detect the authorisation case.
        /// </summary>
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

        /// <summary>
        /// Builds the new metadata on a clone of the received container, and the clone is the one
        /// that is modified and sent. Returns this on success, because completion is reported later
        /// by the send callback. Any exception while building the metadata or starting the send
        /// shows the lblModbusSyncFailed message and goes offline.
        /// </summary>
        public DravaRia.StateMaschine.AbstractState OnContainerRecv(OnContainerRecvEvent evt)
        {
            if (Log.IsDebugEnabled)
            {
                Log.DebugFormat(">{0}", System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            try
            {
                AtgContainer mcontainer = evt.Container;
                AtgContainer containerToSet = (AtgContainer)mcontainer.Clone();
                // The status metadata read here is updated in place by CreateModbusMapping (hash
                // table entries) and is then written back below.
                BsonDocument statusBson = ProfileHelper.GetStatusMetaData(containerToSet);

                // Starts empty on each run, so the metadata sent holds only the ranges produced
                // now. If no running configuration exists, it is written back still empty.
                BsonDocument modbusBson = new BsonDocument();

                // Fills modbusBson with Modbus.RG entries and statusBson with the DataHashTable
                // and DynMapHash values.
                CreateModbusMapping(modbusBson, statusBson);

                // The null-conditional keeps this log line from throwing when the DataHashTable
                // subdocument is absent.
                Log.InfoFormat("write statusBson -> DataHashTable: \r\n{0}",
                    statusBson.GetSubDocument("DataHashTable")?.GetContentAsTree(null));

                ProfileHelper.SetStatusMetaData(containerToSet, statusBson);
                // The byte limit from GetMetaDataMaxBytes is passed along with the document. What
                // happens above the limit is decided inside SetModbusMetaData.
                ProfileHelper.SetModbusMetaData(containerToSet, modbusBson, GetMetaDataMaxBytes());

                // Revisions from the received container are merged into the clone before each
                // block revision is incremented, so the sent revisions follow on from the ones
                // just read.
                mcontainer.MergeBlockRevision(containerToSet);
                containerToSet.IncrementAllBlockRevision();

                // With the NoSync flag set, nothing is sent and no send event arrives, so the
                // machine stays in this state.
                if (!ParameterParser.FlagEnabled("NoSync"))
                {
                    Service.EnhancedDataExechange.SetContainerAsync(containerToSet, SetContainerCallback);
                }
            }
            catch (Exception ex)
            {
                // The message is shown through the UI task handler rather than being called
                // directly from this state-machine handler.
                UiTaskHandler.DoInGUISync(() =>
                {
                    Service.MsgProvider.ShowMsg((string)resDic["lblModbusSyncFailed"], ErrorLevelEnum.Error);
                });
                Log.Error(ex, ex);
                if (Log.IsDebugEnabled)
                {
                    Log.DebugFormat("<{0}: {1}", System.Reflection.MethodBase.GetCurrentMethod().Name, (string)resDic["lblModbusSyncFailed"]);
                }
                // Any failure while building the mapping or starting the send abandons the update
                // and goes to OfflineState.
                return new OfflineState();
            }

            if (Log.IsDebugEnabled)
            {
                Log.DebugFormat("<{0}", System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            // Stays in this state until the send callback raises OnContainerSendEvent or
            // OnContainerSendFailedEvent.
            return this;
        }

        /// <summary>
        /// Uses the service's limit when the context carries a Modbus service. Otherwise it uses
        /// 16376 bytes.
        /// </summary>
        private int GetMetaDataMaxBytes()
        {
            // use constant value as fallback if fetch value from service fails
            return (Context?.AdditionalContext as IModbusService)?.GetMetaDataMaxBytes() ?? 16376;
        }

        /// <summary>
        /// Adds one user-configured element to the custom range. Reads path, dataType, addr,
        /// bitpos, unsigned and len under the given prefix, finds the online device at the rack and
        /// slot taken from the path, checks the status element under its Data node with
        /// DataTypeEqual and registers the mapping through MapUid. An empty path skips the element
        /// silently. A missing or offline device, a missing Data entry or a type mismatch sets
        /// StateProvider to Error and adds nothing, and the caller still goes on with later
        /// elements.
        /// </summary>
        public static void AddMapping(ModbusRange groupRange, string Prefix, BsonDocument doc,
            IEnumerable<WendyBaseDevice> allBobBaseDevice, IModbusService StateProvider = null)
        {
            string path = doc.GetElementValue<string>(Prefix + "path");
            if (String.IsNullOrEmpty(path))
                return;
            string dataTypeString = doc.GetElementValue<string>(Prefix + "dataType");
            // Any type name starting with STRING maps to STRING whatever its suffix. Every other
            // value must be an exact enum name, or Enum.Parse throws.
            ModbusUserCfgGroupType dataType = dataTypeString.StartsWith("STRING") ? ModbusUserCfgGroupType.STRING : (ModbusUserCfgGroupType)Enum.Parse(typeof(ModbusUserCfgGroupType), dataTypeString);
            ushort addr = (ushort)doc.GetElementValue<int>(Prefix + "addr");
            // Addresses in the document are absolute, while the mapping stores them relative to
            // the range start. Example: addr 105 in a range starting at 90 becomes 15.
            addr -= groupRange.StartAddr; // convert to relative range address
            var bitPos = doc.GetElementValue<byte>(Prefix + "bitpos");
            bool unsigned = doc.GetElementValue<bool>(Prefix + "unsigned");
            int len = doc.GetElementValue<int>(Prefix + "len");
            byte rackNo = MucePath.GetRackNo(path);
            byte slotNo = MucePath.GetSlotNo(path);
            WendyModbusMappingSet set = new WendyModbusMappingSet(rackNo, slotNo);
            var device = allBobBaseDevice.FirstOrDefault(x =>
                x.SlotNo == slotNo && x.RackNo == rackNo && x.OnlineState == OnlineStateEnum.Online);
            // Keeps the part after the first "Data.": a path ending in "Data.Ch1.Value" yields
            // "Ch1.Value", which is then looked up below the device's Data node.
            string propPath = path.Substring(path.IndexOf("Data.") + 5); // without "Data"
            if (device != null)
            {
                // If the device's status root is not a node element, the element is skipped
                // without setting Error.
                if (device.StatusRoot is StatusNodeElement statusRoot)
                {
                    if (statusRoot["Data"] is StatusNodeElement dataNode &&
                        dataNode[propPath] != null)
                    {
                        if (!DataTypeEqual(dataNode[propPath],
                                dataType))
                        {
                            StateProvider?.SetState(StateEnum.Error);
                            // data types are not equal -> cannot create modbus mapping
                        }
                        else
                        {
                            // MapUid supplies the uid of the status element. The callback picks
                            // the range method by configured type and passes bitpos only for BOOL
                            // and INT8.
                            dataNode.MapUid(propPath, (ushort uid) =>
                            {
                                switch (dataType)
                                {
                                    case ModbusUserCfgGroupType.BOOL:
                                        groupRange.AddBooleanMapping(addr, uid, rackNo, slotNo, (ushort)bitPos);
                                        break;
                                    case ModbusUserCfgGroupType.INT8:
                                        if (unsigned)
                                        {
                                            groupRange.AddUInt8Mapping(addr, uid, rackNo, slotNo, 1f, 0f, (ushort)bitPos);
                                        }
                                        else
                                        {
                                            groupRange.AddInt8Mapping(addr, uid, rackNo, slotNo, (ushort)bitPos);
                                        }
                                        break;
                                    case ModbusUserCfgGroupType.INT16:
                                        if (unsigned)
                                        {
                                            groupRange.AddUInt16Mapping(addr, uid, rackNo, slotNo);
                                        }
                                        else
                                        {
                                            groupRange.AddInt16Mapping(addr, uid, rackNo, slotNo);
                                        }
                                        break;
                                    case ModbusUserCfgGroupType.INT32:
                                        if (unsigned)
                                        {
                                            groupRange.AddUInt32Mapping(addr, uid, rackNo, slotNo);
                                        }
                                        else
                                        {
                                            groupRange.AddInt32Mapping(addr, uid, rackNo, slotNo);
                                        }
                                        break;
                                    case ModbusUserCfgGroupType.FLOAT32:
                                        groupRange.AddFloat32Mapping(addr, uid, rackNo, slotNo);
                                        break;
                                    // 64-bit types pass DataTypeEqual but get no mapping, so
                                    // the state is set to Error.
                                    case ModbusUserCfgGroupType.INT64:
                                        StateProvider?.SetState(StateEnum.Error);
                                        break;
                                    case ModbusUserCfgGroupType.STRING:
                                        // The configured len is doubled before it is passed as the
                                        // string size, so len 5 gives 10.
                                        groupRange.AddStringMapping(addr, uid, rackNo, slotNo, (ushort)(len * 2));
                                        break;
                                }
                            });
                        }
                    }
                    else
                    {
                        // The Data node, or the property under it, is missing, so the element
                        // cannot be mapped.
                        StateProvider?.SetState(StateEnum.Error);
                    }
                }
            }
            else
            {
                // No online device sits at the path's rack and slot, so the element is not mapped
                // and the service is flagged as Error.
                StateProvider?.SetState(StateEnum.Error);
            }
        }

        /// <summary>
        /// Checks that a status element can back the given Modbus type. Each integer group accepts
        /// the signed and the unsigned type of the same width, for example INT16 accepts both
        /// ushort and short. Types not listed return false.
        /// </summary>
        public static bool DataTypeEqual(AbstractStatusElement abstractStatusElement, ModbusUserCfgGroupType dataType)
        {
            switch (dataType)
            {
                case ModbusUserCfgGroupType.BOOL:
                    return abstractStatusElement is BoolStatusValueElement;
                case ModbusUserCfgGroupType.FLOAT32:
                    // FLOAT32 accepts only float, so a double or any other numeric type fails the
                    // check.
                    if (abstractStatusElement is NumericStatusValueElement numericStatusElement32Int)
                        return numericStatusElement32Int.NumDataType.Equals(typeof(float));
                    return false;
                case ModbusUserCfgGroupType.INT8:
                    if (abstractStatusElement is NumericStatusValueElement numericStatusElement8Int)
                        return numericStatusElement8Int.NumDataType == typeof(byte) ||
                               numericStatusElement8Int.NumDataType == typeof(sbyte);
                    return false;
                case ModbusUserCfgGroupType.INT16:
                    if (abstractStatusElement is NumericStatusValueElement numericStatusElement16Int)
                        return numericStatusElement16Int.NumDataType == typeof(ushort) ||
                               numericStatusElement16Int.NumDataType == typeof(short);
                    return false;
                case ModbusUserCfgGroupType.INT32:
                    if (abstractStatusElement is NumericStatusValueElement numericStatusElement32)
                        return numericStatusElement32.NumDataType == typeof(uint) ||
                               numericStatusElement32.NumDataType == typeof(int);
                    return false;
                case ModbusUserCfgGroupType.INT64:
                    if (abstractStatusElement is NumericStatusValueElement numericStatusElement64)
                        return numericStatusElement64.NumDataType == typeof(ulong) ||
                               numericStatusElement64.NumDataType == typeof(long);
                    return false;
                case ModbusUserCfgGroupType.STRING:
                    return abstractStatusElement is TextStatusValueElement;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Builds the single user-defined range from Modbus.UserConfiguration.Elements.1, .2 and so
        /// on, and returns it as a one-item list. A first pass finds the covered address span, and
        /// a second pass adds each element through AddMapping. Elements are read in numeric order
        /// until the first missing or empty one, so a gap in the numbering ends both passes. The
        /// state provider is set to Busy first, and within this method only AddMapping changes it
        /// afterwards, to Error.
        /// </summary>
        public static IEnumerable<ModbusRange> CreateDynamicModbusMappings(BsonDocument doc,
            IEnumerable<WendyBaseDevice> allBobBaseDevice, IModbusService StateProvider = null)
        {
            List<ModbusRange> res = new List<ModbusRange>();
            StateProvider?.SetState(StateEnum.Busy);
            int i = 1;
            // maxModbusAddress starts at Int32.MaxValue and ends as the lowest element start.
            // minModbusAddress starts at Int32.MinValue and ends as the highest element end.
            // Because each starts at the opposite extreme, the first element replaces both.
            int maxModbusAddress = Int32.MaxValue;
            int minModbusAddress = Int32.MinValue;
            int addressAreaLen = 0;

            //Get max and min modbus address in modbusUserConfig
            if (doc.GetSubDocument("Modbus.UserConfiguration.Elements." + i)?.Elements.Count > 0)
            {
                while (doc.GetSubDocument("Modbus.UserConfiguration.Elements." + i)?.Elements.Count > 0)
                {
                    var elementPrefix = "Modbus.UserConfiguration.Elements." + i + ".";
                    int addr = doc.GetElementValue<int>(elementPrefix + "addr");
                    int len = doc.GetElementValue<int>(elementPrefix + "len");

                    // Keeps the lowest start address seen so far.
                    if (addr < maxModbusAddress)
                        maxModbusAddress = addr;

                    // Last address covered by this element: addr 100 with len 4 ends at 103.
                    if (addr + len - 1 > minModbusAddress)
                        minModbusAddress = addr + len - 1; //-1 due to addresses starting at 0

                    i++;
                }

                // Inclusive span from the lowest start to the highest end. Example: elements at 90
                // (len 2) and 100 (len 4) give 90 and 103, so the length is 14.
                addressAreaLen = minModbusAddress - maxModbusAddress + 1; //+1 due to addresses starting at 0
            }
            else
            {
                // With no user elements, the custom range starts at 0 with length 0 and is still
                // returned.
                maxModbusAddress = 0;
                minModbusAddress = 0;
                addressAreaLen = 0;
            }

            // Convert.ToUInt16 throws OverflowException if the lowest address is negative or above
            // 65535, while an oversized length is clamped to 65535 instead.
            ModbusRange mappingCustomRange = new ModbusRange()
            {
                Name = "CustomRange",
                StartAddr = Convert.ToUInt16(maxModbusAddress),
                Length = addressAreaLen > 65535 ? (ushort)65535 : (ushort)addressAreaLen,
                Registertype = 2
            };
            // The second pass restarts numbering at 1 and adds each element to the range built
            // above, whose StartAddr is already set when AddMapping converts addresses.
            i = 1;
            while (doc.GetSubDocument("Modbus.UserConfiguration.Elements." + i)?.Elements.Count > 0)
            {
                AddMapping(mappingCustomRange, "Modbus.UserConfiguration.Elements." + i + ".", doc, allBobBaseDevice, StateProvider);
                i++;
            }

            res.Add(mappingCustomRange);

            return res;
        }

        /// <summary>
        /// A receive failure ends this attempt: the error message is shown on the GUI and the
        /// machine goes offline.
        /// </summary>
        public DravaRia.StateMaschine.AbstractState OnContainerRecvFailed(OnContainerRecvFailedEvent evt)
        {
            Log.Error("OnContainerRecvFailed: Failed to sync modbus mappings (receive container failed)!");
            UiTaskHandler.DoInGUISync(() =>
                {
                    Service.MsgProvider.ShowMsg((string)resDic["lblModbusSyncFailedRcv"], ErrorLevelEnum.Error);
                }

            );
            return new OfflineState();
        }

        /// <summary>
        /// A successful send completes the update: lblModbusSyncDone is shown as info and the
        /// machine moves to NormalState.
        /// </summary>
        public DravaRia.StateMaschine.AbstractState OnContainerSend(OnContainerSendEvent evt)
        {
            if (Log.IsDebugEnabled) Log.Debug("OnContainerSend");
            UiTaskHandler.DoInGUISync(() =>
                {
                    Service.MsgProvider.ShowMsg((string)resDic["lblModbusSyncDone"], ErrorLevelEnum.Info);
                }


            );
            return new NormalState();
        }

        /// <summary>
        /// A send failure caused by a missing authorisation triggers a forced authentication and
        /// another mapping attempt. Any other failure is logged, reported and leads to
        /// OfflineState.
        /// </summary>
        public DravaRia.StateMaschine.AbstractState OnContainerSendFailed(OnContainerSendFailedEvent evt)
        {
            if (evt.OccurredException is WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol.AuthorisationRequiredException)
            {
                // ForceAuthentication is called here in the handler, and its result picks the next
                // state.
                var result = Service.AtgSocket.ForceAuthentication();

                // When authentication succeeds the mappings are rebuilt and sent again.
                if (result == CommonDeviceInterface.DeviceFunctions.AuthenticationAttemptResult.Success)
                {
                    // A new instance re-enters through EnterState, so the container is read again
                    // and the mapping rebuilt before it is sent again.
                    return new UpdateMappingsState();
                }

                // retry sending...            
                return Service.CreateUpdateMappingsState();
            }

            Log.Error("OnContainerSendFailed: Failed to sync modbus mappings (send container failed)!", evt.OccurredException);
            UiTaskHandler.DoInGUISync(() =>
                {
                    Service.MsgProvider.ShowMsg((string)resDic["lblModbusSyncFailedSnd"], ErrorLevelEnum.Error);
                }
            );
            return new OfflineState();
        }

        /// <summary>
        /// Writes into statusBson one DataHashTable entry per rack slot (14 slots in rack 1 and 12
        /// in rack 2, 26 in all), then the DynMapHash entry. Each slot gets the online device's
        /// DataHash text. When no online device is there, or it has no DataHash element, the slot
        /// gets an empty string, so each of the 26 entries is written on every call.
        /// </summary>
        private static void UpdateHashMapping(IEnumerable<WendyBaseDevice> allBobBaseDevice, BsonDocument statusBson, string DynMapStateHash)
        {
            if (Log.IsDebugEnabled)
                Log.DebugFormat(">{0}(allBobBaseDevice: {1})", System.Reflection.MethodBase.GetCurrentMethod().Name, allBobBaseDevice?.Count());
            for (byte rackNo = 1; rackNo <= 2; rackNo++)
            {
                for (byte slotNo = 1;
                     slotNo <= (rackNo == 1 ? 14 : 12);
                     slotNo++)
                {
                    var device = allBobBaseDevice?.FirstOrDefault(x =>
                        x.SlotNo == slotNo && x.RackNo == rackNo && x.OnlineState == OnlineStateEnum.Online);

                    string dataHash = "";
                    if (device?.StatusRoot is StatusNodeElement statusRoot &&
                        statusRoot["DataHash"] is TextStatusValueElement data)
                    {
                        dataHash = data.Value;
                    }

                    // The value is stored under the slot's DataHashTable path with a .C suffix,
                    // the same suffix used for DynMapHash below.
                    statusBson.SetElement(UIMetaDataPaths.DataHashTable(rackNo, slotNo) + ".C", dataHash);
                    Log.InfoFormat(
                        "statusBson.SetElement: dev: '{0}', rackNo: {1}, slotNo: {2}, dataHash: '{3}')",
                        device?.DisplayName, rackNo, slotNo, dataHash);
                }
            }

            // DynMapStateHash is the user configuration checksum passed in by the caller, or
            // NotFound when the configuration lacks it.
            statusBson.SetElement("DynMapHash.C", DynMapStateHash);
            Log.InfoFormat(
                "statusBson.SetElement: '{0}', DynMapStateHash: '{1}')",
                "DynMapHash", DynMapStateHash);

            if (Log.IsDebugEnabled)
                Log.Debug("<" + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Builds one mapping set for each of the 26 rack slots (rack 1 slots 1 to 14, rack 2 slots
        /// 1 to 12), in rack then slot order, and gives each range its start address. Card-specific
        /// ranges are filled only when a matching device is found, which must be online unless
        /// forReport is true. The online-state and card-configuration-number ranges, and for slots
        /// up to 12 the main-value ranges, are set for every slot even when it is empty. The
        /// trigger and current-time counters run across all slots, so the loop order fixes their
        /// addresses.
        /// </summary>
        public static IEnumerable<WendyModbusMappingSet> CreateModbusMapping(
            IEnumerable<WendyBaseDevice> allBobBaseDevice, VersionInfo systemInterfaceVersion,
            bool swapRegisterRanges, bool forReport = false)
        {
            // Count how many sets already got a current-time or trigger block. Each further block
            // is placed after the previous one instead of by rack and slot.
            ushort runningNumberModbusMetaDataAreas = 0;
            ushort runningNumberModbusTriggerAreas = 0;

            List<WendyModbusMappingSet> result = new List<WendyModbusMappingSet>();
            for (byte rackNo = 1; rackNo <= 2; rackNo++)
            {
                for (byte slotNo = 1;
                     slotNo <= (rackNo == 1 ? 14 : 12);
                     slotNo++)
                {
                    WendyModbusMappingSet set = new WendyModbusMappingSet(rackNo, slotNo);
                    // Rack 2 starts after 14 slot positions here, so the slot index is (rack-1)*14
                    // + (slot-1): rack 1 slot 1 gives 0 and rack 2 slot 3 gives 16. It is changed
                    // to 12 further down for the main-value ranges.
                    ushort registerAreaSizForDevice = 14; // covers 14 addresses (for Modbus Registers)
                    ushort oneSegmentedSpace, segmentOffset;

                    var device = allBobBaseDevice.FirstOrDefault(x =>
                        x.SlotNo == slotNo && x.RackNo == rackNo && (forReport || x.OnlineState == OnlineStateEnum.Online));
                    if (device != null)
                    {
                        if (device.StatusRoot is StatusNodeElement statusRoot &&
                            statusRoot["Data"] is StatusNodeElement dataNode)
                        {
                            // The parser fills the set's ranges with mappings from the Data node.
                            // The Count checks below depend on it, so without a Data node those
                            // conditional ranges stay unused.
                            WendyModbusParser wmp = new WendyModbusParser();
                            wmp.Parse(set, dataNode);
                        }

                        oneSegmentedSpace = 300;
                        segmentOffset = 0;

                        set.BasicCardRange.InUse = true;
                        // 300 addresses per slot, starting at 0. Example: rack 2 slot 3 has index
                        // 16, so 16*300 = 4800.
                        set.BasicCardRange.StartAddr = (ushort)(((rackNo - 1) * registerAreaSizForDevice + (slotNo - 1)) * oneSegmentedSpace + segmentOffset); //without offset

                        oneSegmentedSpace = 340;
                        segmentOffset = 20000;
                        set.DescriptionRange.InUse = true;
                        // 340 addresses per slot, starting at 20000: rack 2 slot 3 starts at
                        // 16*340 + 20000 = 25440.
                        set.DescriptionRange.StartAddr = (ushort)(((rackNo - 1) * registerAreaSizForDevice + (slotNo - 1)) * oneSegmentedSpace + segmentOffset);

                        // Without swapping, the shared command, trigger, control and
                        // software-input blocks sit 62000 higher and the time data starts at 0.
                        // With swapping the offsets trade places: the shared blocks start from 0
                        // and the time data from 10000.
                        ushort offsetBasicModbusService = (ushort)(swapRegisterRanges ? 0 : 62000);

                        oneSegmentedSpace = 2070;
                        segmentOffset = (ushort)(swapRegisterRanges ? (1 * 10000) : 0);
                        //Time Stamp
                        ushort activationRegStart = (ushort)(offsetBasicModbusService + 2003); // 1 base
                        // One control register per slot: rack 2 slot 3 gives 16 + 62000 + 2010 =
                        // 64026 without swapping, or 2026 with it. The freeze register at
                        // activationRegStart is the same for every slot (64003, or 2003 with
                        // swapping).
                        ushort controlRegStart = (ushort)(((rackNo - 1) * registerAreaSizForDevice + (slotNo - 1)) //
                                                          + offsetBasicModbusService + 2010); // 1 base

                        // 2070 addresses per slot for the two time blocks: rack 2 slot 3 gives
                        // 16*2070 = 33120, or 43120 with swapping.
                        ushort startOfTimeRange1 = (ushort)(((rackNo - 1) * registerAreaSizForDevice + (slotNo - 1)) // zero-based addr
                                                            * oneSegmentedSpace + segmentOffset);

                        set.TimeDataRange1.FreezeRegisterType = 3; //Holding 
                        set.TimeDataRange1.FreezeDestinationBit = 0; //Control Register 1.Byte
                        set.TimeDataRange1.FreezeRegisterAddress = activationRegStart;

                        set.TimeDataRange1.ActivationRegisterType = 3; //Holding 
                        set.TimeDataRange1.ActivationDestinationBit = 0; //Control Register 1.Byte
                        set.TimeDataRange1.ActivationRegisterAddress = controlRegStart;

                        set.TimeDataRange1.InUse = true;
                        set.TimeDataRange1.StartAddr = startOfTimeRange1;

                        set.TimeDataRange2.FreezeRegisterType = 3; //Holding 
                        set.TimeDataRange2.FreezeDestinationBit = 0; //Control Register 1.Byte
                        set.TimeDataRange2.FreezeRegisterAddress = activationRegStart;

                        set.TimeDataRange2.ActivationRegisterType = 3; //Holding 
                        // Both time ranges use the same control register, range 1 its low byte
                        // (bit 0) and range 2 its high byte (bit 8).
                        set.TimeDataRange2.ActivationDestinationBit = 8; //Control Register 2.Byte
                        set.TimeDataRange2.ActivationRegisterAddress = controlRegStart;

                        set.TimeDataRange2.InUse = true;
                        // The second time block starts 1035 addresses after the first, splitting
                        // the 2070-address slot area in half.
                        set.TimeDataRange2.StartAddr = (ushort)(startOfTimeRange1 + 1035);

                        // Only cards whose parsed data holds software inputs get this range, 50
                        // addresses per slot from the base offset.
                        if (set.SoftwareInputRange.ModbusMapping.Count > 0)
                        {
                            oneSegmentedSpace = 50;
                            segmentOffset = offsetBasicModbusService;

                            set.SoftwareInputRange.InUse = true;
                            set.SoftwareInputRange.StartAddr =
                                (ushort)(((rackNo - 1) * registerAreaSizForDevice + (slotNo - 1)) * oneSegmentedSpace +
                                         segmentOffset);
                        }

                        set.CommandRange.InUse = true;
                        // The command and trigger ranges use the same fixed address for every
                        // card: 64001 and 65000 without swapping, 2001 and 3000 with it.
                        set.CommandRange.StartAddr = (ushort)(offsetBasicModbusService + 2001);

                        set.TriggerRange.InUse = true;
                        set.TriggerRange.StartAddr = (ushort)(offsetBasicModbusService + 3000);

                        // Both trigger ranges are assigned only when the card has state and
                        // pretime mappings. Each such card takes the next 12-address step: without
                        // swapping the first gets 65050 and 65075, the second 65062 and 65087.
                        if (set.TriggerRangeState.ModbusMapping.Count > 0 &&
                            set.TriggerRangePretime.ModbusMapping.Count > 0)
                        {
                            set.TriggerRangeState.InUse = true;
                            set.TriggerRangeState.StartAddr =
                                (ushort)(offsetBasicModbusService + 3050 +
                                         (runningNumberModbusTriggerAreas * 12));
                            // do not apply rack-slot offset

                            set.TriggerRangePretime.InUse = true;
                            set.TriggerRangePretime.StartAddr =
                                (ushort)(offsetBasicModbusService + 3075 +
                                         (runningNumberModbusTriggerAreas * 12));
                            // do not apply rack-slot offset
                            runningNumberModbusTriggerAreas++;
                        }

                        // Current-time ranges are packed in 10-address steps in slot order.
                        // Without swapping, the first card with such mappings starts at 65100 and
                        // the next at 65110 (3100 and 3110 with swapping).
                        if (set.CurrentTimeRange.ModbusMapping.Count > 0)
                        {
                            set.CurrentTimeRange.InUse = true;
                            set.CurrentTimeRange.StartAddr =
                                (ushort)(offsetBasicModbusService + 3100 +
                                         (runningNumberModbusMetaDataAreas *
                                          10));
                            // do not apply rack-slot offset
                            runningNumberModbusMetaDataAreas++;
                        }

                        // Communication cards also get a reboot range, at offset+2004 for the left
                        // position and offset+2005 for the right, with the card's slot as the
                        // default slot id. The position comes from the parent rack, which is cast
                        // to AbstractBaseRack.
                        if (device is WendyComCardDevice)
                        {
                            bool left = ((AbstractBaseRack)device.Parent).GetComCardSlotPosition((WendyComCardDevice)device) ==
                                        ComCardSlotPos.Left;
                            bool right = ((AbstractBaseRack)device.Parent).GetComCardSlotPosition((WendyComCardDevice)device) ==
                                         ComCardSlotPos.Right;

                            if (left)
                            {
                                set.RebootComCardLeftRange.InUse = true;
                                set.RebootComCardLeftRange.StartAddr = (ushort)(offsetBasicModbusService + 2004);
                                set.RebootComCardLeftRange.DefaultSlotId = device.SlotNo;
                            }

                            if (right)
                            {
                                set.RebootComCardRightRange.InUse = true;
                                set.RebootComCardRightRange.StartAddr = (ushort)(offsetBasicModbusService + 2005);
                                set.RebootComCardRightRange.DefaultSlotId = device.SlotNo;
                            }
                        }

                        // Coil ranges need system interface version 1.4 or higher, so 1.3 skips
                        // them while 1.4 and 2.0 include them.
                        if (systemInterfaceVersion.Major > 1 ||
                            (systemInterfaceVersion.Major == 1 && systemInterfaceVersion.Minor >= 4))
                        {
                            if (set.SystemCommandsCoilRange.ModbusMapping.Count > 0)
                            {
                                set.SystemCommandsCoilRange.InUse = true;
                                // System command coils start at 0 for each set that has them.
                                set.SystemCommandsCoilRange.StartAddr = 0; // do not apply rack-slot offset
                            }

                            if (set.CardCommandsCoilRange.ModbusMapping.Count > 0)
                            {
                                oneSegmentedSpace = 100;
                                segmentOffset = 100;

                                set.CardCommandsCoilRange.InUse = true;
                                // 100 coils per slot, starting at 100: rack 1 slot 1 starts at 100
                                // and rack 2 slot 3 at 16*100 + 100 = 1700.
                                set.CardCommandsCoilRange.StartAddr =
                                    (ushort)(((rackNo - 1) * registerAreaSizForDevice + (slotNo - 1)) *
                                             oneSegmentedSpace + segmentOffset);
                            }
                        }
                    }

                    //Online state ranges for all cards
                    //Should contain "NotPresent" when card is not installed
                    oneSegmentedSpace = 1;
                    segmentOffset = 43380;
                    set.OnlineStateRange.InUse = true;
                    // One register per slot from 43380, set even for empty slots: rack 2 slot 3
                    // gives 43396.
                    set.OnlineStateRange.StartAddr =
                        (ushort)(((rackNo - 1) * registerAreaSizForDevice + (slotNo - 1)) * oneSegmentedSpace +
                                 segmentOffset);

                    if (set.ModbusStructureVersionNumberRange.ModbusMapping.Count > 0)
                    {
                        set.ModbusStructureVersionNumberRange.InUse = true;
                        // A single fixed address, 43499, for each set that has such mappings.
                        set.ModbusStructureVersionNumberRange.StartAddr = 43499;
                    }

                    oneSegmentedSpace = 1;
                    segmentOffset = 43500;
                    set.CardConfigurationNumberRange.InUse = true;
                    // One register per slot from 43500, also set for empty slots: rack 2 slot 3
                    // gives 43516.
                    set.CardConfigurationNumberRange.StartAddr =
                        (ushort)(((rackNo - 1) * registerAreaSizForDevice + (slotNo - 1)) * oneSegmentedSpace +
                                 segmentOffset);

                    // From here rack 2 follows 12 slot positions, so rack 2 slot 3 now has index
                    // 14 instead of 16. Rack 1 slots 13 and 14 get no ranges below, so the blocks
                    // stay contiguous.
                    registerAreaSizForDevice = 12;
                    //Apply offsets for cards not supporting RZ (ALWAYS slot card) -> RZ-Card does not provide these ranges! 
                    if (slotNo <= 12)
                    {
                        oneSegmentedSpace = 4;
                        segmentOffset = 42000;
                        set.MainValuesUMCardRange.InUse = true;
                        // 4 registers per slot from 42000: rack 2 slot 3 gives 14*4 + 42000 =
                        // 42056, and the last slot, rack 2 slot 12, gives 42092.
                        set.MainValuesUMCardRange.StartAddr =
                            (ushort)(((rackNo - 1) * registerAreaSizForDevice + (slotNo - 1)) * oneSegmentedSpace +
                                     segmentOffset);

                        oneSegmentedSpace = 16;
                        segmentOffset = 42240;
                        set.MainValuesTPCardRange.InUse = true;
                        // 16 registers per slot from 42240, so the 24 slots fill 42240 to 42623.
                        set.MainValuesTPCardRange.StartAddr =
                            (ushort)(((rackNo - 1) * registerAreaSizForDevice + (slotNo - 1)) * oneSegmentedSpace +
                                     segmentOffset);

                        oneSegmentedSpace = 2;
                        segmentOffset = 43200;
                        set.AlarmStatesRange.InUse = true;
                        set.AlarmStatesRange.StartAddr =
                            (ushort)(((rackNo - 1) * registerAreaSizForDevice + (slotNo - 1)) * oneSegmentedSpace +
                                     segmentOffset);

                        oneSegmentedSpace = 1;
                        segmentOffset = 43320;
                        set.CokStateRange.InUse = true;
                        set.CokStateRange.StartAddr =
                            (ushort)(((rackNo - 1) * registerAreaSizForDevice + (slotNo - 1)) * oneSegmentedSpace +
                                     segmentOffset);

                        oneSegmentedSpace = 4;
                        segmentOffset = 43600;
                        set.UMCardSpeedPerChannelRange.InUse = true;
                        set.UMCardSpeedPerChannelRange.StartAddr =
                            (ushort)(((rackNo - 1) * registerAreaSizForDevice + (slotNo - 1)) * oneSegmentedSpace +
                                     segmentOffset);

                        oneSegmentedSpace = 4;
                        segmentOffset = 44000;
                        set.UMCardEddyCurrentDCVoltageDataRange.InUse = true;
                        set.UMCardEddyCurrentDCVoltageDataRange.StartAddr =
                            (ushort)(((rackNo - 1) * registerAreaSizForDevice + (slotNo - 1)) * oneSegmentedSpace +
                                     segmentOffset);

                        oneSegmentedSpace = 4;
                        segmentOffset = 44200;
                        set.UMCardSpecialValuesDataRange.InUse = true;
                        set.UMCardSpecialValuesDataRange.StartAddr =
                            (ushort)(((rackNo - 1) * registerAreaSizForDevice + (slotNo - 1)) * oneSegmentedSpace +
                                     segmentOffset);

                        oneSegmentedSpace = 40;
                        segmentOffset = 44500;
                        set.UMCardAnalysisDataRange.InUse = true;
                        // 40 registers per slot from 44500, so the 24 slots cover 44500 to 45459,
                        // below the next block at 45700.
                        set.UMCardAnalysisDataRange.StartAddr =
                            (ushort)(((rackNo - 1) * registerAreaSizForDevice + (slotNo - 1)) * oneSegmentedSpace +
                                     segmentOffset);

                        oneSegmentedSpace = 1;
                        segmentOffset = 45700;
                        set.UMCardMeasurementPhysicalQuantityDataRange.InUse = true;
                        set.UMCardMeasurementPhysicalQuantityDataRange.StartAddr =
                            (ushort)(((rackNo - 1) * registerAreaSizForDevice + (slotNo - 1)) * oneSegmentedSpace +
                                     segmentOffset);

                        oneSegmentedSpace = 1;
                        segmentOffset = 45750;
                        set.UMCardAnalysisPhysicalQuantityDataRange.InUse = true;
                        set.UMCardAnalysisPhysicalQuantityDataRange.StartAddr =
                            (ushort)(((rackNo - 1) * registerAreaSizForDevice + (slotNo - 1)) * oneSegmentedSpace +
                                     segmentOffset);
                    }

                    // A set is added for every slot, including empty ones, so the result always
                    // has 26 entries.
                    result.Add(set);
                }
            }

            return result;
        }

        /// <summary>
        /// Writes each range in use as Modbus.RG.1, Modbus.RG.2 and so on, in a fixed order within
        /// each set, one set after the other, then appends the custom ranges. The counter is
        /// shared, so the numbering has no gaps and unused ranges take no number. The write order
        /// differs from the order in which ranges are assigned above, and a range's RG number
        /// depends on how many ranges of earlier sets are in use.
        /// </summary>
        private static void WriteModbusMapping(IEnumerable<WendyModbusMappingSet> mappings, BsonDocument modbusBson, IEnumerable<ModbusRange> custom = null)
        {
            int cnt = 0;
            foreach (WendyModbusMappingSet set in mappings)
            {
                if (set.BasicCardRange.InUse)
                {
                    cnt++;
                    set.BasicCardRange.WriteToBson(modbusBson, "Modbus.RG." + cnt);
                }


                if (set.DescriptionRange.InUse)
                {
                    cnt++;
                    set.DescriptionRange.WriteToBson(modbusBson, "Modbus.RG." + cnt);
                }

                if (set.TimeDataRange1.InUse)
                {
                    cnt++;
                    set.TimeDataRange1.WriteToBson(modbusBson, "Modbus.RG." + cnt);
                }

                if (set.TimeDataRange2.InUse)
                {
                    cnt++;
                    set.TimeDataRange2.WriteToBson(modbusBson, "Modbus.RG." + cnt);
                }

                if (set.CommandRange.InUse)
                {
                    cnt++;
                    set.CommandRange.WriteToBson(modbusBson, "Modbus.RG." + cnt);
                }

                if(set.TriggerRange.InUse)
                {
                    cnt++;
                    set.TriggerRange.WriteToBson(modbusBson, "Modbus.RG." + cnt);
                }

                if (set.TriggerRangeState.InUse)
                {
                    cnt++;
                    set.TriggerRangeState.WriteToBson(modbusBson, "Modbus.RG." + cnt);
                }

                if (set.TriggerRangePretime.InUse)
                {
                    cnt++;
                    set.TriggerRangePretime.WriteToBson(modbusBson, "Modbus.RG." + cnt);
                }

                if (set.CurrentTimeRange.InUse)
                {
                    cnt++;
                    set.CurrentTimeRange.WriteToBson(modbusBson, "Modbus.RG." + cnt);
                }

                if (set.OnlineStateRange.InUse)
                {
                    cnt++;
                    set.OnlineStateRange.WriteToBson(modbusBson, "Modbus.RG." + cnt);
                }

                if (set.CardConfigurationNumberRange.InUse)
                {
                    cnt++;
                    set.CardConfigurationNumberRange.WriteToBson(modbusBson, "Modbus.RG." + cnt);
                }

                if (set.ModbusStructureVersionNumberRange.InUse)
                {
                    cnt++;
                    set.ModbusStructureVersionNumberRange.WriteToBson(modbusBson, "Modbus.RG." + cnt);
                }

                if (set.UMCardSpeedPerChannelRange.InUse)
                {
                    cnt++;
                    set.UMCardSpeedPerChannelRange.WriteToBson(modbusBson, "Modbus.RG." + cnt);
                }

                if (set.UMCardEddyCurrentDCVoltageDataRange.InUse)
                {
                    cnt++;
                    set.UMCardEddyCurrentDCVoltageDataRange.WriteToBson(modbusBson, "Modbus.RG." + cnt);
                }

                if (set.UMCardSpecialValuesDataRange.InUse)
                {
                    cnt++;
                    set.UMCardSpecialValuesDataRange.WriteToBson(modbusBson, "Modbus.RG." + cnt);
                }

                if (set.UMCardAnalysisDataRange.InUse)
                {
                    cnt++;
                    set.UMCardAnalysisDataRange.WriteToBson(modbusBson, "Modbus.RG." + cnt);
                }

                if (set.MainValuesUMCardRange.InUse)
                {
                    cnt++;
                    set.MainValuesUMCardRange.WriteToBson(modbusBson, "Modbus.RG." + cnt);
                }

                if (set.UMCardMeasurementPhysicalQuantityDataRange.InUse)
                {
                    cnt++;
                    set.UMCardMeasurementPhysicalQuantityDataRange.WriteToBson(modbusBson, "Modbus.RG." + cnt);
                }

                if (set.UMCardAnalysisPhysicalQuantityDataRange.InUse)
                {
                    cnt++;
                    set.UMCardAnalysisPhysicalQuantityDataRange.WriteToBson(modbusBson, "Modbus.RG." + cnt);
                }

                if (set.MainValuesTPCardRange.InUse)
                {
                    cnt++;
                    set.MainValuesTPCardRange.WriteToBson(modbusBson, "Modbus.RG." + cnt);
                }

                if (set.AlarmStatesRange.InUse)
                {
                    cnt++;
                    set.AlarmStatesRange.WriteToBson(modbusBson, "Modbus.RG." + cnt);
                }

                if (set.CokStateRange.InUse)
                {
                    cnt++;
                    set.CokStateRange.WriteToBson(modbusBson, "Modbus.RG." + cnt);
                }

                if (set.SoftwareInputRange.InUse)
                {
                    cnt++;
                    set.SoftwareInputRange.WriteToBson(modbusBson, "Modbus.RG." + cnt);
                }

                if (set.CardCommandsCoilRange.InUse)
                {
                    cnt++;
                    set.CardCommandsCoilRange.WriteToBson(modbusBson, "Modbus.RG." + cnt);
                }

                if (set.SystemCommandsCoilRange.InUse)
                {
                    cnt++;
                    set.SystemCommandsCoilRange.WriteToBson(modbusBson, "Modbus.RG." + cnt);
                }

                if (set.RebootComCardLeftRange.InUse)
                {
                    cnt++;
                    set.RebootComCardLeftRange.WriteToBson(modbusBson, "Modbus.RG." + cnt);
                }

                if (set.RebootComCardRightRange.InUse)
                {
                    cnt++;
                    set.RebootComCardRightRange.WriteToBson(modbusBson, "Modbus.RG." + cnt);
                }
            }

            //write custom modbus mappings, which are defined by user
            if (custom != null)
            {
                foreach (var range in custom)
                {
                    cnt++;
                    range.WriteToBson(modbusBson, "Modbus.RG." + cnt);
                }
            }
        }

        /// <summary>
        /// Fills both documents from the running configuration: first the hash table in statusBson,
        /// then the Modbus ranges chosen by the profile name. Without a configuration document both
        /// are left untouched.
        /// </summary>
        private void CreateModbusMapping(BsonDocument modbusBson, BsonDocument statusBson)
        {
            if (Log.IsDebugEnabled)
            {
                Log.DebugFormat(">{0}", System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            // Service or RunningConfig being null also leaves bDoc null and skips all mapping
            // work.
            BsonDocument bDoc = Service?.RunningConfig?.ConfigBson;
            if (bDoc != null)
            {
                //allBobBaseDevices are fetched here from system -> there is a smaller chance that switching of boards
                //between communication / service tool startup does not lead to gui related null reference exceptions
                var allBobBaseDevice = Service.System.GetAllDevice().OfType<WendyBaseDevice>();

                //Hashes are checked against system -> thats why this thing should be done here
                UpdateHashMapping(allBobBaseDevice, statusBson,
                    bDoc.GetElementValueOrFallback<string>("Modbus.UserConfiguration.ChkSum", "NotFound"));

                // Defaults to empty lists, so a profile name other than the two handled below
                // writes no ranges at all.
                var modbusMappings = new List<WendyModbusMappingSet>();
                IEnumerable<ModbusRange> modbusRanges = new List<ModbusRange>();

                var profileName = bDoc.GetElementValueOrFallback<string>("Info.Profile.Name", "NotFound");

                // The swap setting decides where the shared and time blocks sit; see the static
                // CreateModbusMapping.
                bool swapRegisterRanges = ModbusHoldingRegisterViewModel.GetSwapHoldingRegisterRangesEnabled(Service
                    ?.RunningConfig?.ConfigContainer);

                //do not allow multiple profiles
                switch (profileName)
                {
                    case "FreeAssignableModbusProfile":
                        // For this profile the static layout is built first and then stripped
                        // down.
                        modbusMappings = CreateModbusMapping(allBobBaseDevice.ToList(), Service.System.InterfaceVersion, swapRegisterRanges)
                            .ToList();

                        // Selects the set's properties whose declared type can hold a ModbusRange.
                        // The as-cast below skips any whose value is not one.
                        var modbusRangeProperty =
                            typeof(WendyModbusMappingSet)
                                .GetProperties()
                                .Where(x => x.PropertyType.IsAssignableFrom(typeof(ModbusRange)));

                        //Avoid duplicate mappings, clear everything expect static maps on dynamic call
                        foreach (var mapping in modbusMappings)
                        {
                            foreach (var rangeProp in modbusRangeProperty)
                            {
                                var modbusRange = rangeProp.GetValue(mapping) as ModbusRange;
                                // Only ranges with Registertype 3 or 4 keep their mappings. All
                                // others are emptied and marked unused, so WriteModbusMapping
                                // skips them and the user configuration supplies the rest through
                                // the custom range.
                                if (modbusRange != null && modbusRange.Registertype != 3 && modbusRange.Registertype != 4)
                                {
                                    modbusRange.ModbusMapping.Clear();
                                    modbusRange.InUse = false;
                                }
                            }
                        }

                        // Both profiles append the user-defined range. The service is passed as
                        // state provider, so its state becomes Busy and may turn to Error.
                        modbusRanges = CreateDynamicModbusMappings(Service.RunningConfig.ConfigBson, allBobBaseDevice,
                            Service);
                        break;
                    case "ModbusServiceProfile":
                        modbusMappings = CreateModbusMapping(allBobBaseDevice.ToList(), Service.System.InterfaceVersion, swapRegisterRanges)
                            .ToList();
                        modbusRanges = CreateDynamicModbusMappings(Service.RunningConfig.ConfigBson, allBobBaseDevice,
                            Service);
                        break;
                }

                // Ranges from both sources are numbered together into modbusBson.
                WriteModbusMapping(modbusMappings, modbusBson, modbusRanges);
            }

            if (Log.IsDebugEnabled)
            {
                Log.Debug("<" + System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }
    }
}
