/*
 * Provides two abstract bases: one for binary functions, which adds a number-to-tag lookup, and
 * one for numeric functions, which writes a monitored output's limit data into the container's
 * status metadata. Both public numeric methods follow the same read-modify-write order: fetch the
 * status BSON document from the configuration container, set entries on it, then store it back
 * with ProfileHelper.SetStatusMetaData. The status entries read one word of the SystemStatus
 * block's _MonitoringStatus array, picked by a 1-based monitor index. WriteStatusMetaData also
 * fills a gauge widget, an alarm event entry and a slot in the event capture block for the same
 * monitor.
 */
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using PelraVia.DefaultDataDescriptions;
using BsonParser;
using WendyBaseInterface.WendyProfile;
using System;
using WendyProfileModule;
using WendyProfileModule.Interfaces;
using WendyProfileModule.Common;
using System.Windows;
using CommonDeviceInterface.Profile;
using WendyProfileModule.Common;
using GenericUIModule.WidgetDescription;

namespace LanviVia.Profile.Functions
{
    /// <summary>
    /// Base for binary functions; it adds only the GetTag lookup to AbstractBinaryFunction.
    /// </summary>
    public abstract class AbstractTempProcBinaryFunction : AbstractBinaryFunction
    {
        /// <summary>
        /// Passes every argument unchanged to the base constructor and adds no state of its own.
        /// </summary>
        public AbstractTempProcBinaryFunction(string name, string moduleKey, string displayNameId, string descriptionId, ushort funcId)
            : base(name, moduleKey, displayNameId, descriptionId, funcId) 
        {}

        /// <summary>
        /// Maps numbers 1 to 8 to tags 65 to 72, i.e. 64 + number; any other number gives 0.
        /// </summary>
        protected ushort GetTag(byte number)
        {
            // Number 3 gives 67. Number 0 and numbers 9 to 255 all give 0, so a result of 0 means
            // the number was outside 1 to 8.
            switch (number)
            {
                case 1: return 65;
                case 2: return 66;
                case 3: return 67;
                case 4: return 68;
                case 5: return 69;
                case 6: return 70;
                case 7: return 71;
                case 8: return 72;
                default: return 0;
            }
        }
    }

    /// <summary>
    /// Base for numeric functions; its methods build metadata for one monitored output from the
    /// measurement, its scalar source and the monitoring block address.
    /// </summary>
    public abstract class AbstractTempProcNumericFunction : AbstractNumericFunction
    {
        /// <summary>
        /// Passes every argument unchanged to the base constructor and adds no state of its own.
        /// </summary>
        public AbstractTempProcNumericFunction(string name, string moduleKey, string displayNameId, string descriptionId, ushort funcId)
            : base(name, moduleKey, displayNameId, descriptionId, funcId)
        { }

        /// <summary>
        /// Points the measurement's limit-suppression entry at the monitor's status word in the
        /// system status block (25, 1, 0), using the suppressed-active value.
        /// </summary>
        public void WriteLimitSuppression(AtgContainer configContainer, IScalarMeasurement scalarMeasurement, AbstractScalarSource scalarSource, Monitoring monitor)
        {
            // The instance is created only to read the status constants passed to
            // CreateBlockDataSource below.
            MonitorStateConst monStateConst = new MonitorStateConst();
            // Component, index 1 and sub-index 0 of the system status data; WriteStatusMetaData
            // uses the same address, so both methods read the same _MonitoringStatus array.
            BlockAddress MonSys = new BlockAddress(BlockAddress.COMPONENT_SYSTEM_STATUSDATA, 1, 0);
            // The document fetched here is changed by LimitHelper and must be stored back at the
            // end, or the suppression entry is not kept in the container.
            BsonDocument statusMetaData = ProfileHelper.GetStatusMetaData(configContainer);
            // Monitor index is 1-based, so Index 1 reads _MonitoringStatus[0].
            BlockDataSource statusSuppressed = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(MonSys, blk => blk._MonitoringStatus[monitor.Index - 1], (ushort)2, monStateConst._STATUS_MON_SUPPR_ACTIVE);
            // A measurement with no channel is given channel number 1.
            LimitHelper.SetMetaDataLimitSuppression(statusMetaData, scalarMeasurement.MetaDataGuiPath, statusSuppressed, scalarMeasurement.MeasureChannel, scalarMeasurement.MeasureChannel == ChannelEnum.NoChannel ? 1 : (int)scalarMeasurement.MeasureChannel);
            // Stores the changed document back into the container and completes the
            // read-modify-write begun above.
            ProfileHelper.SetStatusMetaData(configContainer, statusMetaData);
        }

