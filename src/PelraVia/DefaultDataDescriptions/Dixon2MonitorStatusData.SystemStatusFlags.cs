/*
 * Registers readable data-source entries in a BsonDocument for the system status block. Each key
 * ends in ".DS" and maps to a source built by BlockDataSourceHelper.CreateBlockDataSource, which
 * reads one field of GeneratedCode.SystemStatusExt from a BlockAddress. Every status word gets a
 * "Raw.DS" entry for the whole value, plus one entry per flag that passes a byte width and the
 * flag's mask. AddSystemStatusFlags builds its own address and key prefix for the UInt32
 * _SystemStatus field. The monitor, digital-input and function helpers take the address, prefix
 * and field selector from their caller, so one flag set can be attached to any UInt16 word of the
 * block.
 */
using BsonParser;
using System;

namespace PelraVia.DefaultDataDescriptions
{
    public partial class Dixon2MonitorStatusData
    {
        /// <summary>
        /// Adds the raw 32-bit system status word and one entry per named flag under
        /// DeveloperStatusSystemText + "SystemStatusExt.". The caller's text is prepended verbatim
        /// with no separator added, so it must already end with one if a dotted path is wanted. For
        /// example, "Dev." gives keys such as "Dev.SystemStatusExt.Raw.DS".
        /// </summary>
        private static void AddSystemStatusFlags(BsonDocument doc, string DeveloperStatusSystemText)
        {

            // A single address is built once and shared by every entry below, so all flag sources
            // read the same block and differ only in their mask. Changing this address moves every
            // entry of this method together.
            DravaRia.AtgCommunication.BlockAddress baST_SysStat = new DravaRia.AtgCommunication.BlockAddress(25, 1, 0);
            // The flag masks are read as members of this instance, so their values come from the
            // generated constants class rather than from literals here. Renumbering a flag there
            // changes both the mask and the "Bit n" label below without edits in this file.
            GeneratedCode.SystemStateConst sysStateFlags = new GeneratedCode.SystemStateConst();

            // All keys in this method share this prefix. Keep it in step with any code that looks
            // these keys up by path.
            string sSysStatusPathPrefix = DeveloperStatusSystemText + "SystemStatusExt.";
            // This raw entry passes no width or mask, so its source exposes the whole
            // _SystemStatus value. The flag entries below add a width and a mask to the same field
            // selector.
            doc.SetElement(sSysStatusPathPrefix + "Raw.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatusExt, UInt32>(
                    baST_SysStat,
                    blk => blk._SystemStatus));
            // The "Bit n" label is derived from the mask as the truncated base-2 logarithm. A mask
            // of 16 gives Math.Log(16, 2) = 4, so the key reads "...Bit 4: SENSOR_IDX1_NOK.DS".
            // For a mask with several bits set, such as 6, the log is about 2.58 and truncates to
            // 2, the highest set bit. The 4 passed to the helper pairs with the UInt32 type
            // argument, just as the UInt16 helpers below pass 2. The last argument is the mask
            // that selects this flag.
            doc.SetElement(sSysStatusPathPrefix + "Bit " + ((int)Math.Log(sysStateFlags.SENSOR_IDX1_NOK, 2)).ToString() + ": SENSOR_IDX1_NOK.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatusExt, UInt32>(
                    baST_SysStat,
                    blk => blk._SystemStatus, 4, sysStateFlags.SENSOR_IDX1_NOK));
            doc.SetElement(sSysStatusPathPrefix + "Bit " + ((int)Math.Log(sysStateFlags.SENSOR_IDX2_NOK, 2)).ToString() + ": SENSOR_IDX2_NOK.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatusExt, UInt32>(
                    baST_SysStat,
                    blk => blk._SystemStatus, 4, sysStateFlags.SENSOR_IDX2_NOK));
            doc.SetElement(sSysStatusPathPrefix + "Bit " + ((int)Math.Log(sysStateFlags.SENSOR_IDX3_NOK, 2)).ToString() + ": SENSOR_IDX3_NOK.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatusExt, UInt32>(
                    baST_SysStat,
                    blk => blk._SystemStatus, 4, sysStateFlags.SENSOR_IDX3_NOK));
            doc.SetElement(sSysStatusPathPrefix + "Bit " + ((int)Math.Log(sysStateFlags.SENSOR_IDX4_NOK, 2)).ToString() + ": SENSOR_IDX4_NOK.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatusExt, UInt32>(
                    baST_SysStat,
                    blk => blk._SystemStatus, 4, sysStateFlags.SENSOR_IDX4_NOK));
            doc.SetElement(sSysStatusPathPrefix + "Bit " + ((int)Math.Log(sysStateFlags.SENSOR_IDX5_NOK, 2)).ToString() + ": SENSOR_IDX5_NOK.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatusExt, UInt32>(
                    baST_SysStat,
                    blk => blk._SystemStatus, 4, sysStateFlags.SENSOR_IDX5_NOK));
            doc.SetElement(sSysStatusPathPrefix + "Bit " + ((int)Math.Log(sysStateFlags.SENSOR_IDX6_NOK, 2)).ToString() + ": SENSOR_IDX6_NOK.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatusExt, UInt32>(
                    baST_SysStat,
                    blk => blk._SystemStatus, 4, sysStateFlags.SENSOR_IDX6_NOK));
            doc.SetElement(sSysStatusPathPrefix + "Bit " + ((int)Math.Log(sysStateFlags.SENSOR_IDX7_NOK, 2)).ToString() + ": SENSOR_IDX7_NOK.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatusExt, UInt32>(
                    baST_SysStat,
                    blk => blk._SystemStatus, 4, sysStateFlags.SENSOR_IDX7_NOK));
            doc.SetElement(sSysStatusPathPrefix + "Bit " + ((int)Math.Log(sysStateFlags.SENSOR_IDX8_NOK, 2)).ToString() + ": SENSOR_IDX8_NOK.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatusExt, UInt32>(
                    baST_SysStat,
                    blk => blk._SystemStatus, 4, sysStateFlags.SENSOR_IDX8_NOK));
            // The text after "Bit n:" is a string literal typed apart from the constant it names.
            // A rename on either side needs the other changed by hand, or the key and the mask
            // will describe different things.
            doc.SetElement(sSysStatusPathPrefix + "Bit " + ((int)Math.Log(sysStateFlags.SIGNAL_AC_IDX1_NOK, 2)).ToString() + ": SIGNAL_AC_IDX1_NOK.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatusExt, UInt32>(
                    baST_SysStat,
                    blk => blk._SystemStatus, 4, sysStateFlags.SIGNAL_AC_IDX1_NOK));
            doc.SetElement(sSysStatusPathPrefix + "Bit " + ((int)Math.Log(sysStateFlags.SIGNAL_AC_IDX2_NOK, 2)).ToString() + ": SIGNAL_AC_IDX2_NOK.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatusExt, UInt32>(
                    baST_SysStat,
                    blk => blk._SystemStatus, 4, sysStateFlags.SIGNAL_AC_IDX2_NOK));
            doc.SetElement(sSysStatusPathPrefix + "Bit " + ((int)Math.Log(sysStateFlags.SIGNAL_DC_IDX1_NOK, 2)).ToString() + ": SIGNAL_DC_IDX1_NOK.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatusExt, UInt32>(
                    baST_SysStat,
                    blk => blk._SystemStatus, 4, sysStateFlags.SIGNAL_DC_IDX1_NOK));
            doc.SetElement(sSysStatusPathPrefix + "Bit " + ((int)Math.Log(sysStateFlags.SIGNAL_DC_IDX2_NOK, 2)).ToString() + ": SIGNAL_DC_IDX2_NOK.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatusExt, UInt32>(
                    baST_SysStat,
                    blk => blk._SystemStatus, 4, sysStateFlags.SIGNAL_DC_IDX2_NOK));
            // The temperature, software, hardware and bypass flags follow the same pattern. Only
            // the key text and the mask differ from the entries above.
            doc.SetElement(sSysStatusPathPrefix + "Bit " + ((int)Math.Log(sysStateFlags.TEMP_SHUTDOWN, 2)).ToString() + ": TEMP_SHUTDOWN.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatusExt, UInt32>(
                    baST_SysStat,
                    blk => blk._SystemStatus, 4, sysStateFlags.TEMP_SHUTDOWN));
            doc.SetElement(sSysStatusPathPrefix + "Bit " + ((int)Math.Log(sysStateFlags.TEMP_ALARM, 2)).ToString() + ": TEMP_ALARM.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatusExt, UInt32>(
                    baST_SysStat,
                    blk => blk._SystemStatus, 4, sysStateFlags.TEMP_ALARM));
            doc.SetElement(sSysStatusPathPrefix + "Bit " + ((int)Math.Log(sysStateFlags.SW_ERR, 2)).ToString() + ": SW_ERR.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatusExt, UInt32>(
                    baST_SysStat,
                    blk => blk._SystemStatus, 4, sysStateFlags.SW_ERR));
            doc.SetElement(sSysStatusPathPrefix + "Bit " + ((int)Math.Log(sysStateFlags.HW_ERR, 2)).ToString() + ": HW_ERR.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatusExt, UInt32>(
                    baST_SysStat,
                    blk => blk._SystemStatus, 4, sysStateFlags.HW_ERR));
            doc.SetElement(sSysStatusPathPrefix + "Bit " + ((int)Math.Log(sysStateFlags.BYPASS, 2)).ToString() + ": BYPASS.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatusExt, UInt32>(
                    baST_SysStat,
                    blk => blk._SystemStatus, 4, sysStateFlags.BYPASS));
            // The SUPPR_ entries also read _SystemStatus with a 4-byte width. They are separate
            // flags in the same word, told apart only by their own masks.
            doc.SetElement(sSysStatusPathPrefix + "Bit " + ((int)Math.Log(sysStateFlags.SUPPR_SENSOR_IDX1_NOK, 2)).ToString() + ": SUPPR_SENSOR_IDX1_NOK.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatusExt, UInt32>(
                    baST_SysStat,
                    blk => blk._SystemStatus, 4, sysStateFlags.SUPPR_SENSOR_IDX1_NOK));
            doc.SetElement(sSysStatusPathPrefix + "Bit " + ((int)Math.Log(sysStateFlags.SUPPR_SENSOR_IDX2_NOK, 2)).ToString() + ": SUPPR_SENSOR_IDX2_NOK.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatusExt, UInt32>(
                    baST_SysStat,
                    blk => blk._SystemStatus, 4, sysStateFlags.SUPPR_SENSOR_IDX2_NOK));
            // The _DELAYED entries are separate masks in the same 32-bit word, distinct from the
            // undelayed flags above. Each one gets its own key and its own bit label.
            doc.SetElement(sSysStatusPathPrefix + "Bit " + ((int)Math.Log(sysStateFlags.ERR_DELAYED, 2)).ToString() + ": ERR_DELAYED.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatusExt, UInt32>(
                    baST_SysStat,
                    blk => blk._SystemStatus, 4, sysStateFlags.ERR_DELAYED));
            doc.SetElement(sSysStatusPathPrefix + "Bit " + ((int)Math.Log(sysStateFlags.SENSOR_IDX1_NOK_DELAYED, 2)).ToString() + ": SENSOR_IDX1_NOK_DELAYED.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatusExt, UInt32>(
                    baST_SysStat,
                    blk => blk._SystemStatus, 4, sysStateFlags.SENSOR_IDX1_NOK_DELAYED));
            doc.SetElement(sSysStatusPathPrefix + "Bit " + ((int)Math.Log(sysStateFlags.SENSOR_IDX2_NOK_DELAYED, 2)).ToString() + ": SENSOR_IDX2_NOK_DELAYED.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatusExt, UInt32>(
                    baST_SysStat,
                    blk => blk._SystemStatus, 4, sysStateFlags.SENSOR_IDX2_NOK_DELAYED));
            doc.SetElement(sSysStatusPathPrefix + "Bit " + ((int)Math.Log(sysStateFlags.SIGNAL_AC_IDX1_NOK_DELAYED, 2)).ToString() + ": SIGNAL_AC_IDX1_NOK_DELAYED.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatusExt, UInt32>(
                    baST_SysStat,
                    blk => blk._SystemStatus, 4, sysStateFlags.SIGNAL_AC_IDX1_NOK_DELAYED));
            doc.SetElement(sSysStatusPathPrefix + "Bit " + ((int)Math.Log(sysStateFlags.SIGNAL_AC_IDX2_NOK_DELAYED, 2)).ToString() + ": SIGNAL_AC_IDX2_NOK_DELAYED.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatusExt, UInt32>(
                    baST_SysStat,
                    blk => blk._SystemStatus, 4, sysStateFlags.SIGNAL_AC_IDX2_NOK_DELAYED));
            doc.SetElement(sSysStatusPathPrefix + "Bit " + ((int)Math.Log(sysStateFlags.SIGNAL_DC_IDX1_NOK_DELAYED, 2)).ToString() + ": SIGNAL_DC_IDX1_NOK_DELAYED.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatusExt, UInt32>(
                    baST_SysStat,
                    blk => blk._SystemStatus, 4, sysStateFlags.SIGNAL_DC_IDX1_NOK_DELAYED));
            doc.SetElement(sSysStatusPathPrefix + "Bit " + ((int)Math.Log(sysStateFlags.SIGNAL_DC_IDX2_NOK_DELAYED, 2)).ToString() + ": SIGNAL_DC_IDX2_NOK_DELAYED.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatusExt, UInt32>(
                    baST_SysStat,
                    blk => blk._SystemStatus, 4, sysStateFlags.SIGNAL_DC_IDX2_NOK_DELAYED));
            // Two flags can only share a label if their masks share the same highest bit.
            // Duplicate constants would therefore produce the same key and set that element twice.
            doc.SetElement(sSysStatusPathPrefix + "Bit " + ((int)Math.Log(sysStateFlags.TEST_VALUE_1_ACTIVE, 2)).ToString() + ": TEST_VALUE_1_ACTIVE.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatusExt, UInt32>(
                    baST_SysStat,
                    blk => blk._SystemStatus, 4, sysStateFlags.TEST_VALUE_1_ACTIVE));
            doc.SetElement(sSysStatusPathPrefix + "Bit " + ((int)Math.Log(sysStateFlags.TEST_VALUE_2_ACTIVE, 2)).ToString() + ": TEST_VALUE_2_ACTIVE.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatusExt, UInt32>(
                    baST_SysStat,
                    blk => blk._SystemStatus, 4, sysStateFlags.TEST_VALUE_2_ACTIVE));
            doc.SetElement(sSysStatusPathPrefix + "Bit " + ((int)Math.Log(sysStateFlags.MEAS_KEY_TRIGGERED, 2)).ToString() + ": MEAS_KEY_TRIGGERED.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatusExt, UInt32>(
                    baST_SysStat,
                    blk => blk._SystemStatus, 4, sysStateFlags.MEAS_KEY_TRIGGERED));
            // The per-channel bypass flags are registered apart from the plain BYPASS flag above.
            // Each has its own mask and so its own bit label.
            doc.SetElement(sSysStatusPathPrefix + "Bit " + ((int)Math.Log(sysStateFlags.BYPASS_CH1, 2)).ToString() + ": BYPASS_CH1.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatusExt, UInt32>(
                    baST_SysStat,
                    blk => blk._SystemStatus, 4, sysStateFlags.BYPASS_CH1));
            doc.SetElement(sSysStatusPathPrefix + "Bit " + ((int)Math.Log(sysStateFlags.BYPASS_CH2, 2)).ToString() + ": BYPASS_CH2.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatusExt, UInt32>(
                    baST_SysStat,
                    blk => blk._SystemStatus, 4, sysStateFlags.BYPASS_CH2));
            doc.SetElement(sSysStatusPathPrefix + "Bit " + ((int)Math.Log(sysStateFlags.BYPASS_CH3, 2)).ToString() + ": BYPASS_CH3.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatusExt, UInt32>(
                    baST_SysStat,
                    blk => blk._SystemStatus, 4, sysStateFlags.BYPASS_CH3));
            doc.SetElement(sSysStatusPathPrefix + "Bit " + ((int)Math.Log(sysStateFlags.BYPASS_CH4, 2)).ToString() + ": BYPASS_CH4.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatusExt, UInt32>(
                    baST_SysStat,
                    blk => blk._SystemStatus, 4, sysStateFlags.BYPASS_CH4));
            // This is the last flag of the 32-bit word. Any flag added to SystemStateConst needs
            // its own entry here, because nothing in this method lists the constants
            // automatically.
            doc.SetElement(sSysStatusPathPrefix + "Bit " + ((int)Math.Log(sysStateFlags.STATUS_NOT_OPERATIONAL, 2)).ToString() + ": STATUS_NOT_OPERATIONAL.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatusExt, UInt32>(
                    baST_SysStat,
                    blk => blk._SystemStatus, 4, sysStateFlags.STATUS_NOT_OPERATIONAL));
        }
        /// <summary>
        /// Registers a UInt16 monitor status word and its flags under pathPrefix. The word is
        /// picked from SystemStatusExt by monitorBlockExp, which lets one caller attach this set to
        /// several monitor fields by passing a different selector and prefix each time. Keys here
        /// are the prefix plus the constant name only, with no "Bit n" label as in
        /// AddSystemStatusFlags.
        /// </summary>
        private static void AddSystemStatusMonitorData(
            BsonDocument doc,
            string pathPrefix,
            DravaRia.AtgCommunication.BlockAddress ba_SystemState,
            System.Linq.Expressions.Expression<Func<GeneratedCode.SystemStatusExt, UInt16>> monitorBlockExp)
        {
            // The masks come from MonitorStateConst, a different constants class from the 32-bit
            // system flags. They apply only to the word that monitorBlockExp selects.
            GeneratedCode.MonitorStateConst monitorStateFlags = new GeneratedCode.MonitorStateConst();

            // Without a width or mask, this entry exposes the full 16-bit word selected by the
            // caller's expression.
            doc.SetElement(pathPrefix + "Raw.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatusExt, UInt16>(
                    ba_SystemState,
                    monitorBlockExp));
            // The width 2 matches the UInt16 type argument. The constant is passed as it is, while
            // the digital-input and function helpers below cast their masks to UInt32 first.
            doc.SetElement(pathPrefix + "STATUS_MON_GWM_ACTIVE.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatusExt, UInt16>(
                    ba_SystemState,
                    monitorBlockExp, 2, monitorStateFlags.STATUS_MON_GWM_ACTIVE));
            doc.SetElement(pathPrefix + "STATUS_MON_GWM_ENABLED.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatusExt, UInt16>(
                    ba_SystemState,
                    monitorBlockExp, 2, monitorStateFlags.STATUS_MON_GWM_ENABLED));
            doc.SetElement(pathPrefix + "STATUS_MON_IS_NOK.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatusExt, UInt16>(
                    ba_SystemState,
                    monitorBlockExp, 2, monitorStateFlags.STATUS_MON_IS_NOK));
            doc.SetElement(pathPrefix + "STATUS_MON_LATCH_ACTIVE.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatusExt, UInt16>(
                    ba_SystemState,
                    monitorBlockExp, 2, monitorStateFlags.STATUS_MON_LATCH_ACTIVE));
            doc.SetElement(pathPrefix + "STATUS_MON_LATCH_ENABLED.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatusExt, UInt16>(
                    ba_SystemState,
                    monitorBlockExp, 2, monitorStateFlags.STATUS_MON_LATCH_ENABLED));
            // The lower and upper hysteresis flags are separate masks with separate keys, both
            // read from the same selected word.
            doc.SetElement(pathPrefix + "STATUS_MON_LOWER_HYST_ON.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatusExt, UInt16>(
                    ba_SystemState,
                    monitorBlockExp, 2, monitorStateFlags.STATUS_MON_LOWER_HYST_ON));
            doc.SetElement(pathPrefix + "STATUS_MON_UPPER_HYST_ON.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatusExt, UInt16>(
                    ba_SystemState,
                    monitorBlockExp, 2, monitorStateFlags.STATUS_MON_UPPER_HYST_ON));
            doc.SetElement(pathPrefix + "STATUS_MON_SUPPR_ACTIVE.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatusExt, UInt16>(
                    ba_SystemState,
                    monitorBlockExp, 2, monitorStateFlags.STATUS_MON_SUPPR_ACTIVE));
            doc.SetElement(pathPrefix + "STATUS_MON_SUPPR_ENABLED.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatusExt, UInt16>(
                    ba_SystemState,
                    monitorBlockExp, 2, monitorStateFlags.STATUS_MON_SUPPR_ENABLED));
            // This is the last monitor flag registered; a new MonitorStateConst flag needs its own
            // entry here.
            doc.SetElement(pathPrefix + "STATUS_MON_PROCVAL_ENABLED.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatusExt, UInt16>(
                    ba_SystemState,
                    monitorBlockExp, 2, monitorStateFlags.STATUS_MON_PROCVAL_ENABLED));
        }
        /// <summary>
        /// Registers a UInt16 digital-input status word and its flags under pathPrefix. The word is
        /// chosen by digitalInBlockExp from the block at ba_SystemState. The structure matches the
        /// monitor helper: one raw entry, then one masked entry per flag, each keyed by the prefix
        /// plus the constant name.
        /// </summary>
        private static void AddSystemStatusDigitalInData(
            BsonDocument doc, 
            string pathPrefix,
            DravaRia.AtgCommunication.BlockAddress ba_SystemState, 
            System.Linq.Expressions.Expression<Func<GeneratedCode.SystemStatusExt, UInt16>> digitalInBlockExp)
        {
            // The masks come from DigitalInStateConst and are read from this instance.
            GeneratedCode.DigitalInStateConst digitalInStateFlags = new GeneratedCode.DigitalInStateConst();

            // This raw entry exposes the whole selected input word, with no mask applied.
            doc.SetElement(pathPrefix + "Raw.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatusExt, UInt16>(
                    ba_SystemState,
                    digitalInBlockExp));
            // Every mask in this method is cast to UInt32 before it is passed, while the width
            // stays at 2 for the 16-bit word.
            doc.SetElement(pathPrefix + "STATUS_DIG_IN_ENABLED.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatusExt, UInt16>(
                    ba_SystemState,
                    digitalInBlockExp, 2, (UInt32)digitalInStateFlags.STATUS_DIG_IN_ENABLED));
            doc.SetElement(pathPrefix + "STATUS_DIG_IN_ACTIVE.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatusExt, UInt16>(
                    ba_SystemState,
                    digitalInBlockExp, 2, (UInt32)digitalInStateFlags.STATUS_DIG_IN_ACTIVE));
            doc.SetElement(pathPrefix + "STATUS_DIG_IN_POLARITY_HIGH.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatusExt, UInt16>(
                    ba_SystemState,
                    digitalInBlockExp, 2, (UInt32)digitalInStateFlags.STATUS_DIG_IN_POLARITY_HIGH));
            // The three debounce entries (enabled, on and active) are separate flags, each with
            // its own mask and key under the same prefix.
            doc.SetElement(pathPrefix + "STATUS_DIG_IN_DEBOUNCE_ENABLED.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatusExt, UInt16>(
                    ba_SystemState,
                    digitalInBlockExp, 2, (UInt32)digitalInStateFlags.STATUS_DIG_IN_DEBOUNCE_ENABLED));
            doc.SetElement(pathPrefix + "STATUS_DIG_IN_DEBOUNCE_ON.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatusExt, UInt16>(
                    ba_SystemState,
                    digitalInBlockExp, 2, (UInt32)digitalInStateFlags.STATUS_DIG_IN_DEBOUNCE_ON));
            doc.SetElement(pathPrefix + "STATUS_DIG_IN_DEBOUNCE_ACTIVE.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatusExt, UInt16>(
                    ba_SystemState,
                    digitalInBlockExp, 2, (UInt32)digitalInStateFlags.STATUS_DIG_IN_DEBOUNCE_ACTIVE));
        }
        /// <summary>
        /// Registers a UInt16 function status word under pathPrefix: one raw entry plus the enable
        /// and active flags. The word is read through functionBlockExp from the block at
        /// ba_SystemState, using the same key scheme as the monitor and digital-input helpers.
        /// </summary>
        private static void AddSystemStatusFunctionData(
            BsonDocument doc,
            string pathPrefix,
            DravaRia.AtgCommunication.BlockAddress ba_SystemState,
            System.Linq.Expressions.Expression<Func<GeneratedCode.SystemStatusExt, UInt16>> functionBlockExp)
        {
            // The masks come from FunctionStateConst; only two of its members are registered
            // below.
            GeneratedCode.FunctionStateConst functionStateFlags = new GeneratedCode.FunctionStateConst();

            // The raw entry exposes the whole selected function word, with no mask applied.
            doc.SetElement(pathPrefix + "Raw.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatusExt, UInt16>(
                    ba_SystemState,
                    functionBlockExp));
            // The mask is cast to UInt32 and the width is 2, as in the digital-input helper, so
            // the source tests this flag within the 16-bit word.
            doc.SetElement(pathPrefix + "STATUS_FUNC_ENABLE.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatusExt, UInt16>(
                    ba_SystemState,
                    functionBlockExp, 2, (UInt32)functionStateFlags.STATUS_FUNC_ENABLE));
            doc.SetElement(pathPrefix + "STATUS_FUNC_ACTIVE.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatusExt, UInt16>(
                    ba_SystemState,
                    functionBlockExp, 2, (UInt32)functionStateFlags.STATUS_FUNC_ACTIVE));
        }
    }

}
