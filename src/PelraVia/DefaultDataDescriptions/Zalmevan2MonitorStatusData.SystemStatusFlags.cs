/*
 * Publishes a device's system status words as named data sources in a BSON document. For each
 * word, one entry reads the whole value, and one more entry is added per flag mask so each flag
 * has its own key. The four static helpers share this shape but differ in where the field comes
 * from. AddSystemStatusFlags fixes both the block address and the 32-bit field itself. The
 * monitor, digital input and function helpers take a key prefix, a block address and a 16-bit
 * field selector from the caller, so one helper can describe several words. Every key ends in
 * ".DS", and the helpers touch the document only through SetElement.
 */
using System;
using System.Linq.Expressions;
using DravaRia;
using DravaRia.AtgCommunication;
using BsonParser;
using PelraVia.GeneratedCode;

namespace PelraVia.DefaultDataDescriptions
{
    public partial class Zalmevan2MonitorStatusData
    {

        /// <summary>
        /// Adds the raw 32-bit system status word and one entry per named flag, all under
        /// DeveloperStatusSystemText followed by "SystemStatusExt.". The caller's text is joined as
        /// is, so it must carry its own trailing separator for the keys to read as nested paths.
        /// With "Dev." the raw key becomes "Dev.SystemStatusExt.Raw.DS". Every entry reads the same
        /// field at the same block address and differs only in key and mask.
        /// </summary>
        private static void AddSystemStatusFlags(BsonDocument doc, String DeveloperStatusSystemText)
        {
            // Every entry in this method reads through this one address, so changing it moves the
            // raw value and all flag entries together.
            BlockAddress ba_SystemState = new BlockAddress(25, 1, 0);
            // A single instance supplies every mask in this method. The same member value feeds
            // both the bit number in the key and the mask passed to the data source.
            SystemStateConst systemStateConst = new SystemStateConst();

            String pathPrefix = DeveloperStatusSystemText + "SystemStatusExt.";

            // The raw entry takes no width or mask, so it exposes the whole _SystemStatus value
            // rather than one flag. The lambda is passed as an expression tree, not a compiled
            // delegate, so the helper receives the member access itself as data.
            doc.SetElement(pathPrefix + "Raw.DS", BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(ba_SystemState, blk => blk._SystemStatus));

            // The bit number in each key is worked out from the mask: Math.Log(mask, 2) gives the
            // base-2 exponent and the int cast truncates it toward zero. For a mask of 0x100, that
            // is 256, the log is 8 and the key becomes "Bit 8: SENSOR_IDX1_NOK.DS". A mask with
            // more than one bit set, such as 6, gives about 2.58 and so is labelled with its
            // highest set bit, 2. The 4 matches the four bytes of the uint field, just as the
            // 16-bit helpers below pass 2.
            doc.SetElement(pathPrefix + "Bit " + ((int)Math.Log(systemStateConst.SENSOR_IDX1_NOK, 2)).ToString() + ": SENSOR_IDX1_NOK.DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(ba_SystemState, blk => blk._SystemStatus, 4, systemStateConst.SENSOR_IDX1_NOK));
            doc.SetElement(pathPrefix + "Bit " + ((int)Math.Log(systemStateConst.SENSOR_IDX2_NOK, 2)).ToString() + ": SENSOR_IDX2_NOK.DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(ba_SystemState, blk => blk._SystemStatus, 4, systemStateConst.SENSOR_IDX2_NOK));
            doc.SetElement(pathPrefix + "Bit " + ((int)Math.Log(systemStateConst.SENSOR_IDX3_NOK, 2)).ToString() + ": SENSOR_IDX3_NOK.DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(ba_SystemState, blk => blk._SystemStatus, 4, systemStateConst.SENSOR_IDX3_NOK));
            doc.SetElement(pathPrefix + "Bit " + ((int)Math.Log(systemStateConst.SENSOR_IDX4_NOK, 2)).ToString() + ": SENSOR_IDX4_NOK.DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(ba_SystemState, blk => blk._SystemStatus, 4, systemStateConst.SENSOR_IDX4_NOK));
            doc.SetElement(pathPrefix + "Bit " + ((int)Math.Log(systemStateConst.SENSOR_IDX5_NOK, 2)).ToString() + ": SENSOR_IDX5_NOK.DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(ba_SystemState, blk => blk._SystemStatus, 4, systemStateConst.SENSOR_IDX5_NOK));
            doc.SetElement(pathPrefix + "Bit " + ((int)Math.Log(systemStateConst.SENSOR_IDX6_NOK, 2)).ToString() + ": SENSOR_IDX6_NOK.DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(ba_SystemState, blk => blk._SystemStatus, 4, systemStateConst.SENSOR_IDX6_NOK));
            doc.SetElement(pathPrefix + "Bit " + ((int)Math.Log(systemStateConst.SENSOR_IDX7_NOK, 2)).ToString() + ": SENSOR_IDX7_NOK.DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(ba_SystemState, blk => blk._SystemStatus, 4, systemStateConst.SENSOR_IDX7_NOK));
            doc.SetElement(pathPrefix + "Bit " + ((int)Math.Log(systemStateConst.SENSOR_IDX8_NOK, 2)).ToString() + ": SENSOR_IDX8_NOK.DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(ba_SystemState, blk => blk._SystemStatus, 4, systemStateConst.SENSOR_IDX8_NOK));

            // As in the sensor group, only the constant changes from line to line. The key's bit
            // number is never written by hand, so it stays in step with the mask when a constant's
            // value changes.
            doc.SetElement(pathPrefix + "Bit " + ((int)Math.Log(systemStateConst.SIGNAL_AC_IDX1_NOK, 2)).ToString() + ": SIGNAL_AC_IDX1_NOK.DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(ba_SystemState, blk => blk._SystemStatus, 4, systemStateConst.SIGNAL_AC_IDX1_NOK));
            doc.SetElement(pathPrefix + "Bit " + ((int)Math.Log(systemStateConst.SIGNAL_AC_IDX2_NOK, 2)).ToString() + ": SIGNAL_AC_IDX2_NOK.DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(ba_SystemState, blk => blk._SystemStatus, 4, systemStateConst.SIGNAL_AC_IDX2_NOK));
            doc.SetElement(pathPrefix + "Bit " + ((int)Math.Log(systemStateConst.SIGNAL_DC_IDX1_NOK, 2)).ToString() + ": SIGNAL_DC_IDX1_NOK.DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(ba_SystemState, blk => blk._SystemStatus, 4, systemStateConst.SIGNAL_DC_IDX1_NOK));
            doc.SetElement(pathPrefix + "Bit " + ((int)Math.Log(systemStateConst.SIGNAL_DC_IDX2_NOK, 2)).ToString() + ": SIGNAL_DC_IDX2_NOK.DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(ba_SystemState, blk => blk._SystemStatus, 4, systemStateConst.SIGNAL_DC_IDX2_NOK));


            // Temperature, software and hardware error flags come from the same 32-bit word as the
            // sensor and signal flags. Each gets its own key and mask here.
            doc.SetElement(pathPrefix + "Bit " + ((int)Math.Log(systemStateConst.TEMP_SHUTDOWN, 2)).ToString() + ": TEMP_SHUTDOWN.DS",
               BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(ba_SystemState, blk => blk._SystemStatus, 4, systemStateConst.TEMP_SHUTDOWN));
            doc.SetElement(pathPrefix + "Bit " + ((int)Math.Log(systemStateConst.TEMP_ALARM, 2)).ToString() + ": TEMP_ALARM.DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(ba_SystemState, blk => blk._SystemStatus, 4, systemStateConst.TEMP_ALARM));

            doc.SetElement(pathPrefix + "Bit " + ((int)Math.Log(systemStateConst.SW_ERR, 2)).ToString() + ": SW_ERR.DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(ba_SystemState, blk => blk._SystemStatus, 4, systemStateConst.SW_ERR));
            doc.SetElement(pathPrefix + "Bit " + ((int)Math.Log(systemStateConst.HW_ERR, 2)).ToString() + ": HW_ERR.DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(ba_SystemState, blk => blk._SystemStatus, 4, systemStateConst.HW_ERR));

            doc.SetElement(pathPrefix + "Bit " + ((int)Math.Log(systemStateConst.BYPASS, 2)).ToString() + ": BYPASS.DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(ba_SystemState, blk => blk._SystemStatus, 4, systemStateConst.BYPASS));

            // The suppressed-sensor flags have their own masks and keys, distinct from the
            // SENSOR_IDX1/2_NOK entries. Nothing in this method links the two.
            doc.SetElement(pathPrefix + "Bit " + ((int)Math.Log(systemStateConst.SUPPR_SENSOR_IDX1_NOK, 2)).ToString() + ": SUPPR_SENSOR_IDX1_NOK.DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(ba_SystemState, blk => blk._SystemStatus, 4, systemStateConst.SUPPR_SENSOR_IDX1_NOK));
            doc.SetElement(pathPrefix + "Bit " + ((int)Math.Log(systemStateConst.SUPPR_SENSOR_IDX2_NOK, 2)).ToString() + ": SUPPR_SENSOR_IDX2_NOK.DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(ba_SystemState, blk => blk._SystemStatus, 4, systemStateConst.SUPPR_SENSOR_IDX2_NOK));

            // Each delayed flag is a separate mask with its own entry. Nothing here ties it to the
            // undelayed flag of the same name, so the two entries are built independently.
            doc.SetElement(pathPrefix + "Bit " + ((int)Math.Log(systemStateConst.ERR_DELAYED, 2)).ToString() + ": ERR_DELAYED.DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(ba_SystemState, blk => blk._SystemStatus, 4, systemStateConst.ERR_DELAYED));
            doc.SetElement(pathPrefix + "Bit " + ((int)Math.Log(systemStateConst.SENSOR_IDX1_NOK_DELAYED, 2)).ToString() + ": SENSOR_IDX1_NOK_DELAYED.DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(ba_SystemState, blk => blk._SystemStatus, 4, systemStateConst.SENSOR_IDX1_NOK_DELAYED));
            doc.SetElement(pathPrefix + "Bit " + ((int)Math.Log(systemStateConst.SENSOR_IDX2_NOK_DELAYED, 2)).ToString() + ": SENSOR_IDX2_NOK_DELAYED.DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(ba_SystemState, blk => blk._SystemStatus, 4, systemStateConst.SENSOR_IDX2_NOK_DELAYED));
            doc.SetElement(pathPrefix + "Bit " + ((int)Math.Log(systemStateConst.SIGNAL_AC_IDX1_NOK_DELAYED, 2)).ToString() + ": SIGNAL_AC_IDX1_NOK_DELAYED.DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(ba_SystemState, blk => blk._SystemStatus, 4, systemStateConst.SIGNAL_AC_IDX1_NOK_DELAYED));
            doc.SetElement(pathPrefix + "Bit " + ((int)Math.Log(systemStateConst.SIGNAL_AC_IDX2_NOK_DELAYED, 2)).ToString() + ": SIGNAL_AC_IDX2_NOK_DELAYED.DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(ba_SystemState, blk => blk._SystemStatus, 4, systemStateConst.SIGNAL_AC_IDX2_NOK_DELAYED));
            doc.SetElement(pathPrefix + "Bit " + ((int)Math.Log(systemStateConst.SIGNAL_DC_IDX1_NOK_DELAYED, 2)).ToString() + ": SIGNAL_DC_IDX1_NOK_DELAYED.DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(ba_SystemState, blk => blk._SystemStatus, 4, systemStateConst.SIGNAL_DC_IDX1_NOK_DELAYED));
            doc.SetElement(pathPrefix + "Bit " + ((int)Math.Log(systemStateConst.SIGNAL_DC_IDX2_NOK_DELAYED, 2)).ToString() + ": SIGNAL_DC_IDX2_NOK_DELAYED.DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(ba_SystemState, blk => blk._SystemStatus, 4, systemStateConst.SIGNAL_DC_IDX2_NOK_DELAYED));

            doc.SetElement(pathPrefix + "Bit " + ((int)Math.Log(systemStateConst.TEST_VALUE_1_ACTIVE, 2)).ToString() + ": TEST_VALUE_1_ACTIVE.DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(ba_SystemState, blk => blk._SystemStatus, 4, systemStateConst.TEST_VALUE_1_ACTIVE));
            doc.SetElement(pathPrefix + "Bit " + ((int)Math.Log(systemStateConst.TEST_VALUE_2_ACTIVE, 2)).ToString() + ": TEST_VALUE_2_ACTIVE.DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(ba_SystemState, blk => blk._SystemStatus, 4, systemStateConst.TEST_VALUE_2_ACTIVE));
            doc.SetElement(pathPrefix + "Bit " + ((int)Math.Log(systemStateConst.MEAS_KEY_TRIGGERED, 2)).ToString() + ": MEAS_KEY_TRIGGERED.DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(ba_SystemState, blk => blk._SystemStatus, 4, systemStateConst.MEAS_KEY_TRIGGERED));

            // The four per-channel bypass flags sit beside the general BYPASS entry added above.
            // Each is a separate mask and key.
            doc.SetElement(pathPrefix + "Bit " + ((int)Math.Log(systemStateConst.BYPASS_CH1, 2)).ToString() + ": BYPASS_CH1.DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(ba_SystemState, blk => blk._SystemStatus, 4, systemStateConst.BYPASS_CH1));
            doc.SetElement(pathPrefix + "Bit " + ((int)Math.Log(systemStateConst.BYPASS_CH2, 2)).ToString() + ": BYPASS_CH2.DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(ba_SystemState, blk => blk._SystemStatus, 4, systemStateConst.BYPASS_CH2));
            doc.SetElement(pathPrefix + "Bit " + ((int)Math.Log(systemStateConst.BYPASS_CH3, 2)).ToString() + ": BYPASS_CH3.DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(ba_SystemState, blk => blk._SystemStatus, 4, systemStateConst.BYPASS_CH3));
            doc.SetElement(pathPrefix + "Bit " + ((int)Math.Log(systemStateConst.BYPASS_CH4, 2)).ToString() + ": BYPASS_CH4.DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(ba_SystemState, blk => blk._SystemStatus, 4, systemStateConst.BYPASS_CH4));

            // Adding a flag to this word takes one more call in this pattern with its constant,
            // since the key's bit number and the mask both follow from that constant. Two
            // constants on the same bit would yield the same "Bit N:" prefix, but their names
            // would still keep the keys apart.
            doc.SetElement(pathPrefix + "Bit " + ((int)Math.Log(systemStateConst.STATUS_NOT_OPERATIONAL, 2)).ToString() + ": STATUS_NOT_OPERATIONAL.DS",
            BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(ba_SystemState, blk => blk._SystemStatus, 4, systemStateConst.STATUS_NOT_OPERATIONAL));

        }

        /// <summary>
        /// Adds a raw entry and one entry per monitor status flag for a 16-bit field chosen by
        /// monitorBlockExp. Unlike AddSystemStatusFlags, the caller supplies the whole prefix and
        /// the address, and no "Bit N:" label is built. Keys are just prefix plus flag name, so
        /// prefix "Mon1." gives "Mon1.STATUS_MON_IS_NOK.DS". Callers that describe several monitor
        /// words need distinct prefixes for the keys to differ.
        /// </summary>
        private static void AddSystemStatusMonitorData(BsonDocument doc, String pathPrefix, BlockAddress ba_SystemState, Expression<Func<SystemStatusExt, ushort>> monitorBlockExp)
        {
            // MonitorStateConst masks are passed without a cast. The digital input and function
            // masks below are converted to uint explicitly.
            MonitorStateConst monitorStateConst = new MonitorStateConst();
            // The same selector expression is reused for the raw entry and every flag entry, so
            // all of them read the one field the caller picked.
            doc.SetElement(pathPrefix + "Raw.DS", BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, ushort>(ba_SystemState, monitorBlockExp));

            // The 2 matches the two bytes of the ushort field named in the type arguments, and the
            // flag's mask follows it.
            doc.SetElement(pathPrefix + "STATUS_MON_GWM_ACTIVE.DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, ushort>(ba_SystemState, monitorBlockExp, 2, monitorStateConst.STATUS_MON_GWM_ACTIVE));
            doc.SetElement(pathPrefix + "STATUS_MON_GWM_ENABLED.DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, ushort>(ba_SystemState, monitorBlockExp, 2, monitorStateConst.STATUS_MON_GWM_ENABLED));
            doc.SetElement(pathPrefix + "STATUS_MON_IS_NOK.DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, ushort>(ba_SystemState, monitorBlockExp, 2, monitorStateConst.STATUS_MON_IS_NOK));
            doc.SetElement(pathPrefix + "STATUS_MON_LATCH_ACTIVE.DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, ushort>(ba_SystemState, monitorBlockExp, 2, monitorStateConst.STATUS_MON_LATCH_ACTIVE));
            doc.SetElement(pathPrefix + "STATUS_MON_LATCH_ENABLED.DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, ushort>(ba_SystemState, monitorBlockExp, 2, monitorStateConst.STATUS_MON_LATCH_ENABLED));
            doc.SetElement(pathPrefix + "STATUS_MON_LOWER_HYST_ON.DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, ushort>(ba_SystemState, monitorBlockExp, 2, monitorStateConst.STATUS_MON_LOWER_HYST_ON));
            doc.SetElement(pathPrefix + "STATUS_MON_UPPER_HYST_ON.DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, ushort>(ba_SystemState, monitorBlockExp, 2, monitorStateConst.STATUS_MON_UPPER_HYST_ON));
            doc.SetElement(pathPrefix + "STATUS_MON_SUPPR_ACTIVE.DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, ushort>(ba_SystemState, monitorBlockExp, 2, monitorStateConst.STATUS_MON_SUPPR_ACTIVE));
            doc.SetElement(pathPrefix + "STATUS_MON_SUPPR_ENABLED.DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, ushort>(ba_SystemState, monitorBlockExp, 2, monitorStateConst.STATUS_MON_SUPPR_ENABLED));
            doc.SetElement(pathPrefix + "STATUS_MON_PROCVAL_ENABLED.DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, ushort>(ba_SystemState, monitorBlockExp, 2, monitorStateConst.STATUS_MON_PROCVAL_ENABLED));

        }
        /// <summary>
        /// Builds the same raw-plus-flags layout as the monitor helper, but for the word selected
        /// by digitalInBlockExp and with masks from DigitalInStateConst. The caller's prefix,
        /// address and selector are used unchanged.
        /// </summary>
        private static void AddSystemStatusDigitalInData(BsonDocument doc, String pathPrefix, BlockAddress ba_SystemState, Expression<Func<SystemStatusExt, ushort>> digitalInBlockExp)
        {
            DigitalInStateConst digitalInStateConst = new DigitalInStateConst();
            doc.SetElement(pathPrefix + "Raw.DS", BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, ushort>(ba_SystemState, digitalInBlockExp));
            // Each mask is cast to uint before the call. The mask argument therefore has the same
            // type here as in the 32-bit flag entries, even though the field is 16 bits wide.
            doc.SetElement(pathPrefix + "STATUS_DIG_IN_ENABLED.DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, ushort>(ba_SystemState, digitalInBlockExp, 2, (uint)digitalInStateConst.STATUS_DIG_IN_ENABLED));
            doc.SetElement(pathPrefix + "STATUS_DIG_IN_ACTIVE.DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, ushort>(ba_SystemState, digitalInBlockExp, 2, (uint)digitalInStateConst.STATUS_DIG_IN_ACTIVE));
            doc.SetElement(pathPrefix + "STATUS_DIG_IN_POLARITY_HIGH.DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, ushort>(ba_SystemState, digitalInBlockExp, 2, (uint)digitalInStateConst.STATUS_DIG_IN_POLARITY_HIGH));
            doc.SetElement(pathPrefix + "STATUS_DIG_IN_DEBOUNCE_ENABLED.DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, ushort>(ba_SystemState, digitalInBlockExp, 2, (uint)digitalInStateConst.STATUS_DIG_IN_DEBOUNCE_ENABLED));
            doc.SetElement(pathPrefix + "STATUS_DIG_IN_DEBOUNCE_ON.DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, ushort>(ba_SystemState, digitalInBlockExp, 2, (uint)digitalInStateConst.STATUS_DIG_IN_DEBOUNCE_ON));
            doc.SetElement(pathPrefix + "STATUS_DIG_IN_DEBOUNCE_ACTIVE.DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, ushort>(ba_SystemState, digitalInBlockExp, 2, (uint)digitalInStateConst.STATUS_DIG_IN_DEBOUNCE_ACTIVE));
        }
        /// <summary>
        /// Adds the enable and active flags for one function word. The caller picks the field
        /// through functionBlockExp and supplies a prefix that keeps the names apart between
        /// functions.
        /// </summary>
        private static void AddSystemStatusFunctionData(BsonDocument doc, String pathPrefix, BlockAddress ba_SystemState, Expression<Func<SystemStatusExt, ushort>> functionBlockExp)
        {
            // A fresh constants instance is made per call, as in the other helpers, and only its
            // two masks are read.
            FunctionStateConst functionStateConst = new FunctionStateConst();
            // The raw entry comes first with no width or mask. The two flag entries then share its
            // selector and address, so all three read the same word.
            doc.SetElement(pathPrefix + "Raw.DS", BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, ushort>(ba_SystemState, functionBlockExp));
            doc.SetElement(pathPrefix + "STATUS_FUNC_ENABLE.DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, ushort>(ba_SystemState, functionBlockExp, 2, (uint)functionStateConst.STATUS_FUNC_ENABLE));
            doc.SetElement(pathPrefix + "STATUS_FUNC_ACTIVE.DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, ushort>(ba_SystemState, functionBlockExp, 2, (uint)functionStateConst.STATUS_FUNC_ACTIVE));

        }

    }
}