        /// <summary>
        /// Fills the linear gauge widget and the event entry for one monitored output; gaugeNumber
        /// picks both the widget name and the "Data.AlarmN." event path.
        /// </summary>
        public override void WriteStatusMetaData(AtgContainer configContainer, IScalarMeasurement scalarMeasurement, AbstractScalarSource scalarSource, byte chNumber, byte gaugeNumber, BlockAddress _ba_Monitoring)
        {
            // Same read-modify-write order as WriteLimitSuppression: the document is changed entry
            // by entry and stored back at the end of the method.
            BsonDocument statusMetaData = ProfileHelper.GetStatusMetaData(configContainer);
            BlockAddress MonSys = new BlockAddress(BlockAddress.COMPONENT_SYSTEM_STATUSDATA, 1, 0);
            // Both sources read the same monitoring status word and differ only in the constant
            // passed last. The "not OK" constant feeds the alarm state, and the latch constant
            // feeds the latched flag.
            BlockDataSource status = null;
            BlockDataSource statusLatch = null;
            MonitorStateConst monStateConst = new MonitorStateConst();
            // _ba_Monitoring.Index is 1-based here as well, so index 1 reads _MonitoringStatus[0].
            status = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(MonSys, blk => blk._MonitoringStatus[_ba_Monitoring.Index - 1], (ushort)2, monStateConst.STATUS_MON_IS_NOK);
            statusLatch = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(MonSys, blk => blk._MonitoringStatus[_ba_Monitoring.Index - 1], (ushort)2, monStateConst.STATUS_MON_LATCH_ACTIVE);
            // These four stay null when their limit is inactive; the event section below tests
            // them for null to choose between a data source entry (.DS) and a constant 0 (.C).
            BlockDataSource limit1mmdLowerLimitValue = null;
            BlockDataSource limit2mmdUpperLimitValue = null;
            BlockDataSource limit1mmdLowerHysteresisValue = null;
            BlockDataSource limit2mmdUpperHysteresisValue = null;
            // Despite the variable names, limit B reads the upper limit and upper hysteresis, and
            // limit A reads the lower ones.
            if (this.LimitB_Active) { limit1mmdLowerLimitValue = BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(_ba_Monitoring, blk => blk._Threshold._UpperLimitValue, null, null); limit1mmdLowerHysteresisValue = BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(_ba_Monitoring, blk => blk._Threshold._UpperHysteresisValue, null, null); }
            // Limit A supplies the lower limit and lower hysteresis, which feed the NegDangerAlarm
            // entries and event Limit1.
            if (this.LimitA_Active) { limit2mmdUpperLimitValue = BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(_ba_Monitoring, blk => blk._Threshold._LowerLimitValue, null, null); limit2mmdUpperHysteresisValue = BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(_ba_Monitoring, blk => blk._Threshold._LowerHysteresisValue, null, null); }

            // Status bar
            string path = scalarMeasurement.MetaDataGuiPath + ".Widgets." + UIMetaDataPaths.GetWidgetName(scalarSource.Name, "LinGaugeStatic", "DO" + (int)gaugeNumber) + ".";
            // Widget type, version and priority are fixed for every gauge.
            statusMetaData.SetElement(path + "UIType.Name.C", "LinGaugeStatic");
            statusMetaData.SetElement(path + "UIType.Version.C", 1);
            statusMetaData.SetElement(path + "UIPriority.C", 1);
            // Sources whose name ends in "A" sort at 140 + gauge, the others at 160 + gauge, so
            // gauge 2 of an "A" source gets order 142.
            statusMetaData.SetElement(path + "UIOrder.C", 130 + (scalarSource.Name.EndsWith("A") ? 10 : 30) + gaugeNumber);
            // The display name is given as a string id, not as text.
            statusMetaData.SetElement(path + "Name.TT", scalarSource.DisplayNameStringId);
            // The source label is written only when SrcInfo has text; it is then passed as
            // parameter TTP0 of the "lblDout_X" label.
            if (!string.IsNullOrEmpty(SrcInfo))
            {
                statusMetaData.SetElement(path + "SrcName.TT", "lblDout_X");
                statusMetaData.SetElement(path + "SrcName.TTP0", SrcInfo);
            }

            // Limit B fills the positive alarm and limit A the negative alarm; both alarms share
            // the same state and latch sources, so the widget shows one monitor status for either
            // side.
            if (this.LimitB_Active)
            {
                statusMetaData.SetElement(path + "PosDangerAlarm.State.DS", status);
                statusMetaData.SetElement(path + "PosDangerAlarm.Latched.DS", statusLatch);
                // The threshold gets the same scale as the value (Value.S below), so the limit and
                // the live value are shown on one footing.
                statusMetaData.SetElement(path + "PosDangerAlarm.Threshold.DS", limit1mmdLowerLimitValue);
                // The casts to NumericScalarSource throw if a non-numeric source reaches this
                // method.
                statusMetaData.SetElement(path + "PosDangerAlarm.Threshold.S", (float)((NumericScalarSource)scalarSource).Scale);
                statusMetaData.SetElement(path + "PosDangerAlarm.Hysteresis.DS", limit1mmdLowerHysteresisValue);
            }
            if (this.LimitA_Active)
            { 
                statusMetaData.SetElement(path + "NegDangerAlarm.State.DS", status);
                statusMetaData.SetElement(path + "NegDangerAlarm.Latched.DS", statusLatch);
                statusMetaData.SetElement(path + "NegDangerAlarm.Threshold.DS", limit2mmdUpperLimitValue);
                statusMetaData.SetElement(path + "NegDangerAlarm.Threshold.S", (float)((NumericScalarSource)scalarSource).Scale);
                statusMetaData.SetElement(path + "NegDangerAlarm.Hysteresis.DS", limit2mmdUpperHysteresisValue);
            }
            // Range, value and unit entries are written on every call, whichever limits are
            // active; the gauge starts at RangeMin.
            statusMetaData.SetElement(path + "MeasRangeMax.C", ((NumericScalarSource)scalarSource).RangeMax);
            statusMetaData.SetElement(path + "MeasRangeMin.C", ((NumericScalarSource)scalarSource).RangeMin);
            // Value.DS is the source's live value source and Value.S its scale as a float.
            statusMetaData.SetElement(path + "Value.DS", ((NumericScalarSource)scalarSource).ValueSource);
            statusMetaData.SetElement(path + "StartValue.C", ((NumericScalarSource)scalarSource).RangeMin);
            statusMetaData.SetElement(path + "Value.S", (float)((NumericScalarSource)scalarSource).Scale);
            statusMetaData.SetElement(path + "Unit.C", scalarSource.UnitId);
            // COK.DS comes from the measurement's not-OK data source.
            statusMetaData.SetElement(path + "COK.DS", scalarMeasurement.MeasurementNotOkBlockDataSource);

            // Events
            path = "Data.Alarm" + gaugeNumber + ".";
            // The event names its data source by the scalar source's Id.
            statusMetaData.SetElement(path + "DataSource.C", scalarSource.Id);
            // Function ids 2 and 3 are swapped in the event code; the other ids pass through
            // unchanged, and ids above 6 write no function value.
            if (this.FuncId == 0) { statusMetaData.SetElement(path + "Function.C", (ushort)0); }
            else if (this.FuncId == 1) { statusMetaData.SetElement(path + "Function.C", (ushort)1); }
            else if (this.FuncId == 3) { statusMetaData.SetElement(path + "Function.C", (ushort)2); }
            else if (this.FuncId == 2) { statusMetaData.SetElement(path + "Function.C", (ushort)3); }
            else if (this.FuncId == 4) { statusMetaData.SetElement(path + "Function.C", (ushort)4); }
            else if (this.FuncId == 5) { statusMetaData.SetElement(path + "Function.C", (ushort)5); }
            else if (this.FuncId == 6) { statusMetaData.SetElement(path + "Function.C", (ushort)6); }
            // Event Limit1 carries the lower limit (limit A) and Limit2 the upper limit (limit B);
            // a missing limit is written as a constant 0.
            if (limit2mmdUpperLimitValue != null) { statusMetaData.SetElement(path + "Limit1.DS", limit2mmdUpperLimitValue); }
            else statusMetaData.SetElement(path + "Limit1.C", (float)0);
            if (limit1mmdLowerLimitValue != null) { statusMetaData.SetElement(path + "Limit2.DS", limit1mmdLowerLimitValue); }
            else statusMetaData.SetElement(path + "Limit2.C", (float)0);
            // Only one hysteresis slot exists, so the upper hysteresis wins when both limits are
            // active.
            if (limit1mmdLowerHysteresisValue != null) { statusMetaData.SetElement(path + "Hysteresis.DS", limit1mmdLowerHysteresisValue); }
            else if (limit2mmdUpperHysteresisValue != null) { statusMetaData.SetElement(path + "Hysteresis.DS", limit2mmdUpperHysteresisValue); }
            else statusMetaData.SetElement(path + "Hysteresis.C", (float)0);
            // Unit ids go through i18nManager.GetUnitId before they are stored; both limits also
            // get IV set to true, while the hysteresis gets a unit but no IV entry.
            statusMetaData.SetElement(path + "Limit1.U", i18nManager.GetUnitId(scalarSource.UnitId));
            statusMetaData.SetElement(path + "Limit1.IV", true);
            statusMetaData.SetElement(path + "Limit2.U", i18nManager.GetUnitId(scalarSource.UnitId));
            statusMetaData.SetElement(path + "Limit2.IV", true);
            statusMetaData.SetElement(path + "Hysteresis.U", i18nManager.GetUnitId(scalarSource.UnitId));
            // The event state reads the same status source as the widget alarms, so both follow
            // one monitoring status word.
            statusMetaData.SetElement(path + "State.DS", status);
            statusMetaData.SetElement(path + "State.IV", true);
            // Event capture block 0x61/0x01; for gauges 1 to 6 the monitoring address is stored at
            // that gauge's event index so the event records this monitor.
            DataCaptureEvt evtBlk = configContainer.GetBlock<DataCaptureEvt>(0x61, 0x01);
            // Gauge numbers outside 1 to 6 get no event id and no capture data source.
            switch (gaugeNumber)
            {
                // For gauge 1, St_Analog01 gives both the event id written under State.EVT and the
                // slot in evtBlk.Datasource that receives this monitor's address.
                case 1:
                    statusMetaData.SetElement(path + "State.EVT", EventIdHelper.GetIDEventID((uint)ProfileEventIDs.St_Analog01));
                    evtBlk.Datasource[(EventIdHelper.GetIDEventIndex((uint)ProfileEventIDs.St_Analog01))] = _ba_Monitoring;
                    break;
                case 2:
                    statusMetaData.SetElement(path + "State.EVT", EventIdHelper.GetIDEventID((uint)ProfileEventIDs.St_Analog02));
                    evtBlk.Datasource[(EventIdHelper.GetIDEventIndex((uint)ProfileEventIDs.St_Analog02))] = _ba_Monitoring;
                    break;
                case 3:
                    statusMetaData.SetElement(path + "State.EVT", EventIdHelper.GetIDEventID((uint)ProfileEventIDs.St_Analog03));
                    evtBlk.Datasource[(EventIdHelper.GetIDEventIndex((uint)ProfileEventIDs.St_Analog03))] = _ba_Monitoring;
                    break;
                case 4:
                    statusMetaData.SetElement(path + "State.EVT", EventIdHelper.GetIDEventID((uint)ProfileEventIDs.St_Analog04));
                    evtBlk.Datasource[(EventIdHelper.GetIDEventIndex((uint)ProfileEventIDs.St_Analog04))] = _ba_Monitoring;
                    break;
                case 5:
                    statusMetaData.SetElement(path + "State.EVT", EventIdHelper.GetIDEventID((uint)ProfileEventIDs.St_Analog05));
                    evtBlk.Datasource[(EventIdHelper.GetIDEventIndex((uint)ProfileEventIDs.St_Analog05))] = _ba_Monitoring;
                    break;
                case 6:
                    statusMetaData.SetElement(path + "State.EVT", EventIdHelper.GetIDEventID((uint)ProfileEventIDs.St_Analog06));
                    evtBlk.Datasource[(EventIdHelper.GetIDEventIndex((uint)ProfileEventIDs.St_Analog06))] = _ba_Monitoring;
                    break;
            }
            // Stores the document back into the container and completes the read-modify-write
            // begun at the top of the method.
            ProfileHelper.SetStatusMetaData(configContainer, statusMetaData);
        }

