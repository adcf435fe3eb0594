/*
 * Provides two abstract bases for functions: a binary one that adds only a number-to-tag lookup,
 * and a numeric one that writes gauge, alarm and limit-suppression metadata into the container's
 * status document. Each numeric writer makes the same round trip. It fetches the status BSON
 * document with ProfileHelper.GetStatusMetaData, sets elements on it by dotted path, and stores it
 * back with ProfileHelper.SetStatusMetaData, so the final store has to run for the edits to be
 * kept. WriteStatusMetaData also assigns the given monitoring block into event slots of the
 * DataCaptureEvt block at (97, 1). GetFunctionAddress maps numbers 1 to 16 to reset-latch block
 * addresses that are held as statics on TempProcDigitalInViewModel.
 */
using System;
using DravaRia.AtgCommunication;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using BsonParser;
using CommonDeviceInterface.Profile;
using DixonProfileModule.Common;
using LimitHelper = DixonProfileModule.Common.LimitHelper;
using GenericUIModule.WidgetDescription;
using WendyProfileModule;
using WendyProfileModule.Common;
using WendyProfileModule.Interfaces;

namespace GalveTo.Profile.Functions
{
    /// <summary>
    /// Base for binary functions; on top of AbstractBinaryFunction it adds only the tag lookup
    /// below.
    /// </summary>
    public abstract class AbstractTempProcBinaryFunction : AbstractBinaryFunction
    {
        public AbstractTempProcBinaryFunction(string name,string moduleKey, string displayNameId, string descriptionId, ushort funcId) : base(name, moduleKey, displayNameId, descriptionId, funcId)
        {
        }

        /// <summary>
        /// Maps numbers 1 to 8 to tags 65 to 72, which is 64 plus the number, so 3 gives 67. Both 0
        /// and any number above 8 give 0. The numeric class below has its own public GetTag that
        /// extends the same pattern up to 16.
        /// </summary>
        protected ushort GetTag(byte number)
        {
            switch (number)
            {
                case 1:
                    return 65;
                case 2:
                    return 66;
                case 3:
                    return 67;
                case 4:
                    return 68;
                case 5:
                    return 69;
                case 6:
                    return 70;
                case 7:
                    return 71;
                case 8:
                    return 72;
                default:
                    return 0;
            }
        }
    }

    /// <summary>
    /// Base for numeric functions; what it writes depends on the LimitA_Active and LimitB_Active
    /// values that each subclass reports.
    /// </summary>
    public abstract class AbstractTempProcNumericFunction : AbstractNumericFunction
    {
        public AbstractTempProcNumericFunction(string name, string moduleKey, string displayNameId, string descriptionId, ushort funcId) : base(name, moduleKey, displayNameId, descriptionId, funcId)
        {
        }

       /// <summary>
        /// Abstract function method to create the limit suppression meta data in container.
        /// </summary>
        public void WriteLimitSuppression(AtgContainer configContainer, IScalarMeasurement scalarMeasurement, AbstractScalarSource scalarSource, Monitoring monitor)
        {
            // The status document is fetched once, edited in place, and only written back at the
            // end of the method.
            BsonDocument container = ProfileHelper.GetStatusMetaData(configContainer);
            // The name, value and id stay null or 0 unless the measurement is a
            // TempProcCompositeValueViewModel; a null name later falls back to "lblActive".
            string name = null;
            string value = null;
            int id = 0;

            //Guage?
            if (scalarMeasurement is TempProcCompositeValueViewModel)
            {
                //Name + Value for RadioButton routine
                name = "lblCalculation_0";
                // The composite's Index serves both as the radio-button value string and as the
                // numeric id, so Index 2 gives value "2" and id 2.
                value = ((TempProcCompositeValueViewModel)scalarMeasurement).Index.ToString();
                id = ((TempProcCompositeValueViewModel)scalarMeasurement).Index;
            }

            // The suppression data source is keyed by the monitoring block's index, not by the
            // channel. In the channel argument passed next, Common is sent as 1 and every other
            // channel as its enum value.
            BlockDataSource dataSource = MonitoringBlockDataSourceHelper.CreateMonitoringSupprActiveBDS((int)monitor.Index);

            //Now fill or empty metadata paths for gauge widgets
            LimitHelper.SetMetaDataLimitSuppression(container,
                         scalarMeasurement.MetaDataGuiPath,
                         scalarMeasurement.MeasureChannel,                       //key
                //Set Channel "1" for "Common" Measurement
                (scalarMeasurement.MeasureChannel == ChannelEnum.Common) ? 1 : (int)scalarMeasurement.MeasureChannel, //obsolete
                dataSource,
                name ?? "lblActive", value,
                true,   //IsChecked
                id);
            // Stores the edited document; if this call is skipped, the suppression entries never
            // reach the container.
            ProfileHelper.SetStatusMetaData(configContainer, container);
        }

