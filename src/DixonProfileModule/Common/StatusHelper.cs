/*
 * Builds GUI metadata for a card's status and notification views by writing dotted-path keys into
 * a caller-supplied BsonDocument. Each key pairs a label key, colour, order or a BlockDataSource.
 * The data sources read fields of SystemStatus, SimulationStatus or ServiceGlobal blocks, often
 * narrowed by a bit mask from SystemStateConst or DigitalOutStateConst.
 * WriteStatusMetaDataToContainer composes card info, the service fields from WriteServiceData,
 * card health, bypass flags and LEDs. WriteNotificationFlags picks between fixed, per-channel and
 * extended bypass warnings based on the available functions, delegating to AddTPChannelBypass or
 * WriteExtendedBypassFunction. The class holds no mutable state, so the methods depend on each
 * other only through the key names they share.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DravaRia.AtgCommunication;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using GenericUIModule.WidgetDescription;
using BsonParser;
using DixonProfileModule.ProfileDixon;
using WendyProfileModule.BasicMetaData;

namespace DixonProfileModule.Common
{
    /// <summary>
    /// Every method writes into the document it is given: keys ending in .TT receive label keys, .C
    /// receives constants, .DS receives BlockDataSource objects, and .TTP plus a digit receives
    /// text parameters for the preceding label.
    /// </summary>
    public static class StatusHelper
    {
        /// <summary>
        /// Shared mask provider for WriteNotificationFlags and the bypass-affects helpers;
        /// WriteStatusMetaDataToContainer builds its own local SystemStateConst instead.
        /// </summary>
        private static readonly SystemStateConst ssc = new SystemStateConst();

        //Hardware, Software and Temperature, MetaData Container
        public static void WriteStatusMetaDataToContainer(BsonDocument bson, BlockAddress _ba_systemState, List<DixonMonitorFunctionProperty> allAvailableFunctions = null, bool forTempProcCard = false)
        {
            // Reused for the card health widget and then the global flags widget, so each block
            // must assign it before its first SetElement.
            string path = "";

            // Hardware
            SystemStateConst systemStateConst = new SystemStateConst();
            // Card info and the service widget go in before the card health widget; the service
            // widget reuses WriteServiceData with the global prefix and the GLOBAL_SERVICE order.
            CardInfoMetaData.WriteToContainer(bson);

            //Service
            WriteServiceData(bson, "GUI.Global.Service", UIMetaDataOrder.GLOBAL_SERVICE);

            //Card Health
            BlockDataSource bdsHasError = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_systemState, blk => blk._SystemStatus, 4, systemStateConst.SW_ERR | systemStateConst.HW_ERR | systemStateConst.STATUS_NOT_OPERATIONAL | systemStateConst.TEMP_SHUTDOWN);
            BlockDataSource bdsSWHasError = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_systemState, blk => blk._SystemStatus, 4, systemStateConst.SW_ERR);
            BlockDataSource bdsNotOperational = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_systemState, blk => blk._SystemStatus, 4, systemStateConst.STATUS_NOT_OPERATIONAL);
            BlockDataSource bdsHWHasError = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_systemState, blk => blk._SystemStatus, 4, systemStateConst.HW_ERR);
            BlockDataSource bdsTempShutdown = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_systemState, blk => blk._SystemStatus, 4, systemStateConst.TEMP_SHUTDOWN);
            BlockDataSource bdsTempAlarm = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_systemState, blk => blk._SystemStatus, 4, systemStateConst.TEMP_ALARM);

            // FlagsExt widget: each numbered flag has a name plus up to three states (LOW, MEDIUM,
            // HIGH), and each state has its own source and colour.
            path = "GUI.Global.CardHealth";
            bson.SetElement(path + ".UIType.Name.C", "FlagsExt");
            bson.SetElement(path + ".UIType.Version.C", 1);
            bson.SetElement(path + ".UIPriority.C", 1);
            bson.SetElement(path + ".UIOrder.C", UIMetaDataOrder.CARD_HEALTH);
            bson.SetElement(path + ".Name.TT", "lblCardHealth");

            // Software flag: LOW ("Danger") is bound to the combined error mask, MEDIUM
            // ("Warning") only to the software-error bit.
            string flag = "1";
            bson.SetElement(path + UIMetaDataFlagsExtWidgetPaths.FLAG_NAME(flag) + ".TT", "lblSoftware");
            bson.SetElement(path + UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_DSRC(flag, CardHealthFlagsState.LOW) + ".DS", bdsHasError);
            bson.SetElement(path + UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_COLOR(flag, CardHealthFlagsState.LOW) + ".C", "Danger");
            bson.SetElement(path + UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_DSRC(flag, CardHealthFlagsState.MEDIUM) + ".DS", bdsSWHasError);
            bson.SetElement(path + UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_COLOR(flag, CardHealthFlagsState.MEDIUM) + ".C", "Warning");
            // The HIGH state is written under .C with the constant true rather than under .DS, so
            // it needs no block read; it carries the "Ok" colour.
            bson.SetElement(path + UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_DSRC(flag, CardHealthFlagsState.HIGH) + ".C", true);
            bson.SetElement(path + UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_COLOR(flag, CardHealthFlagsState.HIGH) + ".C", "Ok");

            // The hardware flag has no MEDIUM state; only the not-operational bit feeds its
            // "Danger" state.
            flag = "2";
            bson.SetElement(path + UIMetaDataFlagsExtWidgetPaths.FLAG_NAME(flag) + ".TT", "lblHardware");
            bson.SetElement(path + UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_DSRC(flag, CardHealthFlagsState.LOW) + ".DS", bdsNotOperational);
            bson.SetElement(path + UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_COLOR(flag, CardHealthFlagsState.LOW) + ".C", "Danger");
            bson.SetElement(path + UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_DSRC(flag, CardHealthFlagsState.HIGH) + ".C", true);
            bson.SetElement(path + UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_COLOR(flag, CardHealthFlagsState.HIGH) + ".C", "Ok");

            // Temperature flag: the shutdown bit drives "Danger" and the alarm bit drives
            // "Warning", with the same constant-true "Ok" state as the other two flags.
            flag = "3";
            bson.SetElement(path + UIMetaDataFlagsExtWidgetPaths.FLAG_NAME(flag) + ".TT", "lblTemperature");
            bson.SetElement(path + UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_DSRC(flag, CardHealthFlagsState.LOW) + ".DS", bdsTempShutdown);
            bson.SetElement(path + UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_COLOR(flag, CardHealthFlagsState.LOW) + ".C", "Danger");
            bson.SetElement(path + UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_DSRC(flag, CardHealthFlagsState.MEDIUM) + ".DS", bdsTempAlarm);
            bson.SetElement(path + UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_COLOR(flag, CardHealthFlagsState.MEDIUM) + ".C", "Warning");
            bson.SetElement(path + UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_DSRC(flag, CardHealthFlagsState.HIGH) + ".C", true);
            bson.SetElement(path + UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_COLOR(flag, CardHealthFlagsState.HIGH) + ".C", "Ok");

            // Bypass
            path = "GUI.Global.GlobalFlags";
            // The global flags use the plain Flags widget, whose flags carry a single state source
            // with true/false colours instead of the three-state layout above.
            var widgetOrder = GuiWidgetOrder.GLOBAL_FLAGS;
            UIMetaDataFlagsWidgetPaths.SetUiWidget(bson, path, 1, widgetOrder, "lblGlobal", null, null, null, null);

            BlockDataSource bdsBypass0;
            // A null list or a list without a BYPASS function falls into the else branch. When
            // BYPASS is present, a single flag watches the general bypass bit together with all
            // four channel bits.
            if (allAvailableFunctions != null && allAvailableFunctions.Any(x => x.FunctionId == FunctionId.BYPASS))
            {
                bdsBypass0 = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_systemState, blk => blk._SystemStatus, 4, systemStateConst.BYPASS | systemStateConst.BYPASS_CH1 | systemStateConst.BYPASS_CH2 | systemStateConst.BYPASS_CH3 | systemStateConst.BYPASS_CH4);

                bson.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_NAME("1") + ".TT", "lblBypass");
                bson.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR("1") + ".C", "Blue");
                bson.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR("1") + ".C", "Gray");
                bson.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_STATE("1") + ".DS", bdsBypass0);
            }
            else
            {
                string bypass1Name;
                string bypass2Name;
                // The two spellings ("CH" for temp-proc cards, "Ch" otherwise) are distinct label
                // keys, so changing the case changes which label is looked up.
                if (forTempProcCard)
                {
                    bypass1Name = "lblBypassCH1";
                    bypass2Name = "lblBypassCH2";
                }
                else
                {
                    bypass1Name = "lblBypassCh1";
                    bypass2Name = "lblBypassCh2";
                }
                BlockDataSource bdsBypass1 = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_systemState, blk => blk._SystemStatus, 4, systemStateConst.BYPASS_CH1);
                bson.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_NAME("1") + ".TT", bypass1Name);
                bson.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR("1") + ".C", "Blue");
                bson.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR("1") + ".C", "Gray");
                bson.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_STATE("1") + ".DS", bdsBypass1);

                BlockDataSource bdsBypass2 = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_systemState, blk => blk._SystemStatus, 4, systemStateConst.BYPASS_CH2);
                bson.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_NAME("2") + ".TT", bypass2Name);
                bson.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR("2") + ".C", "Blue");
                bson.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR("2") + ".C", "Gray");
                bson.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_STATE("2") + ".DS", bdsBypass2);

                // Only temp-proc cards get flags 3 and 4; on other cards the widget ends with two
                // channel flags.
                if (forTempProcCard)
                {
                    BlockDataSource bdsBypass3 = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_systemState, blk => blk._SystemStatus, 4, systemStateConst.BYPASS_CH3);
                    bson.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_NAME("3") + ".TT", "lblBypassCH3");
                    bson.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR("3") + ".C", "Blue");
                    bson.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR("3") + ".C", "Gray");
                    bson.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_STATE("3") + ".DS", bdsBypass3);

                    BlockDataSource bdsBypass4 = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_systemState, blk => blk._SystemStatus, 4, systemStateConst.BYPASS_CH4);
                    bson.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_NAME("4") + ".TT", "lblBypassCH4");
                    bson.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR("4") + ".C", "Blue");
                    bson.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR("4") + ".C", "Gray");
                    bson.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_STATE("4") + ".DS", bdsBypass4);
                }
            }

            // LEDs
            var bdsled1 = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(_ba_systemState, blk => blk._DisplayStatus[0], 2);
            var bdsled2 = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(_ba_systemState, blk => blk._DisplayStatus[1], 2);
            var bdsled3 = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(_ba_systemState, blk => blk._DisplayStatus[2], 2);
            var bdsled4 = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(_ba_systemState, blk => blk._DisplayStatus[3], 2);
            var bdsled5 = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(_ba_systemState, blk => blk._DisplayStatus[4], 2);
            var bdsled6 = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(_ba_systemState, blk => blk._DisplayStatus[5], 2);

            bson.SetElement("GUI.Leds.1.DS", bdsled1);
            bson.SetElement("GUI.Leds.2.DS", bdsled2);
            bson.SetElement("GUI.Leds.3.DS", bdsled3);
            bson.SetElement("GUI.Leds.4.DS", bdsled4);
            bson.SetElement("GUI.Leds.5.DS", bdsled5);
            bson.SetElement("GUI.Leds.6.DS", bdsled6);
        }

        /// <summary>
        /// Writes the bypass and simulation warnings. A null function list gives three fixed bypass
        /// warnings. A temp-proc card gives the simulation warning plus four channel warnings via
        /// AddTPChannelBypass. Any other card gives the simulation warning plus extended entries
        /// for BYPASS, BYPASS_CH1 and BYPASS_CH2 when those functions have a SimItem.
        /// </summary>
        public static void WriteNotificationFlags(BsonDocument bson, BlockAddress _ba_systemState,
            List<DixonMonitorFunctionProperty> allAvailableFunctions = null, bool forTempProcCard = false)
        {
            // These three sources are built before the branch because the null path, the temp-proc
            // path and the extended path each use some of them.
            BlockDataSource bdsBypass = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_systemState, blk => blk._SystemStatus, 4, ssc.BYPASS);
            BlockDataSource bdsBypassCh1 = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_systemState, blk => blk._SystemStatus, 4, ssc.BYPASS_CH1);
            BlockDataSource bdsBypassCh2 = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_systemState, blk => blk._SystemStatus, 4, ssc.BYPASS_CH2);

            // To keep compability with old Hardware (only CH1 and CH2)
            BlockDataSource bdsSimStatus = BlockDataSourceHelper.CreateBlockDataSource<SimulationStatus, uint>(
                new BlockAddress(54, 1, 0), blk => blk._ActiveMaskSimMode,
                4, 0xFFFFFFFF
                );

            // The early return skips the SimStatus warning as well as all per-function entries.
            if (allAvailableFunctions == null)
            {
                bson.SetElement(string.Format("GUI.Notification.Warning.{0}.State.{1}.State", "Bypass", 1) + ".DS", bdsBypass);
                bson.SetElement(string.Format("GUI.Notification.Warning.{0}.Text", "Bypass") + ".TT", "lblBypassEnabledMessage");
                bson.SetElement(string.Format("GUI.Notification.Warning.{0}.Order", "Bypass") + ".C", 100);

                // The Bypass1 and Bypass2 warnings share one label and differ only in their
                // parameters, "1","2","3" versus "4","5","6"; these are the same parameter sets
                // that WriteSimpleBypassFunction uses for channels 1 and 2.
                bson.SetElement(string.Format("GUI.Notification.Warning.{0}.State.{1}.State", "Bypass1", 1) + ".DS", bdsBypassCh1);
                bson.SetElement(string.Format("GUI.Notification.Warning.{0}.Text", "Bypass1") + ".TT", "lblBypassDo_To_EnabledMessageDi");
                bson.SetElement(string.Format("GUI.Notification.Warning.{0}.Text", "Bypass1") + ".TTP0", "1");
                bson.SetElement(string.Format("GUI.Notification.Warning.{0}.Text", "Bypass1") + ".TTP1", "2");
                bson.SetElement(string.Format("GUI.Notification.Warning.{0}.Text", "Bypass1") + ".TTP2", "3");
                bson.SetElement(string.Format("GUI.Notification.Warning.{0}.Order", "Bypass1") + ".C", 100);

                bson.SetElement(string.Format("GUI.Notification.Warning.{0}.State.{1}.State", "Bypass2", 1) + ".DS", bdsBypassCh2);
                bson.SetElement(string.Format("GUI.Notification.Warning.{0}.Text", "Bypass2") + ".TT", "lblBypassDo_To_EnabledMessageDi");
                bson.SetElement(string.Format("GUI.Notification.Warning.{0}.Text", "Bypass2") + ".TTP0", "4");
                bson.SetElement(string.Format("GUI.Notification.Warning.{0}.Text", "Bypass2") + ".TTP1", "5");
                bson.SetElement(string.Format("GUI.Notification.Warning.{0}.Text", "Bypass2") + ".TTP2", "6");
                bson.SetElement(string.Format("GUI.Notification.Warning.{0}.Order", "Bypass2") + ".C", 100);

                return;
            }

            // With the mask 0xFFFFFFFF, this source covers all 32 bits of _ActiveMaskSimMode
            // instead of a single channel. Its order of 400 differs from the 100 used by the
            // bypass warnings.
            bson.SetElement(string.Format("GUI.Notification.Warning.{0}.State.{1}.State", "SimStatus", 1) + ".DS", bdsSimStatus);
            bson.SetElement(string.Format("GUI.Notification.Warning.{0}.Text", "SimStatus") + ".TT", "lblSimulationIsActive");
            bson.SetElement(string.Format("GUI.Notification.Warning.{0}.Order", "SimStatus") + ".C", 400);

            // This return keeps temp-proc cards from also receiving the extended switch/sim
            // entries below.
            if (forTempProcCard)
            {
                BlockDataSource bdsBypassCh3 = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_systemState, blk => blk._SystemStatus, 4, ssc.BYPASS_CH3);
                BlockDataSource bdsBypassCh4 = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_systemState, blk => blk._SystemStatus, 4, ssc.BYPASS_CH4);

                AddTPChannelBypass(1, bdsBypassCh1, allAvailableFunctions, bson);
                AddTPChannelBypass(2, bdsBypassCh2, allAvailableFunctions, bson);
                AddTPChannelBypass(3, bdsBypassCh3, allAvailableFunctions, bson);
                AddTPChannelBypass(4, bdsBypassCh4, allAvailableFunctions, bson);

                return;
            }

            // Both variables are assigned again inside each of the three blocks before they are
            // passed on, so no source leaks from one channel into the next.
            BlockDataSource switchBDS = null;
            BlockDataSource simBDS = null;

            //Pin 9 bypass
            var bypass0 = allAvailableFunctions.Where(x => x.FunctionId == FunctionId.BYPASS).ToList().FirstOrDefault();
            if (bypass0 != null)
            {
                var simitem = bypass0.SimItem;
                if (simitem != null)
                {
                    // SimItem.Index is one-based. For example, Index 3 gives _index 2 and the mask
                    // 1 << 2 = 4, selecting bit 2 of both the software-switch mask and the
                    // sim-mode mask.
                    var _index = simitem.Index - 1;
                    switchBDS = BlockDataSourceHelper.CreateBlockDataSource<SimulationStatus, uint>(
                        new BlockAddress(54, 1, 0), blk => blk._ActiveMaskSoftwareSwitch,
                        4, (uint)(1 << _index)
                        );

                    simBDS = BlockDataSourceHelper.CreateBlockDataSource<SimulationStatus, uint>(
                        new BlockAddress(54, 1, 0), blk => blk._ActiveMaskSimMode,
                        4, (uint)(1 << _index)
                        );

                    // ?? binds tighter than ?:, so this reads as (name starts with "DI", or false
                    // when the list or its first entry is null) ? DI : MODBUS. An empty
                    // InputChannelNames therefore yields MODBUS.
                    var diSource = simitem.InputChannelNames?.FirstOrDefault()?.StartsWith("DI") ?? false ? DiOrModbus.DI : DiOrModbus.MODBUS;

                    // Channel 0 pairs the general bypass bit with the switch and sim bits of this
                    // function's SimItem.
                    WriteExtendedBypassFunction(bson, 0, bdsBypass, switchBDS, simBDS, diSource);
                }
            }

            //Pinbypass for CH1
            var bypass1 = allAvailableFunctions.Where(x => x.FunctionId == FunctionId.BYPASS_CH1).ToList().FirstOrDefault();
            if (bypass1 != null)
            {
                var simitem = bypass1.SimItem;
                if (simitem != null)
                {
                    var _index = simitem.Index - 1;
                    switchBDS = BlockDataSourceHelper.CreateBlockDataSource<SimulationStatus, uint>(
                        new BlockAddress(54, 1, 0), blk => blk._ActiveMaskSoftwareSwitch,
                        4, (uint)(1 << _index)
                        );

                    simBDS = BlockDataSourceHelper.CreateBlockDataSource<SimulationStatus, uint>(
                        new BlockAddress(54, 1, 0), blk => blk._ActiveMaskSimMode,
                        4, (uint)(1 << _index)
                        );
                    var diSource = simitem.InputChannelNames?.FirstOrDefault()?.StartsWith("DI") ?? false ? DiOrModbus.DI : DiOrModbus.MODBUS;

                    // Channel 1 selects the Do_To labels and the "1","2","3" text parameters
                    // inside WriteSimpleBypassFunction.
                    WriteExtendedBypassFunction(bson, 1, bdsBypassCh1, switchBDS, simBDS, diSource);
                }
            }

            //Pinbypass for CH2
            var bypass2 = allAvailableFunctions.Where(x => x.FunctionId == FunctionId.BYPASS_CH2).ToList().FirstOrDefault();
            if (bypass2 != null)
            {
                var simitem = bypass2.SimItem;
                if (simitem != null)
                {
                    var _index = simitem.Index - 1;
                    switchBDS = BlockDataSourceHelper.CreateBlockDataSource<SimulationStatus, uint>(
                        new BlockAddress(54, 1, 0), blk => blk._ActiveMaskSoftwareSwitch,
                        4, (uint)(1 << _index)
                        );

                    simBDS = BlockDataSourceHelper.CreateBlockDataSource<SimulationStatus, uint>(
                        new BlockAddress(54, 1, 0), blk => blk._ActiveMaskSimMode,
                        4, (uint)(1 << _index)
                        );

                    var diSource = simitem.InputChannelNames?.FirstOrDefault()?.StartsWith("DI") ?? false ? DiOrModbus.DI : DiOrModbus.MODBUS;
                    // Channel 2 selects the "4","5","6" text parameters.
                    WriteExtendedBypassFunction(bson, 2, bdsBypassCh2, switchBDS, simBDS, diSource);
                }
            }
        }

        /// <summary>
        /// Writes one channel warning for temp-proc cards under the key "Bypass" plus the number,
        /// the same keys the null-list path of WriteNotificationFlags uses for channels 1 and 2.
        /// The label tells whether the configured function uses Modbus or a digital input.
        /// </summary>
        public static void AddTPChannelBypass(byte number, BlockDataSource bypassBlockDataSource, List<DixonMonitorFunctionProperty> allAvailableFunctions, BsonDocument bson)
        {
            FunctionId functionId;

            // Any number outside 1 to 4 returns before anything is written.
            switch (number)
            {
                case 1:
                    functionId = FunctionId.BYPASS_CH1;
                    break;

                case 2:
                    functionId = FunctionId.BYPASS_CH2;
                    break;

                case 3:
                    functionId = FunctionId.BYPASS_CH3;
                    break;

                case 4:
                    functionId = FunctionId.BYPASS_CH4;
                    break;

                default:
                    return;
            }

            //check if out modbus
            var out1 = allAvailableFunctions.Where(x => x.FunctionId == functionId).ToList().FirstOrDefault();
            // A null out1 or UseModbus false both give the DI label; only a matched function with
            // UseModbus true gives the Modbus label.
            var detail = out1?.UseModbus ?? false ? "lblBypassChXEnabledModbus" : "lblBypassChXEnabledDI";

            bson.SetElement(
                string.Format("GUI.Notification.Warning.{0}.Text", "Bypass" + number.ToString()) + ".TT",
                detail
                );

            bson.SetElement(
                string.Format("GUI.Notification.Warning.{0}.State.{1}.State", "Bypass" + number.ToString(), 1) + ".DS",
                bypassBlockDataSource
                );

            // This warning has a single text parameter, the channel number itself, whereas the
            // fixed warnings in WriteNotificationFlags pass three.
            bson.SetElement(
                string.Format("GUI.Notification.Warning.{0}.Text", "Bypass" + number.ToString()) + ".TTP0",
                number.ToString()
                );

            bson.SetElement(
                string.Format("GUI.Notification.Warning.{0}.Order", "Bypass" + number.ToString()) + ".C",
                100
                );
        }

        /// <summary>
        /// Builds the digital-outputs Flags widget. Each tuple gives a flag number (Item1), a label
        /// key (Item2) and optional label parameters (Item3); the flag number also selects which of
        /// the six status sources the flag shows.
        /// </summary>
        public static void WriteDigitalOutputsContainer(BsonDocument bson, BlockAddress _ba_systemState,
            List<Tuple<int, string, List<string>>> DOutNames = null)
        {
            // When no table is passed, six flags are used, labelled Danger/Alarm/Ok for channel 1
            // and then for channel 2, without parameters.
            if (DOutNames == null)
            {
                DOutNames = new List<Tuple<int, string, List<string>>>();
                DOutNames.Add(new Tuple<int, string, List<string>>(1, "lblChannel1Danger", null));
                DOutNames.Add(new Tuple<int, string, List<string>>(2, "lblChannel1Alarm", null));
                DOutNames.Add(new Tuple<int, string, List<string>>(3, "lblChannel1Ok", null));
                DOutNames.Add(new Tuple<int, string, List<string>>(4, "lblChannel2Danger", null));
                DOutNames.Add(new Tuple<int, string, List<string>>(5, "lblChannel2Alarm", null));
                DOutNames.Add(new Tuple<int, string, List<string>>(6, "lblChannel2Ok", null));
            }

            DigitalOutStateConst stateConst = new DigitalOutStateConst();

            var bdslist = new List<BlockDataSource>();
            // The list position matters: element k reads _DigitalOutStatus[k] masked with the
            // logic-on bit and is later picked by Item1 - 1.
            bdslist.Add(BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(_ba_systemState, blk => blk._DigitalOutStatus[0], 2, stateConst.STATUS_DIG_OUT_LOGIC_ON));
            bdslist.Add(BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(_ba_systemState, blk => blk._DigitalOutStatus[1], 2, stateConst.STATUS_DIG_OUT_LOGIC_ON));
            bdslist.Add(BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(_ba_systemState, blk => blk._DigitalOutStatus[2], 2, stateConst.STATUS_DIG_OUT_LOGIC_ON));
            bdslist.Add(BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(_ba_systemState, blk => blk._DigitalOutStatus[3], 2, stateConst.STATUS_DIG_OUT_LOGIC_ON));
            bdslist.Add(BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(_ba_systemState, blk => blk._DigitalOutStatus[4], 2, stateConst.STATUS_DIG_OUT_LOGIC_ON));
            bdslist.Add(BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(_ba_systemState, blk => blk._DigitalOutStatus[5], 2, stateConst.STATUS_DIG_OUT_LOGIC_ON));

            var path = "GUI.Global.DigitalOuts";

            var widgetOrder = GuiWidgetOrder.DIGITAL_OUTPUT_FLAGS;
            UIMetaDataFlagsWidgetPaths.SetUiWidget(bson, path, 1, widgetOrder, "lblDigitalOutputs", null, null, null, null);

            // Entries are processed in list order, and each writes its name, parameters, colours,
            // order and state under its own flag number.
            foreach (var elem in DOutNames)
            {
                var flag = elem.Item1.ToString();
                bson.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_NAME(flag) + ".TT", elem.Item2);

                if (elem.Item3 != null)
                {
                    // At most four parameters are written. For example, Item3
                    // {"a","b","c","d","e"} yields TTP0 to TTP3, and "e" is dropped.
                    for (int i = 0; i < elem.Item3.Count && i < 4; i++)
                    {
                        string paramPath = "";
                        switch (i)
                        {
                            case 0:
                                paramPath = ".TTP0";
                                break;

                            case 1:
                                paramPath = ".TTP1";
                                break;

                            case 2:
                                paramPath = ".TTP2";
                                break;

                            case 3:
                                paramPath = ".TTP3";
                                break;
                            default:
                                paramPath = "";
                                break;
                        }

                        // An empty paramPath would write the parameter onto the bare flag name
                        // path, so this check guards against that.
                        if (!string.IsNullOrEmpty(paramPath))
                        {
                            bson.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_NAME(flag) + paramPath, elem.Item3[i]);
                        }
                    }
                }
                bson.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(flag) + ".C", "Blue");
                bson.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(flag) + ".C", "Gray");
                // The flag's order is its number written as a string, e.g. "3" for Item1 3.
                bson.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_ORDER(flag) + ".C", flag);
                // Item1 must lie between 1 and 6; any other value makes the List indexer throw
                // ArgumentOutOfRangeException after the name and colours are already written.
                bson.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_STATE(flag) + ".DS", bdslist[elem.Item1 - 1]);
            }
        }

        /// <summary>
        /// Derives a distinct warning key from which optional sources are present: neither gives
        /// Bypass{n}, switch only gives BypassSwitch{n}, sim only gives BypassSim{n}, and both give
        /// BypassDi{n}. Channel 1 with both sources, for example, yields "BypassDi1".
        /// </summary>
        private static string GetWidgetName(int channel, BlockDataSource switchBDS = null, BlockDataSource simBDS = null)
        {
            if (switchBDS == null && simBDS == null)
            {
                return $"Bypass{channel}";
            }
            if (switchBDS != null && simBDS == null)
            {
                return $"BypassSwitch{channel}";
            }
            if (switchBDS == null && simBDS != null)
            {
                return $"BypassSim{channel}";
            }
            // Together the four checks cover every combination of the two null tests.
            if (switchBDS != null && simBDS != null)
            {
                return $"BypassDi{channel}";
            }
            return "Bypass";
        }

        /// <summary>
        /// Writes three warnings for one channel: switch-only, sim-only and combined. Because
        /// GetWidgetName gives each combination its own key (e.g. BypassSwitch2, BypassSim2,
        /// BypassDi2), the three do not share a path. None of them uses the plain Bypass{n} key.
        /// </summary>
        public static void WriteExtendedBypassFunction(BsonDocument bson, int channel,
            BlockDataSource bypassBDS, BlockDataSource switchBDS, BlockDataSource simBDS, DiOrModbus diSource)
        {
            WriteSimpleBypassFunction(bson, channel, diSource, bypassBDS, switchBDS, null);
            WriteSimpleBypassFunction(bson, channel, diSource, bypassBDS, null, simBDS);
            WriteSimpleBypassFunction(bson, channel, diSource, bypassBDS, switchBDS, simBDS);
        }

        /// <summary>
        /// Writes one notification entry: a state that combines the bypass source with the optional
        /// switch and/or sim source, a label chosen by channel and source combination, optional
        /// text parameters, and order 100.
        /// </summary>
        private static void WriteSimpleBypassFunction(BsonDocument bson, int channel,
            DiOrModbus diSource, BlockDataSource bypassBDS,
            BlockDataSource switchBDS = null, BlockDataSource simBDS = null)
        {
            var name = GetWidgetName(channel, switchBDS, simBDS);
            string labelHeader = "";
            string confgiuredLabelHeaderTemplate = "";
            List<string> textParams = new List<string>();
            // Only channels 0, 1 and 2 are handled. Any other channel leaves the label and
            // template empty and adds no text parameters.
            switch (channel)
            {
                case 0:
                    // Channel 0 uses the plain bypass labels. The switch label is picked whenever
                    // switchBDS is set, so it also applies to the combined case until the next
                    // override.
                    labelHeader = switchBDS != null ? "lblBypassEnabledMessageSwitch" : "lblBypassEnabledMessageSim";
                    confgiuredLabelHeaderTemplate = diSource == DiOrModbus.DI ?
                        "lblBypassEnabledMessage" : "lblBypassEnabledMessageModbus";
                    break;

                case 1:

                case 2:
                    labelHeader = switchBDS != null ? "lblBypassDo_To_EnabledMessageSwitch" : "lblBypassDo_To_EnabledMessageSim";
                    confgiuredLabelHeaderTemplate = diSource == DiOrModbus.DI ?
                        "lblBypassDo_To_EnabledMessageDi" : "lblBypassDo_To_EnabledMessageModbus";
                    // Channel 1 gets "1","2","3" and channel 2 gets "4","5","6", matching the
                    // fixed warnings written when no function list is given.
                    textParams = (channel == 1) ? new List<string>() { "1", "2", "3" } : new List<string>() { "4", "5", "6" };
                    break;
            }
            // When both extra sources are present, the label becomes the DI or Modbus template, so
            // diSource affects only the combined entry.
            labelHeader = switchBDS != null && simBDS != null ? confgiuredLabelHeaderTemplate : labelHeader;
            // The bypass source is always the first state source, whichever extra sources follow.
            bson.SetElement(string.Format("GUI.Notification.Warning.{0}.State.{1}.State", name, 1) + ".DS", bypassBDS);
            // With a single extra source, that source goes in DS2 with IS2 false and the OR logic
            // function.
            if (switchBDS != null && simBDS == null)
            {
                bson.SetElement(string.Format("GUI.Notification.Warning.{0}.State.{1}.State", name, 1) + ".DS2", switchBDS);
                bson.SetElement(string.Format("GUI.Notification.Warning.{0}.State.{1}.State", name, 1) + ".IS2", false);
                bson.SetElement(string.Format("GUI.Notification.Warning.{0}.State.{1}.State", name, 1) + ".LF", UIMetaDataPaths.VALUE_LOGIC_FUNCTION_OR);
            }
            if (switchBDS == null && simBDS != null)
            {
                bson.SetElement(string.Format("GUI.Notification.Warning.{0}.State.{1}.State", name, 1) + ".DS2", simBDS);
                bson.SetElement(string.Format("GUI.Notification.Warning.{0}.State.{1}.State", name, 1) + ".IS2", false);
                bson.SetElement(string.Format("GUI.Notification.Warning.{0}.State.{1}.State", name, 1) + ".LF", UIMetaDataPaths.VALUE_LOGIC_FUNCTION_OR);
            }
            // With both extra sources, they go in DS2 and DS3 with IS2 and IS3 set to true, again
            // combined by OR.
            if (switchBDS != null && simBDS != null)
            {
                bson.SetElement(string.Format("GUI.Notification.Warning.{0}.State.{1}.State", name, 1) + ".DS2", switchBDS);
                bson.SetElement(string.Format("GUI.Notification.Warning.{0}.State.{1}.State", name, 1) + ".DS3", simBDS);
                bson.SetElement(string.Format("GUI.Notification.Warning.{0}.State.{1}.State", name, 1) + ".IS2", true);
                bson.SetElement(string.Format("GUI.Notification.Warning.{0}.State.{1}.State", name, 1) + ".IS3", true);
                bson.SetElement(string.Format("GUI.Notification.Warning.{0}.State.{1}.State", name, 1) + ".LF", UIMetaDataPaths.VALUE_LOGIC_FUNCTION_OR);
            }
            bson.SetElement(string.Format("GUI.Notification.Warning.{0}.Text", name) + ".TT", labelHeader);
            // Parameters are numbered from TTP0 in list order; channel 0 writes none.
            for (int i = 0; i < textParams.Count; i++)
            {
                bson.SetElement(string.Format("GUI.Notification.Warning.{0}.Text", name) + ".TTP" + i.ToString(),
                    textParams[i]);
            }
            bson.SetElement(string.Format("GUI.Notification.Warning.{0}.Order", name) + ".C", 100);
        }

        /// <summary>
        /// Adds a warning that the card's general bypass bit affects the given channel; the label
        /// receives the channel number as its only parameter.
        /// </summary>
        public static void WriteCardBypassAffectsCokNotification(BsonDocument bson, BlockAddress _ba_systemState, int channelNo)
        {
            Object[] lblParams = new Object[] { channelNo };
            WriteBypassAffectsNotification(bson, _ba_systemState, channelNo, ssc.BYPASS, "lblBypassAffectsChannelOk", lblParams);
        }

        /// <summary>
        /// Links the channel-1 bypass bit to the given channel with parameters "1", "2" and the
        /// channel number.
        /// </summary>
        public static void WriteBypass1and2AffectsCokNotification(BsonDocument bson, BlockAddress _ba_systemState, int channelNo)
        {
            Object[] lblParams = new Object[] { "1", "2", channelNo };
            WriteBypassAffectsNotification(bson, _ba_systemState, channelNo, ssc.BYPASS_CH1, "lblBypassDo_To_AffectsChannelOk", lblParams);
        }

        /// <summary>
        /// Links the channel-2 bypass bit to the given channel with parameters "4", "5" and the
        /// channel number.
        /// </summary>
        public static void WriteBypass4and5AffectsCokNotification(BsonDocument bson, BlockAddress _ba_systemState, int channelNo)
        {
            Object[] lblParams = new Object[] { "4", "5", channelNo };
            WriteBypassAffectsNotification(bson, _ba_systemState, channelNo, ssc.BYPASS_CH2, "lblBypassDo_To_AffectsChannelOk", lblParams);
        }

        /// <summary>
        /// Shared body of the three bypass-affects helpers: one warning keyed by channel and mask,
        /// whose state reads _SystemStatus through bypassMask and whose text takes lblParams in
        /// order. Its order of 200 differs from the 100 used by the bypass warnings.
        /// </summary>
        private static void WriteBypassAffectsNotification(BsonDocument bson, BlockAddress _ba_systemState, int channelNo, uint bypassMask, string lblText, Object[] lblParams)
        {
            // The key is plain decimal concatenation; channelNo 3 with a mask value of 16 would
            // give "BypassAffects316". This lets the three helpers write separate warnings for the
            // same channel.
            string bypassChannelNotificationID = "BypassAffects" + channelNo.ToString() + bypassMask.ToString();

            BlockDataSource bdsBypassChannel = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_systemState, blk => blk._SystemStatus, 4, bypassMask);

            bson.SetElement(string.Format("GUI.Notification.Warning.{0}.State.{1}.State", bypassChannelNotificationID, 1) + ".DS", bdsBypassChannel);
            bson.SetElement(string.Format("GUI.Notification.Warning.{0}.Text", bypassChannelNotificationID) + ".TT", lblText);

            for (int i = 0; i < lblParams.Length; i++)
            {
                // Every element is turned into a string with ToString, so callers can mix ints and
                // strings, as the wrappers above do.
                bson.SetElement(string.Format("GUI.Notification.Warning.{0}.Text", bypassChannelNotificationID) + ".TTP" + i.ToString(), lblParams[i].ToString());
            }

            bson.SetElement(string.Format("GUI.Notification.Warning.{0}.Order", bypassChannelNotificationID) + ".C", 200);
        }

        /// <summary>
        /// Fills a Fields widget at widgetPathPrefix with nine numbered rows read from the
        /// ServiceGlobal block: two operating-time values, two counters and three temperatures,
        /// separated by two rows that carry only an empty name. OrderId becomes the widget's
        /// UIOrder.
        /// </summary>
        public static void WriteServiceData(BsonDocument bson, string widgetPathPrefix, int OrderId)
        {
            string dataSource = ".DS";
            // All service sources read instance 2 of the block at BlockAddress(15, 2, 0).
            byte serviceBlkInstance = 2;

            string path = widgetPathPrefix;
            // UI type
            bson.SetElement(path + ".UIType.Name.C", "Fields");
            bson.SetElement(path + ".UIType.Version.C", 1);
            bson.SetElement(path + ".UIPriority.C", 2);
            bson.SetElement(path + ".UIOrder.C", OrderId);
            bson.SetElement(path + ".Name.TT", "lblService");

            // Total worktime day
            string field = "1";
            bson.SetElement(path + UIMetaDataFieldsWidgetPaths.FIELD_NAME(field) + ".TT", "lblInOperation");
            BlockDataSource bdsUpTime = BlockDataSourceHelper.CreateBlockDataSource<ServiceGlobal, uint>(
                new BlockAddress(15, serviceBlkInstance, 0), s => s._UpTime
                );
            bson.SetElement(path + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(field) + dataSource, bdsUpTime);
            // The scale is 1f / 86400, about 1.157e-5; 86400 is the number of seconds in a day,
            // and one decimal place is shown with the day unit.
            bson.SetElement(path + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(field) + ".S", 1f / 86400);
            bson.SetElement(path + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(field) + ".DP", 1);
            bson.SetElement(path + UIMetaDataFieldsWidgetPaths.FIELD_UNIT(field) + ".C", "unit_day");

            // Work Hours day
            field = "2";
            bson.SetElement(path + UIMetaDataFieldsWidgetPaths.FIELD_NAME(field) + ".TT", "lblInOperationTotal");
            BlockDataSource bdsWorkHours = BlockDataSourceHelper.CreateBlockDataSource<ServiceGlobal, uint>(
                new BlockAddress(15, serviceBlkInstance, 0), s => s._WorkHours
                );
            bson.SetElement(path + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(field) + dataSource, bdsWorkHours);
            // (float)100 / (24 * 100) evaluates to 100 / 2400 = 1/24, about 0.0417, so field 2
            // reaches the same day unit as field 1 with a different divisor.
            bson.SetElement(path + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(field) + ".S", (float)100 / (24 * 100));
            bson.SetElement(path + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(field) + ".DP", 1);
            bson.SetElement(path + UIMetaDataFieldsWidgetPaths.FIELD_UNIT(field) + ".C", "unit_day");

            // line 3
            field = "3";
            // Field 3 gets only an empty .C name and no value source; field 6 does the same.
            bson.SetElement(path + UIMetaDataFieldsWidgetPaths.FIELD_NAME(field) + ".C", "");

            // Power On Sum
            field = "4";
            bson.SetElement(path + UIMetaDataFieldsWidgetPaths.FIELD_NAME(field) + ".TT", "lblColdStarts");
            BlockDataSource bdsPowerCnt = BlockDataSourceHelper.CreateBlockDataSource<ServiceGlobal, int>(
                new BlockAddress(15, serviceBlkInstance, 0), s => s._NofPowerOn
                );
            // Field 4 is passed as an int count with no scale or decimal settings, and field 5
            // uses a ushort in the same way.
            bson.SetElement(path + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(field) + dataSource, bdsPowerCnt);

            // Config Changes
            field = "5";
            bson.SetElement(path + UIMetaDataFieldsWidgetPaths.FIELD_NAME(field) + ".TT", "lblConfiguredAmount");
            BlockDataSource bdsConfUpdates = BlockDataSourceHelper.CreateBlockDataSource<ServiceGlobal, ushort>(
                new BlockAddress(15, serviceBlkInstance, 0), s => s._NofConfigUpdates
                );
            bson.SetElement(path + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(field) + dataSource, bdsConfUpdates);

            // line 6
            field = "6";
            bson.SetElement(path + UIMetaDataFieldsWidgetPaths.FIELD_NAME(field) + ".C", "");

            // Temperature Now
            field = "7";
            bson.SetElement(path + UIMetaDataFieldsWidgetPaths.FIELD_NAME(field) + ".TT", "lblCurrTemp");
            BlockDataSource bdsCurrTemp = BlockDataSourceHelper.CreateBlockDataSource<ServiceGlobal, short>(
                new BlockAddress(15, serviceBlkInstance, 0), s => s._CurrTemperature
                );
            bson.SetElement(path + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(field) + dataSource, bdsCurrTemp);
            // Each of the three temperature rows uses scale 0.1, offset 0 and one decimal place; a
            // short scaled by 0.1 would turn 235 into 23.5.
            bson.SetElement(path + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(field) + ".S", 0.1f);
            bson.SetElement(path + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(field) + ".O", 0f);
            bson.SetElement(path + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(field) + ".DP", 1);
            bson.SetElement(path + UIMetaDataFieldsWidgetPaths.FIELD_UNIT(field) + ".C", "unit_degree_celsius");

            // Temperature Min
            field = "8";
            bson.SetElement(path + UIMetaDataFieldsWidgetPaths.FIELD_NAME(field) + ".TT", "lblMinTemp");
            BlockDataSource bdsMinTemp = BlockDataSourceHelper.CreateBlockDataSource<ServiceGlobal, short>(
                new BlockAddress(15, serviceBlkInstance, 0), s => s._MinTemperature
                );
            bson.SetElement(path + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(field) + dataSource, bdsMinTemp);
            bson.SetElement(path + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(field) + ".S", 0.1f);
            bson.SetElement(path + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(field) + ".O", 0f);
            bson.SetElement(path + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(field) + ".DP", 1);
            bson.SetElement(path + UIMetaDataFieldsWidgetPaths.FIELD_UNIT(field) + ".C", "unit_degree_celsius");

            // Temperature max
            field = "9";
            bson.SetElement(path + UIMetaDataFieldsWidgetPaths.FIELD_NAME(field) + ".TT", "lblMaxTemp");
            BlockDataSource bdsMaxTemp = BlockDataSourceHelper.CreateBlockDataSource<ServiceGlobal, short>(
                new BlockAddress(15, serviceBlkInstance, 0), s => s._MaxTemperature
                );
            bson.SetElement(path + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(field) + dataSource, bdsMaxTemp);
            bson.SetElement(path + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(field) + ".S", 0.1f);
            bson.SetElement(path + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(field) + ".O", 0f);
            bson.SetElement(path + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(field) + ".DP", 1);
            bson.SetElement(path + UIMetaDataFieldsWidgetPaths.FIELD_UNIT(field) + ".C", "unit_degree_celsius");
        }

        /// <summary>
        /// Unlike the SimItem-based code above, index here is already zero-based: index 0 gives
        /// mask 1 and index 3 gives mask 8 on _ActiveMaskSimMode.
        /// </summary>
        public static BlockDataSource GetActiveMaskSimModeByIndex(int index)
        {
            return BlockDataSourceHelper.CreateBlockDataSource<SimulationStatus, uint>(
                new BlockAddress(54, 1, 0), blk => blk._ActiveMaskSimMode,
                4, (uint)(1 << index)
                );
        }

        /// <summary>
        /// Returns a float source for the _Value entry that belongs to the item's one-based Index.
        /// </summary>
        public static BlockDataSource GetSimulationModeValueSource(SimulationModeItem simItem)
        {
            int index = 0;

            // An Index of 0 or less, or one above the array length, falls back to element 0 rather
            // than throwing; for example, Index 1 and Index 0 both read _Value[0].
            if (simItem.Index > 0 && simItem.Index <= SimulationStatusValueCount)
            {
                index = simItem.Index - 1;
            }

            return BlockDataSourceHelper.CreateBlockDataSource<SimulationStatus, float>(
                new BlockAddress(54, 1, 0), s => s._Value[index]
                );
        }

        /// <summary>
        /// Computed once, when the class is initialized, from the Value array length of a freshly
        /// constructed SimulationStatus, and used as the upper bound for Index in
        /// GetSimulationModeValueSource.
        /// </summary>
        private static readonly int SimulationStatusValueCount = new SimulationStatus().Value.Length;
    }
}