        /// <summary>
        /// Public variant covering numbers 1 to 16, mapped to tags 65 to 80 (64 + number); any
        /// other number gives 0.
        /// </summary>
        public ushort GetTag(byte number)
        {
            // This class derives from AbstractNumericFunction, so this lookup stands beside the
            // binary class's version and does not hide it. For example, number 12 gives 76, and 0
            // or 17 and above give 0.
            switch (number)
            {
                case 1: return 65;
                case 2: return 66;
                case 3: return 67;
                case 4: return 68;
                case 5: return 69;
                case 6: return 70;
                case 7: return 71;
                case 8: return 72;
                case 9: return 73;
                case 10: return 74;
                case 11: return 75;
                case 12: return 76;
                case 13: return 77;
                case 14: return 78;
                case 15: return 79;
                case 16: return 80;
                default: return 0;
            }
        }

        /// <summary>
        /// Numbers 1 to 16 select the matching reset-latch function address; any other number falls
        /// back to the off function address.
        /// </summary>
        protected BlockAddress GetFunctionAddress(byte number)
        {
            // Number 5 returns _ba_FunctionResetLatch5. Number 0 and numbers 17 to 255 return
            // _ba_FunctionOff rather than an error, so a caller cannot tell a bad number from an
            // intended off function.
            switch (number)
            {
                case 1: return TempProcDigitalInViewModel._ba_FunctionResetLatch1;
                case 2: return TempProcDigitalInViewModel._ba_FunctionResetLatch2;
                case 3: return TempProcDigitalInViewModel._ba_FunctionResetLatch3;
                case 4: return TempProcDigitalInViewModel._ba_FunctionResetLatch4;
                case 5: return TempProcDigitalInViewModel._ba_FunctionResetLatch5;
                case 6: return TempProcDigitalInViewModel._ba_FunctionResetLatch6;
                case 7: return TempProcDigitalInViewModel._ba_FunctionResetLatch7;
                case 8: return TempProcDigitalInViewModel._ba_FunctionResetLatch8;
                case 9: return TempProcDigitalInViewModel._ba_FunctionResetLatch9;
                case 10: return TempProcDigitalInViewModel._ba_FunctionResetLatch10;
                case 11: return TempProcDigitalInViewModel._ba_FunctionResetLatch11;
                case 12: return TempProcDigitalInViewModel._ba_FunctionResetLatch12;
                case 13: return TempProcDigitalInViewModel._ba_FunctionResetLatch13;
                case 14: return TempProcDigitalInViewModel._ba_FunctionResetLatch14;
                case 15: return TempProcDigitalInViewModel._ba_FunctionResetLatch15;
                case 16: return TempProcDigitalInViewModel._ba_FunctionResetLatch16;
                default: return TempProcDigitalInViewModel._ba_FunctionOff;
            }
        }
    }
}
