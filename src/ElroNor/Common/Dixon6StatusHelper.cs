/*
 * Builds GUI notification entries in a BSON document and binds each warning state to a data source
 * that reads bits of the system status block or the simulation status block.
 * WriteNotificationFlags takes one of three paths. Without a function list it writes only the
 * plain bypass warnings. For a temporary process card it writes the simulation warning and then
 * per-channel bypass entries. Otherwise it writes the simulation warning and then extended bypass
 * entries, handing the per-channel entries to StatusHelper. The index helpers turn a zero-based
 * simulation index into a mask word and a bit, and the value helper turns a one-based index into a
 * reader of one float in the same component.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DravaRia.AtgCommunication;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using BsonParser;
using DixonProfileModule.ProfileDixon;
using WendyProfileModule;
using System.Linq.Expressions;
using BsonDocument = BsonParser.BsonDocument;
using DixonProfileModule.Common;

namespace ElroNor.Common
{
    public static class Dixon6StatusHelper
    {
        /// <summary>
        /// Shared constant holder; its BYPASS and BYPASS_CH1 to BYPASS_CH4 members supply the masks
        /// applied to the _SystemStatus word.
        /// </summary>
        private static readonly SystemStateConst ssc = new SystemStateConst();

        /// <summary>
        /// Simulation status address read by all mask-based sources in this class; built once and
        /// reused by every call.
        /// </summary>
        private static readonly BlockAddress _baSimState = new BlockAddress(BlockAddress.COMPONENT_SIMULATION_STATUS, 1, 0);

        /// <summary>
        /// Taken once at type initialization from a default SimulationStatusExt;
        /// GetSimulationModeValueSource uses it as the highest valid one-based index.
        /// </summary>
        private static readonly int SimulationStatusValueCount = new SimulationStatusExt().Value.Length;

        #region for GUI
        /// <summary>
        /// Writes the notification flags.
        /// </summary>
        /// <param name="bson">The BSON.</param>
        /// <param name="_ba_systemState">State of the _ba_system.</param>
        /// <param name="allAvailableFunctions">The available functions; if null, only the bypass flags are written.</param>
        /// <param name="forTempProcCard">if set to <c>true</c> [for temporary process card].</param>
        public static void WriteNotificationFlags(BsonDocument bson, BlockAddress _ba_systemState,
                        List<DixonMonitorFunctionProperty> allAvailableFunctions = null, bool forTempProcCard = false)
        {
            // All bypass sources read the same _SystemStatus word of the given block and differ
            // only in the mask, so one word carries the general flag and the per-channel flags.
            BlockDataSource bds_IsBypassEnabled = BlockDataSourceHelper
                                 .CreateBlockDataSource<SystemStatus, uint>(_ba_systemState, blk => blk._SystemStatus, 4, ssc.BYPASS);


            //TRG1
            BlockDataSource bds_IsBypassTrg1Enabled = BlockDataSourceHelper
                                .CreateBlockDataSource<SystemStatus, uint>(_ba_systemState, blk => blk._SystemStatus,
                                    4, ssc.BYPASS_CH1);

            //TRG2
            BlockDataSource bds_IsBypassTrg2Enabled = BlockDataSourceHelper
                                .CreateBlockDataSource<SystemStatus, uint>(_ba_systemState, blk => blk._SystemStatus,
                                    4, ssc.BYPASS_CH2);


            //simulation is active
            BlockDataSource bds_IsSimMode0Active = BlockDataSourceHelper.CreateBlockDataSource<SimulationStatusExt, uint>(_baSimState,
                                                                     blk => blk._ActiveMaskSimMode[0], 4, uint.MaxValue);
            // Both simulation sources use uint.MaxValue as the mask, which covers all 32 bits of
            // words 0 and 1 of _ActiveMaskSimMode, i.e. the simulation indices 0-31 and 32-63
            // under the mapping of GetSimulationOfIndexIsActiveBds.
            BlockDataSource bds_IsSimMode1Active = BlockDataSourceHelper.CreateBlockDataSource<SimulationStatusExt, uint>(_baSimState,
                                                                     blk => blk._ActiveMaskSimMode[1], 4, uint.MaxValue);
            #region write notificationFlags
            // Without a function list, only the three fixed bypass warnings are written, each with
            // order 100, and the method returns before any SimStatus entry is written.
            if (allAvailableFunctions == null)
            {
                bson.SetElement(string.Format("GUI.Notification.Warning.{0}.State.{1}.State", "Bypass", 1) + ".DS",
                    bds_IsBypassEnabled);
                bson.SetElement(string.Format("GUI.Notification.Warning.{0}.Text", "Bypass") + ".TT",
                    "lblBypassEnabledMessage");
                bson.SetElement(string.Format("GUI.Notification.Warning.{0}.Order", "Bypass") + ".C", 100);

                //TRG1
                bson.SetElement(string.Format("GUI.Notification.Warning.{0}.State.{1}.State", "Bypass1", 1) + ".DS",
                    bds_IsBypassTrg1Enabled);
                bson.SetElement(string.Format("GUI.Notification.Warning.{0}.Text", "Bypass1") + ".TT",
                    "lblBypassDo_To_EnabledMessageDi");
                // Bypass1 and Bypass2 share one text key and differ only in their TTP0 to TTP2
                // values: 1, 2, 3 here and 4, 5, 6 for Bypass2.
                bson.SetElement(string.Format("GUI.Notification.Warning.{0}.Text", "Bypass1") + ".TTP0", "1");
                bson.SetElement(string.Format("GUI.Notification.Warning.{0}.Text", "Bypass1") + ".TTP1", "2");
                bson.SetElement(string.Format("GUI.Notification.Warning.{0}.Text", "Bypass1") + ".TTP2", "3");
                bson.SetElement(string.Format("GUI.Notification.Warning.{0}.Order", "Bypass1") + ".C", 100);

                bson.SetElement(string.Format("GUI.Notification.Warning.{0}.State.{1}.State", "Bypass2", 1) + ".DS",
                    bds_IsBypassTrg2Enabled);
                bson.SetElement(string.Format("GUI.Notification.Warning.{0}.Text", "Bypass2") + ".TT",
                    "lblBypassDo_To_EnabledMessageDi");
                bson.SetElement(string.Format("GUI.Notification.Warning.{0}.Text", "Bypass2") + ".TTP0", "4");
                bson.SetElement(string.Format("GUI.Notification.Warning.{0}.Text", "Bypass2") + ".TTP1", "5");
                bson.SetElement(string.Format("GUI.Notification.Warning.{0}.Text", "Bypass2") + ".TTP2", "6");
                bson.SetElement(string.Format("GUI.Notification.Warning.{0}.Order", "Bypass2") + ".C", 100);
                return;
            }

            // With a function list, the simulation warning is bound to two sources: DS watches
            // mask word 0 and DS2 watches mask word 1, so together they span the first 64
            // simulation indices.
            bson.SetElement(
                string.Format("GUI.Notification.Warning.{0}.State.{1}.State", "SimStatus", 1) + ".DS",
                bds_IsSimMode0Active);

            bson.SetElement(
                string.Format("GUI.Notification.Warning.{0}.State.{1}.State", "SimStatus", 1) + ".DS2",
                bds_IsSimMode1Active);

            bson.SetElement(
                string.Format("GUI.Notification.Warning.{0}.State.{1}.State", "SimStatus", 1) + ".LF", (byte)2);

            bson.SetElement(string.Format("GUI.Notification.Warning.{0}.Text", "SimStatus") + ".TT",
                "lblSimulationIsActive");
            bson.SetElement(string.Format("GUI.Notification.Warning.{0}.Order", "SimStatus") + ".C", 400);
            #endregion

            BlockDataSource bds_IsBypassTrg3Enabled, bds_IsBypassTrg4Enabled;
            // For a temporary process card, the four channel bypass flags go to
            // StatusHelper.AddTPChannelBypass with channel numbers 1 to 4, and the extended bypass
            // section is skipped.
            if (forTempProcCard)
            {
                bds_IsBypassTrg3Enabled = BlockDataSourceHelper
                                .CreateBlockDataSource<SystemStatus, uint>(_ba_systemState, blk => blk._SystemStatus,
                                    4, ssc.BYPASS_CH3);
                bds_IsBypassTrg4Enabled = BlockDataSourceHelper
                                .CreateBlockDataSource<SystemStatus, uint>(_ba_systemState, blk => blk._SystemStatus,
                                    4, ssc.BYPASS_CH4);
                StatusHelper.AddTPChannelBypass(1, bds_IsBypassTrg1Enabled, allAvailableFunctions, bson);
                StatusHelper.AddTPChannelBypass(2, bds_IsBypassTrg2Enabled, allAvailableFunctions, bson);
                StatusHelper.AddTPChannelBypass(3, bds_IsBypassTrg3Enabled, allAvailableFunctions, bson);
                StatusHelper.AddTPChannelBypass(4, bds_IsBypassTrg4Enabled, allAvailableFunctions, bson);
                return;
            }

            #region extended bypass
            //extended bypass

            SimulationModeItem simItem;
            // Both are reassigned for each trigger before use, so values from one trigger never
            // reach the call for the next.
            BlockDataSource bds_SwSelected = null, bds_SimEnabled = null;
            //Trigger 1
            var trg1 = allAvailableFunctions.Find(x => x.FunctionId == FunctionId.BYPASS);
            // Find returns the first function with that id. A missing function, or one without a
            // SimItem, leaves this trigger out without error.
            if (trg1 != null)
            {
                simItem = trg1.SimItem;
                if (simItem != null)
                {
                    // SimItem.Index is one-based, but the mask helpers take a zero-based index:
                    // Index 3 becomes 2, which is bit 2 (mask 0x4) of mask word 0.
                    int i = simItem.Index - 1;
                    bds_SwSelected = GetSoftwareSwitchOfIndexIsActiveBds(i);
                    bds_SimEnabled = GetSimulationOfIndexIsActiveBds(i);
                    //simItem.InputChannelNames may be either "D1, D2 ..." or "DI 1, DI2, ...
                    //if its name starts with DI, then its for DI, otherwise its for Modbus
                    DiOrModbus diOrModbus = simItem.InputChannelNames.FirstOrDefault()?.StartsWith("DI") == true ? DiOrModbus.DI : DiOrModbus.MODBUS;

                    // An empty InputChannelNames makes FirstOrDefault return null, so the
                    // comparison with true fails and MODBUS is chosen. Slot 0 pairs the BYPASS
                    // function with the general bypass flag.
                    StatusHelper.WriteExtendedBypassFunction(bson, 0, bds_IsBypassEnabled, bds_SwSelected, bds_SimEnabled, diOrModbus);
                }
            }


            //trigger 2
            var trg2 = allAvailableFunctions.Find(x => x.FunctionId == FunctionId.BYPASS_CH1);
            if (trg2 != null)
            {
                simItem = trg2.SimItem;
                if (simItem != null)
                {
                    int i = simItem.Index - 1;
                    bds_SwSelected = GetSoftwareSwitchOfIndexIsActiveBds(i);
                    bds_SimEnabled = GetSimulationOfIndexIsActiveBds(i);
                    //simItem.InputChannelNames may be either "D1, D2 ..." or "DI 1, DI2, "
                    //if its name starts with DI, then its for DI, otherwise its for Modbus
                    DiOrModbus diOrModbus = simItem.InputChannelNames.FirstOrDefault()?.StartsWith("DI") == true ? DiOrModbus.DI : DiOrModbus.MODBUS;
                    // Slot 1 pairs BYPASS_CH1 with the channel 1 flag, and slot 2 below pairs
                    // BYPASS_CH2 with the channel 2 flag, matching Bypass1 and Bypass2 of the
                    // plain path.
                    StatusHelper.WriteExtendedBypassFunction(bson, 1, bds_IsBypassTrg1Enabled, bds_SwSelected, bds_SimEnabled, diOrModbus);
                }
            }

            //trigger 3
            var trg3 = allAvailableFunctions.Find(x => x.FunctionId == FunctionId.BYPASS_CH2);
            if (trg3 != null)
            {
                simItem = trg3.SimItem;
                if (simItem != null)
                {
                    int i = simItem.Index - 1;
                    bds_SwSelected = GetSoftwareSwitchOfIndexIsActiveBds(i);
                    bds_SimEnabled = GetSimulationOfIndexIsActiveBds(i);
                    //simItem.InputChannelNames may be either "D1, D2 ..." or "DI 1, DI2, "
                    //if its name starts with DI, then its for DI, otherwise its for Modbus
                    DiOrModbus diOrModbus = simItem.InputChannelNames.FirstOrDefault()?.StartsWith("DI") == true ? DiOrModbus.DI : DiOrModbus.MODBUS;
                    StatusHelper.WriteExtendedBypassFunction(bson, 2, bds_IsBypassTrg2Enabled, bds_SwSelected, bds_SimEnabled, diOrModbus);
                }
            }

            #endregion

        }

        /// <summary>
        /// Gets a Boolean which tells whether the simulation mode with the given 
        /// index is active (index  : [0..Dixon6StatusHelper.SimulationStatusValueCount - 1] 
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns>BlockValueSource</returns>
        public static BlockDataSource GetSimulationOfIndexIsActiveBds(int index)
        {
            // The % operator binds tighter than <<, so the shift is index % 32 and the word is
            // index / 32. Index 37 gives word 1 and mask 0x20; index 31 gives 1 << 31, which
            // becomes 0x80000000 after the cast to uint.
            uint selectionMask = (uint)(1 << index % 32);
            return BlockDataSourceHelper.CreateBlockDataSource<SimulationStatusExt, uint>(_baSimState,
                            blk => blk._ActiveMaskSimMode[index / 32], 4, selectionMask);
        }

        /// <summary>
        /// Uses the same word and bit mapping as GetSimulationOfIndexIsActiveBds, but on
        /// _ActiveMaskSoftwareSwitch; WriteNotificationFlags passes both helpers the same
        /// zero-based index.
        /// </summary>
        private static BlockDataSource GetSoftwareSwitchOfIndexIsActiveBds(int index)
        {
            uint selectionMask = (uint)(1 << index % 32);
            return BlockDataSourceHelper.CreateBlockDataSource<SimulationStatusExt, uint>(_baSimState,
                            blk => blk._ActiveMaskSoftwareSwitch[index / 32], 4, selectionMask);
        }


        /// <summary>
        /// Gets a BlockValueSource showing the value of the simulation with the given 
        /// index  (index  : [1..Dixon6StatusHelper.SimulationStatusValueCount] 
        /// </summary>
        /// <param name="simItem">Description of simulation mode item</param>
        /// <returns></returns>
        public static BlockDataSource GetSimulationModeValueSource(SimulationModeItem simItem)
        {
            int index = 0;
            // Indices out of range fall back to the first value instead of failing: Index 1 reads
            // _Value[0], Index equal to SimulationStatusValueCount reads the last entry, and Index
            // 0 or a negative one also reads _Value[0].
            if (simItem.Index > 0 && simItem.Index <= SimulationStatusValueCount)
                index = simItem.Index - 1;
            var _ba = new BlockAddress(BlockAddress.COMPONENT_SIMULATION_STATUS, 1, 0);
            // Unlike the mask helpers, this source has no mask and yields the float at that
            // position. simItem must not be null, since its Index is read directly.
            return BlockDataSourceHelper.CreateBlockDataSource<SimulationStatusExt, float>(_ba, s => s._Value[index]);
        }
        #endregion
    }
}