        /// <summary>
        /// Writes one LinGaugeStatic widget under the measurement's GUI path and one Data.Alarm
        /// entry for the gauge number, then links the monitoring block to an event. chNumber is not
        /// read here. scalarSource must be a NumericScalarSource, because the casts below throw
        /// InvalidCastException for any other type.
        /// </summary>
        public override void WriteStatusMetaData(AtgContainer configContainer, IScalarMeasurement scalarMeasurement, AbstractScalarSource scalarSource, byte chNumber, byte gaugeNumber, BlockAddress _ba_Monitoring)
        {
            BsonDocument container = ProfileHelper.GetStatusMetaData(configContainer);

            BlockDataSource _bds_monitoring_nok = null;
            BlockDataSource _bds_monitoring_latched = null;

            // The NOK and latch data sources are built on every call, but they are written only
            // for active limits and for the alarm State entry.
            _bds_monitoring_nok = MonitoringBlockDataSourceHelper.CreateMonitoringNokBDS((int)_ba_Monitoring.Index);
            _bds_monitoring_latched = MonitoringBlockDataSourceHelper.CreateMonitoringLatchActiveBDS((int)_ba_Monitoring.Index);

            // DataSources for LimitB and Hysteresis value
            BlockDataSource _bdh_threshold_UpperLimitValue = null;
            BlockDataSource _bdh_threshold_UpperHysteresisLimitValue = null;
            BlockDataSource _bdh_threshold_LowerLimitValue = null;
            BlockDataSource _bdh_threshold_LowerHysteresisLimitValue = null;

            // The upper (B) and lower (A) threshold sources stay null when the function does not
            // use that limit. The null checks in the alarm section then write a constant 0
            // instead.
            if (this.LimitB_Active)
            {
                // Each source points at a float field inside the monitoring block's _Threshold,
                // chosen by the lambda.
                _bdh_threshold_UpperLimitValue = BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(_ba_Monitoring, blk => blk._Threshold._UpperLimitValue);
                _bdh_threshold_UpperHysteresisLimitValue = BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(_ba_Monitoring, blk => blk._Threshold._UpperHysteresisValue);
            }

            if (this.LimitA_Active)
            {
                _bdh_threshold_LowerLimitValue = BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(_ba_Monitoring, blk => blk._Threshold._LowerLimitValue);
                _bdh_threshold_LowerHysteresisLimitValue = BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(_ba_Monitoring, blk => blk._Threshold._LowerHysteresisValue);
            }

            string path = scalarMeasurement.MetaDataGuiPath + ".Widgets";
            string path_w = "";

            // The widget name is derived from the source name, the widget type and a "DO" plus
            // gauge-number suffix, so gauge 2 gives DO2.
            path_w = path + "." + UIMetaDataPaths.GetWidgetName(scalarSource.Name, "LinGaugeStatic", "DO" + gaugeNumber);

            container.SetElement(path_w + ".UIType.Name.C", "LinGaugeStatic");
            container.SetElement(path_w + ".UIType.Version.C", 1);
            container.SetElement(path_w + ".UIPriority.C", 1);
            // Orders the widgets as 140 plus the gauge number for sources whose name ends in "A",
            // and 160 plus the gauge number otherwise. For gauge 2 that gives 142 or 162.
            container.SetElement(path_w + ".UIOrder.C", 130 + (scalarSource.Name.EndsWith("A") ? 10 : 30) + gaugeNumber);
            container.SetElement(path_w + ".Name.TT", scalarSource.DisplayNameStringId);
            // The source label entries are written only when SrcInfo has text, which is then
            // passed as the label's parameter.
            if (!string.IsNullOrEmpty(SrcInfo))
            {
                container.SetElement(path_w + ".SrcName.TT", "lblDout_X");
                container.SetElement(path_w + ".SrcName.TTP0", SrcInfo);
            }

            if (this.LimitB_Active)
            {
                // Limit B feeds the positive alarm and Limit A the negative alarm, and both share
                // the same NOK and latch sources.
                container.SetElement(path_w + ".PosDangerAlarm.State.DS", _bds_monitoring_nok);
                container.SetElement(path_w + ".PosDangerAlarm.Latched.DS", _bds_monitoring_latched);
                container.SetElement(path_w + ".PosDangerAlarm.Threshold.DS", _bdh_threshold_UpperLimitValue);
                // The threshold and the value entry below both use the source's Scale, cast to
                // float.
                container.SetElement(path_w + ".PosDangerAlarm.Threshold.S", (float)((NumericScalarSource)scalarSource).Scale);
                container.SetElement(path_w + ".PosDangerAlarm.Hysteresis.DS", _bdh_threshold_UpperHysteresisLimitValue);
            }

            if (this.LimitA_Active)
            {
                container.SetElement(path_w + ".NegDangerAlarm.State.DS", _bds_monitoring_nok);
                container.SetElement(path_w + ".NegDangerAlarm.Latched.DS", _bds_monitoring_latched);
                container.SetElement(path_w + ".NegDangerAlarm.Threshold.DS", _bdh_threshold_LowerLimitValue);
                container.SetElement(path_w + ".NegDangerAlarm.Threshold.S", (float)((NumericScalarSource)scalarSource).Scale);
                container.SetElement(path_w + ".NegDangerAlarm.Hysteresis.DS", _bdh_threshold_LowerHysteresisLimitValue);
            }

            // Range, value, unit and COK entries are written whatever the limit flags are; the
            // start value is set to the range minimum.
            container.SetElement(path_w + ".MeasRangeMax.C", ((NumericScalarSource)scalarSource).RangeMax);
            container.SetElement(path_w + ".MeasRangeMin.C", ((NumericScalarSource)scalarSource).RangeMin);
            container.SetElement(path_w + ".Value.DS", ((NumericScalarSource)scalarSource).ValueSource);
            container.SetElement(path_w + ".StartValue.C", ((NumericScalarSource)scalarSource).RangeMin);
            container.SetElement(path_w + ".Value.S", (float)((NumericScalarSource)scalarSource).Scale);
            container.SetElement(path_w + ".Unit.C", scalarSource.UnitId);
            container.SetElement(path_w + ".COK.DS", scalarMeasurement.MeasurementNotOkBlockDataSource);

            // Switches to the alarm branch of the document. Gauge 3 gives "Data.Alarm3.", which,
            // unlike the widget path, already ends in a dot.
            path_w = "Data.Alarm" + gaugeNumber + ".";

            container.SetElement(path_w + "DataSource.C", scalarSource.Id);
            // FuncId is translated into the stored function code. Ids 0, 1, 4, 5 and 6 keep their
            // value while 2 and 3 swap, so FuncId 3 stores 2; any other id writes no Function
            // entry.
            if (this.FuncId == 0)
                container.SetElement(path_w + "Function.C", (ushort)0);
            else if (this.FuncId == 1)
                container.SetElement(path_w + "Function.C", (ushort)1);
            else if (this.FuncId == 3)
                container.SetElement(path_w + "Function.C", (ushort)2);
            else if (this.FuncId == 2)
                container.SetElement(path_w + "Function.C", (ushort)3);
            else if (this.FuncId == 4)
                container.SetElement(path_w + "Function.C", (ushort)4);
            else if (this.FuncId == 5)
                container.SetElement(path_w + "Function.C", (ushort)5);
            else if (this.FuncId == 6)
                container.SetElement(path_w + "Function.C", (ushort)6);
            // Limit1 holds the lower threshold and Limit2 the upper one. Each is written as a
            // data-source link when that limit is active, and as a constant 0 otherwise.
            if (_bdh_threshold_LowerLimitValue != null)
                container.SetElement(path_w + "Limit1.DS", _bdh_threshold_LowerLimitValue);
            else
                container.SetElement(path_w + "Limit1.C", 0f);
            if (_bdh_threshold_UpperLimitValue != null)
                container.SetElement(path_w + "Limit2.DS", _bdh_threshold_UpperLimitValue);
            else
                container.SetElement(path_w + "Limit2.C", 0f);
            // Only one hysteresis entry exists. The upper one is used when LimitB is active,
            // otherwise the lower one when LimitA is active, otherwise a constant 0.
            if (_bdh_threshold_UpperHysteresisLimitValue != null)
                container.SetElement(path_w + "Hysteresis.DS", _bdh_threshold_UpperHysteresisLimitValue);
            else if (_bdh_threshold_LowerHysteresisLimitValue != null)
                container.SetElement(path_w + "Hysteresis.DS", _bdh_threshold_LowerHysteresisLimitValue);
            else
                container.SetElement(path_w + "Hysteresis.C", 0f);
            // Each unit goes through i18nManager.GetUnitId on the source's UnitId, and the IV
            // flags are set to true for both limits and for the state.
            container.SetElement(path_w + "Limit1.U", i18nManager.GetUnitId(scalarSource.UnitId));
            container.SetElement(path_w + "Limit1.IV", true);
            container.SetElement(path_w + "Limit2.U", i18nManager.GetUnitId(scalarSource.UnitId));
            container.SetElement(path_w + "Limit2.IV", true);
            container.SetElement(path_w + "Hysteresis.U", i18nManager.GetUnitId(scalarSource.UnitId));
            container.SetElement(path_w + "State.DS", _bds_monitoring_nok);
            container.SetElement(path_w + "State.IV", true);

            // Fetches the event block at (97, 1); the switch below assigns the monitoring block
            // into its Datasource array.
            DataCaptureEvt _event_block = configContainer.GetBlock<DataCaptureEvt>(97, 1);
            // Gauges 1 to 6 map to event codes 0x0A01 to 0x0A06. Gauge 4, for example, uses 0x0A04
            // both for the State.EVT id and for the Datasource slot index. Any other gauge number
            // sets no event and leaves the event block unchanged.
            switch (gaugeNumber)
            {
                case 0x1:
                    container.SetElement(path_w + "State.EVT", EventIdHelper.GetIDEventID((uint)0x0A01));
      
                    _event_block.Datasource[EventIdHelper.GetIDEventIndex((uint)0x0A01)] = _ba_Monitoring;
                    break;
                case 0x2:
                    container.SetElement(path_w + "State.EVT", EventIdHelper.GetIDEventID((uint)0x0A02));
                    
                    _event_block.Datasource[EventIdHelper.GetIDEventIndex((uint)0x0A02)] = _ba_Monitoring;
                    break;
                case 0x3:
                    container.SetElement(path_w + "State.EVT", EventIdHelper.GetIDEventID((uint)0x0A03));
                    
                    _event_block.Datasource[EventIdHelper.GetIDEventIndex((uint)0x0A03)] = _ba_Monitoring;
                    break;
                case 0x4:
                    container.SetElement(path_w + "State.EVT", EventIdHelper.GetIDEventID((uint)0x0A04));
                    
                    _event_block.Datasource[EventIdHelper.GetIDEventIndex((uint)0x0A04)] = _ba_Monitoring;
                    break;
                case 0x5:
                    container.SetElement(path_w + "State.EVT", EventIdHelper.GetIDEventID((uint)0x0A05));
                    
                    _event_block.Datasource[EventIdHelper.GetIDEventIndex((uint)0x0A05)] = _ba_Monitoring;
                    break;
                case 0x6:
                    container.SetElement(path_w + "State.EVT", EventIdHelper.GetIDEventID((uint)0x0A06));
                    
                    _event_block.Datasource[EventIdHelper.GetIDEventIndex((uint)0x0A06)] = _ba_Monitoring;
                    break;
            }

            // Stores all widget and alarm edits back into the container in one call.
            ProfileHelper.SetStatusMetaData(configContainer, container);
        }

