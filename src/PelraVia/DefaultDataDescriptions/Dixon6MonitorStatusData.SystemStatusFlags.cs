/*
 * Fills a BSON document with named data-source entries that expose status words of a
 * SystemStatusExt block, first as a raw value and then as one entry per flag. AddSystemStatusFlags
 * reads the uint _SystemStatus field at one fixed block address and registers a raw entry plus one
 * masked entry per SystemStateConst flag, labelled with the flag's bit index and name. The two
 * helper methods do the same for a ushort field that the caller picks by address and expression,
 * using MonitorStateConst or DigitalInStateConst masks and labelling entries by flag name only.
 * Each entry is built by BlockDataSourceHelper.CreateBlockDataSource and stored under a dotted key
 * ending in ".DS"; the methods keep no state of their own beyond the document passed in.
 */
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using BsonParser;
using System;

namespace PelraVia.DefaultDataDescriptions
{
    //#### Default DataSource descriptions for DIXON 6 - Monitor Status ####
    public static partial class Dixon6MonitorStatusData
    {
        /// <summary>
        /// Registers the raw status word and then each of its flags under keys built from
        /// DeveloperStatusSystemText; every entry reads the same block address and the same
        /// _SystemStatus field and differs only in the mask handed to the helper.
        /// </summary>
        private static void AddSystemStatusFlags(BsonDocument doc, string DeveloperStatusSystemText)
        {
            // All entries in this method share this one BlockAddress built from the fixed values
            // 25, 1 and 0, so changing it moves every flag entry together; the helper methods
            // below take their address from the caller instead.
            BlockAddress ba_blk = new BlockAddress(25, 1, 0);
            // The flag masks are read as members of an instance, so one instance is created and
            // reused for every entry; nameof on those members yields only the member name, such as
            // "TEMP_ALARM", never the mask's value.
            SystemStateConst SystemStateConstGen = new SystemStateConst();

            // DeveloperStatusSystemText is joined with no separator, so any separator must already
            // end it; a null prefix counts as empty in C# string concatenation, which gives the
            // root "SystemStatusExt.". Every key below starts with this root.
            string rootPath = DeveloperStatusSystemText + nameof(SystemStatusExt) + ".";
            // Unlike the flag entries below, the raw entry passes only the address and the field
            // selector, with no width and no mask; its key is the root plus "Raw.DS".
            doc.SetElement(rootPath + "Raw.DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(ba_blk, blk => blk._SystemStatus));
            
            #region SystemStatusExt      
            // Each flag key has the form root + "Bit N: NAME.DS", where N is the integer part of
            // the base-2 logarithm of the mask. A mask of 256 (2^8) gives 8 and the label "Bit 8:
            // " before the name; a mask with several bits set, such as 12, gives about 3.58 and is
            // labelled only by its highest bit, 3.
            doc.SetElement(rootPath + "Bit " + ((int)Math.Log(SystemStateConstGen.SENSOR_IDX1_NOK, 2)).ToString() + ": " + nameof(SystemStateConstGen.SENSOR_IDX1_NOK) + ".DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(ba_blk, blk => blk._SystemStatus, (ushort)4, SystemStateConstGen.SENSOR_IDX1_NOK));
            // The (ushort)4 passed with every flag here goes with the uint field type, just as the
            // ushort helpers below pass 2; each call repeats it by hand, so if the field type
            // changes this argument must change in every entry.
            doc.SetElement(rootPath + "Bit " + ((int)Math.Log(SystemStateConstGen.SENSOR_IDX2_NOK, 2)).ToString() + ": " + nameof(SystemStateConstGen.SENSOR_IDX2_NOK) + ".DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(ba_blk, blk => blk._SystemStatus, (ushort)4, SystemStateConstGen.SENSOR_IDX2_NOK));
            
            doc.SetElement(rootPath + "Bit " + ((int)Math.Log(SystemStateConstGen.SENSOR_IDX3_NOK, 2)).ToString() + ": " + nameof(SystemStateConstGen.SENSOR_IDX3_NOK) + ".DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(ba_blk, blk => blk._SystemStatus, (ushort)4, SystemStateConstGen.SENSOR_IDX3_NOK));
            
            doc.SetElement(rootPath + "Bit " + ((int)Math.Log(SystemStateConstGen.SENSOR_IDX4_NOK, 2)).ToString() + ": " + nameof(SystemStateConstGen.SENSOR_IDX4_NOK) + ".DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(ba_blk, blk => blk._SystemStatus, (ushort)4, SystemStateConstGen.SENSOR_IDX4_NOK));
            
            doc.SetElement(rootPath + "Bit " + ((int)Math.Log(SystemStateConstGen.SENSOR_IDX5_NOK, 2)).ToString() + ": " + nameof(SystemStateConstGen.SENSOR_IDX5_NOK) + ".DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(ba_blk, blk => blk._SystemStatus, (ushort)4, SystemStateConstGen.SENSOR_IDX5_NOK));
            
            doc.SetElement(rootPath + "Bit " + ((int)Math.Log(SystemStateConstGen.SENSOR_IDX6_NOK, 2)).ToString() + ": " + nameof(SystemStateConstGen.SENSOR_IDX6_NOK) + ".DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(ba_blk, blk => blk._SystemStatus, (ushort)4, SystemStateConstGen.SENSOR_IDX6_NOK));
            
            doc.SetElement(rootPath + "Bit " + ((int)Math.Log(SystemStateConstGen.SENSOR_IDX7_NOK, 2)).ToString() + ": " + nameof(SystemStateConstGen.SENSOR_IDX7_NOK) + ".DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(ba_blk, blk => blk._SystemStatus, (ushort)4, SystemStateConstGen.SENSOR_IDX7_NOK));
            
            doc.SetElement(rootPath + "Bit " + ((int)Math.Log(SystemStateConstGen.SENSOR_IDX8_NOK, 2)).ToString() + ": " + nameof(SystemStateConstGen.SENSOR_IDX8_NOK) + ".DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(ba_blk, blk => blk._SystemStatus, (ushort)4, SystemStateConstGen.SENSOR_IDX8_NOK));
            
            // The AC and DC signal flags follow the eight sensor flags in the same key pattern;
            // the bit index in each key comes from the mask itself, so the order of these calls
            // does not decide the numbers shown.
            doc.SetElement(rootPath + "Bit " + ((int)Math.Log(SystemStateConstGen.SIGNAL_AC_IDX1_NOK, 2)).ToString() + ": " + nameof(SystemStateConstGen.SIGNAL_AC_IDX1_NOK) + ".DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(ba_blk, blk => blk._SystemStatus, (ushort)4, SystemStateConstGen.SIGNAL_AC_IDX1_NOK));
            
            doc.SetElement(rootPath + "Bit " + ((int)Math.Log(SystemStateConstGen.SIGNAL_AC_IDX2_NOK, 2)).ToString() + ": " + nameof(SystemStateConstGen.SIGNAL_AC_IDX2_NOK) + ".DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(ba_blk, blk => blk._SystemStatus, (ushort)4, SystemStateConstGen.SIGNAL_AC_IDX2_NOK));
            
            doc.SetElement(rootPath + "Bit " + ((int)Math.Log(SystemStateConstGen.SIGNAL_DC_IDX1_NOK, 2)).ToString() + ": " + nameof(SystemStateConstGen.SIGNAL_DC_IDX1_NOK) + ".DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(ba_blk, blk => blk._SystemStatus, (ushort)4, SystemStateConstGen.SIGNAL_DC_IDX1_NOK));
            
            doc.SetElement(rootPath + "Bit " + ((int)Math.Log(SystemStateConstGen.SIGNAL_DC_IDX2_NOK, 2)).ToString() + ": " + nameof(SystemStateConstGen.SIGNAL_DC_IDX2_NOK) + ".DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(ba_blk, blk => blk._SystemStatus, (ushort)4, SystemStateConstGen.SIGNAL_DC_IDX2_NOK));
            
            // Because each key contains nameof of the constant, renaming a member of
            // SystemStateConst renames its key as well, and anything that looks entries up by that
            // path would then see a different name.
            doc.SetElement(rootPath + "Bit " + ((int)Math.Log(SystemStateConstGen.TEMP_SHUTDOWN, 2)).ToString() + ": " + nameof(SystemStateConstGen.TEMP_SHUTDOWN) + ".DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(ba_blk, blk => blk._SystemStatus, (ushort)4, SystemStateConstGen.TEMP_SHUTDOWN));
            
            doc.SetElement(rootPath + "Bit " + ((int)Math.Log(SystemStateConstGen.TEMP_ALARM, 2)).ToString() + ": " + nameof(SystemStateConstGen.TEMP_ALARM) + ".DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(ba_blk, blk => blk._SystemStatus, (ushort)4, SystemStateConstGen.TEMP_ALARM));
            
            doc.SetElement(rootPath + "Bit " + ((int)Math.Log(SystemStateConstGen.SW_ERR, 2)).ToString() + ": " + nameof(SystemStateConstGen.SW_ERR) + ".DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(ba_blk, blk => blk._SystemStatus, (ushort)4, SystemStateConstGen.SW_ERR));
            
            doc.SetElement(rootPath + "Bit " + ((int)Math.Log(SystemStateConstGen.HW_ERR, 2)).ToString() + ": " + nameof(SystemStateConstGen.HW_ERR) + ".DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(ba_blk, blk => blk._SystemStatus, (ushort)4, SystemStateConstGen.HW_ERR));
            
            doc.SetElement(rootPath + "Bit " + ((int)Math.Log(SystemStateConstGen.BYPASS, 2)).ToString() + ": " + nameof(SystemStateConstGen.BYPASS) + ".DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(ba_blk, blk => blk._SystemStatus, (ushort)4, SystemStateConstGen.BYPASS));
            
            // The SUPPR_ entries get keys of their own, apart from the plain sensor flags of the
            // same index; each one reads its own mask from the shared word.
            doc.SetElement(rootPath + "Bit " + ((int)Math.Log(SystemStateConstGen.SUPPR_SENSOR_IDX1_NOK, 2)).ToString() + ": " + nameof(SystemStateConstGen.SUPPR_SENSOR_IDX1_NOK) + ".DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(ba_blk, blk => blk._SystemStatus, (ushort)4, SystemStateConstGen.SUPPR_SENSOR_IDX1_NOK));
            
            doc.SetElement(rootPath + "Bit " + ((int)Math.Log(SystemStateConstGen.SUPPR_SENSOR_IDX2_NOK, 2)).ToString() + ": " + nameof(SystemStateConstGen.SUPPR_SENSOR_IDX2_NOK) + ".DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(ba_blk, blk => blk._SystemStatus, (ushort)4, SystemStateConstGen.SUPPR_SENSOR_IDX2_NOK));
            
            doc.SetElement(rootPath + "Bit " + ((int)Math.Log(SystemStateConstGen.ERR_DELAYED, 2)).ToString() + ": " + nameof(SystemStateConstGen.ERR_DELAYED) + ".DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(ba_blk, blk => blk._SystemStatus, (ushort)4, SystemStateConstGen.ERR_DELAYED));
            
            // The _DELAYED flags are separate masks in the same word, so their labels report their
            // own bit positions, not those of the matching flags without the suffix.
            doc.SetElement(rootPath + "Bit " + ((int)Math.Log(SystemStateConstGen.SENSOR_IDX1_NOK_DELAYED, 2)).ToString() + ": " + nameof(SystemStateConstGen.SENSOR_IDX1_NOK_DELAYED) + ".DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(ba_blk, blk => blk._SystemStatus, (ushort)4, SystemStateConstGen.SENSOR_IDX1_NOK_DELAYED));
            
            doc.SetElement(rootPath + "Bit " + ((int)Math.Log(SystemStateConstGen.SENSOR_IDX2_NOK_DELAYED, 2)).ToString() + ": " + nameof(SystemStateConstGen.SENSOR_IDX2_NOK_DELAYED) + ".DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(ba_blk, blk => blk._SystemStatus, (ushort)4, SystemStateConstGen.SENSOR_IDX2_NOK_DELAYED));
            
            doc.SetElement(rootPath + "Bit " + ((int)Math.Log(SystemStateConstGen.SIGNAL_AC_IDX1_NOK_DELAYED, 2)).ToString() + ": " + nameof(SystemStateConstGen.SIGNAL_AC_IDX1_NOK_DELAYED) + ".DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(ba_blk, blk => blk._SystemStatus, (ushort)4, SystemStateConstGen.SIGNAL_AC_IDX1_NOK_DELAYED));
            
            doc.SetElement(rootPath + "Bit " + ((int)Math.Log(SystemStateConstGen.SIGNAL_AC_IDX2_NOK_DELAYED, 2)).ToString() + ": " + nameof(SystemStateConstGen.SIGNAL_AC_IDX2_NOK_DELAYED) + ".DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(ba_blk, blk => blk._SystemStatus, (ushort)4, SystemStateConstGen.SIGNAL_AC_IDX2_NOK_DELAYED));
            
            doc.SetElement(rootPath + "Bit " + ((int)Math.Log(SystemStateConstGen.SIGNAL_DC_IDX1_NOK_DELAYED, 2)).ToString() + ": " + nameof(SystemStateConstGen.SIGNAL_DC_IDX1_NOK_DELAYED) + ".DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(ba_blk, blk => blk._SystemStatus, (ushort)4, SystemStateConstGen.SIGNAL_DC_IDX1_NOK_DELAYED));
            
            doc.SetElement(rootPath + "Bit " + ((int)Math.Log(SystemStateConstGen.SIGNAL_DC_IDX2_NOK_DELAYED, 2)).ToString() + ": " + nameof(SystemStateConstGen.SIGNAL_DC_IDX2_NOK_DELAYED) + ".DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(ba_blk, blk => blk._SystemStatus, (ushort)4, SystemStateConstGen.SIGNAL_DC_IDX2_NOK_DELAYED));
            
            // Test-value and measurement-key flags follow the same pattern; any mask that fits the
            // uint field yields a label index from 0 to 31.
            doc.SetElement(rootPath + "Bit " + ((int)Math.Log(SystemStateConstGen.TEST_VALUE_1_ACTIVE, 2)).ToString() + ": " + nameof(SystemStateConstGen.TEST_VALUE_1_ACTIVE) + ".DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(ba_blk, blk => blk._SystemStatus, (ushort)4, SystemStateConstGen.TEST_VALUE_1_ACTIVE));

            doc.SetElement(rootPath + "Bit " + ((int)Math.Log(SystemStateConstGen.TEST_VALUE_2_ACTIVE, 2)).ToString() + ": " + nameof(SystemStateConstGen.TEST_VALUE_2_ACTIVE) + ".DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(ba_blk, blk => blk._SystemStatus, (ushort)4, SystemStateConstGen.TEST_VALUE_2_ACTIVE));
            
            doc.SetElement(rootPath + "Bit " + ((int)Math.Log(SystemStateConstGen.MEAS_KEY_TRIGGERED, 2)).ToString() + ": " + nameof(SystemStateConstGen.MEAS_KEY_TRIGGERED) + ".DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(ba_blk, blk => blk._SystemStatus, (ushort)4, SystemStateConstGen.MEAS_KEY_TRIGGERED));
            
            // The per-channel bypass flags CH1 to CH4 are registered one by one; nothing iterates
            // over the constants, so a new channel needs both a new constant and a matching call
            // here.
            doc.SetElement(rootPath + "Bit " + ((int)Math.Log(SystemStateConstGen.BYPASS_CH1, 2)).ToString() + ": " + nameof(SystemStateConstGen.BYPASS_CH1) + ".DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(ba_blk, blk => blk._SystemStatus, (ushort)4, SystemStateConstGen.BYPASS_CH1));
            
            doc.SetElement(rootPath + "Bit " + ((int)Math.Log(SystemStateConstGen.BYPASS_CH2, 2)).ToString() + ": " + nameof(SystemStateConstGen.BYPASS_CH2) + ".DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(ba_blk, blk => blk._SystemStatus, (ushort)4, SystemStateConstGen.BYPASS_CH2));
            
            doc.SetElement(rootPath + "Bit " + ((int)Math.Log(SystemStateConstGen.BYPASS_CH3, 2)).ToString() + ": " + nameof(SystemStateConstGen.BYPASS_CH3) + ".DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(ba_blk, blk => blk._SystemStatus, (ushort)4, SystemStateConstGen.BYPASS_CH3));
            
            doc.SetElement(rootPath + "Bit " + ((int)Math.Log(SystemStateConstGen.BYPASS_CH4, 2)).ToString() + ": " + nameof(SystemStateConstGen.BYPASS_CH4) + ".DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(ba_blk, blk => blk._SystemStatus, (ushort)4, SystemStateConstGen.BYPASS_CH4));
            
            // The latched channel flags read the same word as every other entry; only the mask and
            // the name in the key differ.
            doc.SetElement(rootPath + "Bit " + ((int)Math.Log(SystemStateConstGen.COK_LATCHED_CH1, 2)).ToString() + ": " + nameof(SystemStateConstGen.COK_LATCHED_CH1) + ".DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(ba_blk, blk => blk._SystemStatus, (ushort)4, SystemStateConstGen.COK_LATCHED_CH1));
            
            doc.SetElement(rootPath + "Bit " + ((int)Math.Log(SystemStateConstGen.COK_LATCHED_CH2, 2)).ToString() + ": " + nameof(SystemStateConstGen.COK_LATCHED_CH2) + ".DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(ba_blk, blk => blk._SystemStatus, (ushort)4, SystemStateConstGen.COK_LATCHED_CH2));
            
            // STATUS_NOT_OPERATIONAL is the last flag registered, and the method adds nothing else
            // to the document after it.
            doc.SetElement(rootPath + "Bit " + ((int)Math.Log(SystemStateConstGen.STATUS_NOT_OPERATIONAL, 2)).ToString() + ": " + nameof(SystemStateConstGen.STATUS_NOT_OPERATIONAL) + ".DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, uint>(ba_blk, blk => blk._SystemStatus, (ushort)4, SystemStateConstGen.STATUS_NOT_OPERATIONAL));
            #endregion       
}

        /// <summary>
        /// Registers a raw entry and ten flag entries for a ushort monitor-state field that the
        /// caller selects with monitorBlockExp at ba_SystemState, so the same code can serve any
        /// monitor word of a SystemStatusExt block. Keys are pathPrefix plus the flag name and
        /// ".DS", with no bit index, and pathPrefix is joined with no separator.
        /// </summary>
        static private void AddSystemStatusMonitorData(BsonDocument doc, string pathPrefix, BlockAddress ba_SystemState, System.Linq.Expressions.Expression<Func<SystemStatusExt, ushort>> monitorBlockExp)
        {
            // As in the method above, the masks are instance members, so this one instance
            // supplies both the mask values and, through nameof, the key names.
            MonitorStateConst MonitorStateConstGen = new MonitorStateConst();
            // The selector arrives as an expression tree rather than a compiled delegate, and the
            // same tree is handed unchanged to every entry; the raw entry uses it with no width or
            // mask.
            doc.SetElement(pathPrefix + "Raw.DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, ushort>(ba_SystemState, monitorBlockExp));
            // Each flag entry passes 2 with its mask, which goes with the ushort field, where the
            // system-status flags above pass 4 with a uint.
            doc.SetElement(pathPrefix + nameof(MonitorStateConstGen.STATUS_MON_GWM_ACTIVE) + ".DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, ushort>(ba_SystemState, monitorBlockExp, 2, MonitorStateConstGen.STATUS_MON_GWM_ACTIVE));
            doc.SetElement(pathPrefix + nameof(MonitorStateConstGen.STATUS_MON_GWM_ENABLED) + ".DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, ushort>(ba_SystemState, monitorBlockExp, 2, MonitorStateConstGen.STATUS_MON_GWM_ENABLED));
            doc.SetElement(pathPrefix + nameof(MonitorStateConstGen.STATUS_MON_IS_NOK) + ".DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, ushort>(ba_SystemState, monitorBlockExp, 2, MonitorStateConstGen.STATUS_MON_IS_NOK));
            // The latch entries follow the same shape: same address, same selector, and a key of
            // pathPrefix plus the member name.
            doc.SetElement(pathPrefix + nameof(MonitorStateConstGen.STATUS_MON_LATCH_ACTIVE) + ".DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, ushort>(ba_SystemState, monitorBlockExp, 2, MonitorStateConstGen.STATUS_MON_LATCH_ACTIVE));
            doc.SetElement(pathPrefix + nameof(MonitorStateConstGen.STATUS_MON_LATCH_ENABLED) + ".DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, ushort>(ba_SystemState, monitorBlockExp, 2, MonitorStateConstGen.STATUS_MON_LATCH_ENABLED));
            // The hysteresis, suppression and process-value flags share the same word and
            // selector; only the mask and the key name change from one call to the next.
            doc.SetElement(pathPrefix + nameof(MonitorStateConstGen.STATUS_MON_LOWER_HYST_ON) + ".DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, ushort>(ba_SystemState, monitorBlockExp, 2, MonitorStateConstGen.STATUS_MON_LOWER_HYST_ON));
            doc.SetElement(pathPrefix + nameof(MonitorStateConstGen.STATUS_MON_UPPER_HYST_ON) + ".DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, ushort>(ba_SystemState, monitorBlockExp, 2, MonitorStateConstGen.STATUS_MON_UPPER_HYST_ON));
            doc.SetElement(pathPrefix + nameof(MonitorStateConstGen.STATUS_MON_SUPPR_ACTIVE) + ".DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, ushort>(ba_SystemState, monitorBlockExp, 2, MonitorStateConstGen.STATUS_MON_SUPPR_ACTIVE));
            doc.SetElement(pathPrefix + nameof(MonitorStateConstGen.STATUS_MON_SUPPR_ENABLED) + ".DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, ushort>(ba_SystemState, monitorBlockExp, 2, MonitorStateConstGen.STATUS_MON_SUPPR_ENABLED));
            doc.SetElement(pathPrefix + nameof(MonitorStateConstGen.STATUS_MON_PROCVAL_ENABLED) + ".DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, ushort>(ba_SystemState, monitorBlockExp, 2, MonitorStateConstGen.STATUS_MON_PROCVAL_ENABLED));
        }


        /// <summary>
        /// Same shape as the monitor helper, for a ushort digital-input word chosen by
        /// digitalInBlockExp at ba_SystemState: a raw entry, then six flag entries named by
        /// DigitalInStateConst member, each with width 2.
        /// </summary>
        static private void AddSystemStatusDigitalInData(BsonDocument doc, string pathPrefix, BlockAddress ba_SystemState, System.Linq.Expressions.Expression<Func<SystemStatusExt, ushort>> digitalInBlockExp)
        {
            // A fresh instance supplies the digital-input masks and, through nameof, the names
            // used in the keys.
            DigitalInStateConst DigitalInStateConstGen = new DigitalInStateConst();
            doc.SetElement(pathPrefix + "Raw.DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, ushort>(ba_SystemState, digitalInBlockExp));

            // Keys take the form pathPrefix + member name + ".DS"; with a pathPrefix of "In1."
            // this key becomes "In1.STATUS_DIG_IN_ENABLED.DS", and with no trailing dot the name
            // would run straight on from the prefix.
            doc.SetElement(pathPrefix + nameof(DigitalInStateConstGen.STATUS_DIG_IN_ENABLED) + ".DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, ushort>(ba_SystemState, digitalInBlockExp, 2, DigitalInStateConstGen.STATUS_DIG_IN_ENABLED));
            doc.SetElement(pathPrefix + nameof(DigitalInStateConstGen.STATUS_DIG_IN_ACTIVE) + ".DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, ushort>(ba_SystemState, digitalInBlockExp, 2, DigitalInStateConstGen.STATUS_DIG_IN_ACTIVE));
            // The polarity flag reads the same word as the others; whether the input counts as
            // active is exposed separately by the STATUS_DIG_IN_ACTIVE entry above.
            doc.SetElement(pathPrefix + nameof(DigitalInStateConstGen.STATUS_DIG_IN_POLARITY_HIGH) + ".DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, ushort>(ba_SystemState, digitalInBlockExp, 2, DigitalInStateConstGen.STATUS_DIG_IN_POLARITY_HIGH));
            // The three debounce flags are separate masks in the same word and get three separate
            // keys, each read through the same selector and width.
            doc.SetElement(pathPrefix + nameof(DigitalInStateConstGen.STATUS_DIG_IN_DEBOUNCE_ENABLED) + ".DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, ushort>(ba_SystemState, digitalInBlockExp, 2, DigitalInStateConstGen.STATUS_DIG_IN_DEBOUNCE_ENABLED));
            doc.SetElement(pathPrefix + nameof(DigitalInStateConstGen.STATUS_DIG_IN_DEBOUNCE_ON) + ".DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, ushort>(ba_SystemState, digitalInBlockExp, 2, DigitalInStateConstGen.STATUS_DIG_IN_DEBOUNCE_ON));
            doc.SetElement(pathPrefix + nameof(DigitalInStateConstGen.STATUS_DIG_IN_DEBOUNCE_ACTIVE) + ".DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, ushort>(ba_SystemState, digitalInBlockExp, 2, DigitalInStateConstGen.STATUS_DIG_IN_DEBOUNCE_ACTIVE));

        }
}
}