        /// <summary>
        /// Public lookup covering numbers 1 to 16 and giving 65 to 80, which is 64 plus the number,
        /// so 16 gives 80. Both 0 and any number above 16 give 0.
        /// </summary>
        public ushort GetTag(byte number)
        {
            switch (number)
            {
                case 1:
                    return 65;
                case 2:
                    return 66;
                case 3:
                    return 67;
                case 4:
                    return 68;
                case 5:
                    return 69;
                case 6:
                    return 70;
                case 7:
                    return 71;
                case 8:
                    return 72;
                case 9:
                    return 73;
                case 10:
                    return 74;
                case 11:
                    return 75;
                case 12:
                    return 76;
                case 13:
                    return 77;
                case 14:
                    return 78;
                case 15:
                    return 79;
                case 16:
                    return 80;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Returns the static reset-latch address for numbers 1 to 16, so 5 gives
        /// _ba_FunctionResetLatch5. Any other number yields _ba_FunctionOff.
        /// </summary>
        protected BlockAddress GetFunctionAddress(byte number)
        {
            switch (number)
            {
                case 1:
                    return TempProcDigitalInViewModel._ba_FunctionResetLatch1;
                case 2:
                    return TempProcDigitalInViewModel._ba_FunctionResetLatch2;
                case 3:
                    return TempProcDigitalInViewModel._ba_FunctionResetLatch3;
                case 4:
                    return TempProcDigitalInViewModel._ba_FunctionResetLatch4;
                case 5:
                    return TempProcDigitalInViewModel._ba_FunctionResetLatch5;
                case 6:
                    return TempProcDigitalInViewModel._ba_FunctionResetLatch6;
                case 7:
                    return TempProcDigitalInViewModel._ba_FunctionResetLatch7;
                case 8:
                    return TempProcDigitalInViewModel._ba_FunctionResetLatch8;
                case 9:
                    return TempProcDigitalInViewModel._ba_FunctionResetLatch9;
                case 10:
                    return TempProcDigitalInViewModel._ba_FunctionResetLatch10;
                case 11:
                    return TempProcDigitalInViewModel._ba_FunctionResetLatch11;
                case 12:
                    return TempProcDigitalInViewModel._ba_FunctionResetLatch12;
                case 13:
                    return TempProcDigitalInViewModel._ba_FunctionResetLatch13;
                case 14:
                    return TempProcDigitalInViewModel._ba_FunctionResetLatch14;
                case 15:
                    return TempProcDigitalInViewModel._ba_FunctionResetLatch15;
                case 16:
                    return TempProcDigitalInViewModel._ba_FunctionResetLatch16;
                default:
                    return TempProcDigitalInViewModel._ba_FunctionOff;
            }
        }
    }
}
