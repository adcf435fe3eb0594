/*
 * Fills one channel's part of the card's status metadata document, and ends by storing that
 * document back in the container. It builds block data sources from two blocks: the system state
 * block, with one bit mask per flag, and the channel's status data block for speed and voltages.
 * It then writes these sources into GUI widget entries (channel-OK flags, current values, an FFT
 * or PeakVue waveform, a trend), into IO entries and into the OPC data path. The same source
 * objects are reused across those paths. What gets written depends on ChannelNumber, the analysis
 * flags, the first scalar source, OrderAnalysisActiv and whether a basic view model exists.
 */
using System.Linq;
using BsonParser;
using CommonServiceLocator;
using CommonUIInterface.I18n;
using CommonUIInterfaces.I18n;
using DravaRia.AtgCommunication;
using GenericUIModule.WidgetDescription;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using WendyProfileModule;
using WendyProfileModule.Interfaces;

namespace DixonProfileModule.ProfileDixon.Dual
{
    public abstract partial class AbstractVibrationMeasurementViewModel
    {
        /// <summary>
        /// Publishes the channel's status flags, live values, waveform and trend widgets, OPC data
        /// and channel info into the status metadata, then writes the document back.
        /// </summary>
        protected virtual void WriteMetadataToContainer(AtgContainer container, Decimation decimationRateAC)
        {
            // Every SetElement below writes into this document, which is handed back to
            // SetStatusMetaData only at the end of the method.
            BsonDocument doc = ProfileHelper.GetStatusMetaData(container);
            var i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();

            // All GUI paths are keyed by the channel number; for channel 2 the waveform widget
            // sits at "GUI.Channels.2.TimeDataWidgets.FFT".
            string channelPath = "GUI.Channels." + ChannelNumber;
            string timeDataWidgetPathFft = channelPath + ".TimeDataWidgets.FFT";
            string timeDataWidgetPathTrend = channelPath + ".TimeDataWidgets.Trend";
            doc.SetElement(channelPath + ".Name.TT", "lblChannel" + ChannelNumber);
            doc.SetElement(channelPath + ".PointId.C", _feeder.PointId);
            // The card info keys are built as "C"+n and "CH"+n, so channel 1 uses "C1"/"CH1"; the
            // name gets text id "lblPointId1" and the value gets the feeder's point id.
            doc.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_NAME("C" + ChannelNumber, "CH" + ChannelNumber) + ".TT", "lblPointId" + ChannelNumber);
            doc.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_VALUE("C" + ChannelNumber, "CH" + ChannelNumber) + ".C", _feeder.PointId);

            SystemStateConst ssc = new SystemStateConst();
            // All five flag sources read the same _SystemStatus field of _ba_SystemState and
            // differ only in the mask they test. This one combines software error, hardware error,
            // temperature shutdown and not-operational, with no channel bits, so it is the same
            // for both channels.
            BlockDataSource coreNokBlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, blk => blk._SystemStatus, 4,
                ssc.SW_ERR | ssc.HW_ERR | ssc.TEMP_SHUTDOWN | ssc.STATUS_NOT_OPERATIONAL);
            // Drives the head flag of the channel-OK widget and, further down, the OPC ChannelOK
            // entry.
            BlockDataSource nokBlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, blk => blk._SystemStatus, 4,
                GetChannelNOkDelayedMask(ChannelNumber));
            // Only ChannelNumber 1 selects the IDX1 bits; any other number, including values
            // outside 1..2, falls to the IDX2 bits.
            BlockDataSource sensorNokBlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, blk => blk._SystemStatus, 4,
                ChannelNumber == 1 ? ssc.SENSOR_IDX1_NOK | ssc.SENSOR_IDX1_NOK_DELAYED : ssc.SENSOR_IDX2_NOK | ssc.SENSOR_IDX2_NOK_DELAYED);
            // Covers AC and DC signal faults, each in its immediate and delayed form.
            BlockDataSource signalNokBlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, blk => blk._SystemStatus, 4,
                ChannelNumber == 1
                    ? ssc.SIGNAL_AC_IDX1_NOK | ssc.SIGNAL_DC_IDX1_NOK | ssc.SIGNAL_AC_IDX1_NOK_DELAYED | ssc.SIGNAL_DC_IDX1_NOK_DELAYED
                    : ssc.SIGNAL_AC_IDX2_NOK | ssc.SIGNAL_DC_IDX2_NOK | ssc.SIGNAL_AC_IDX2_NOK_DELAYED | ssc.SIGNAL_DC_IDX2_NOK_DELAYED);
            // Sets when either the general bypass bit or the bit of this channel is set; the
            // source is also published as Data.IO.BypassCH{n}.
            BlockDataSource bypassBlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, blk => blk._SystemStatus, 4,
                ssc.BYPASS | (ChannelNumber == 1 ? ssc.BYPASS_CH1 : ssc.BYPASS_CH2));

            // Channel OK widget: head flag, then protection, sensor, signal and card health.
            string cokWidgetPath = MetaDataGuiPath + ".Widgets.COK";
            UIMetaDataFlagsWidgetPaths.SetUiWidget(doc, cokWidgetPath, 1, GuiWidgetOrder.CHANNELOK, "lblChannelOk");
            doc.SetElement(cokWidgetPath + ".HeadFlag.TrueColor.C", "ChNotOk");
            doc.SetElement(cokWidgetPath + ".HeadFlag.FalseColor.C", "Ok");
            // The head flag reports the channel as not OK when any bit of the channel NOK mask is
            // set.
            doc.SetElement(cokWidgetPath + ".HeadFlag.State.DS", nokBlockDataSource);
            string[] flagNames = { "lblProtection", "lblSensor", "lblSignal", "lblCardHealth" };
            // Must stay the same length and order as flagNames, because the loop indexes both
            // arrays by flagNames.Length. Flag "1" is protection (bypass), "2" sensor, "3" signal
            // and "4" card health (core).
            BlockDataSource[] flagSources = { bypassBlockDataSource, sensorNokBlockDataSource, signalNokBlockDataSource, coreNokBlockDataSource };
            for (int i = 0; i < flagNames.Length; i++)
            {
                string index = (i + 1).ToString();
                doc.SetElement(cokWidgetPath + UIMetaDataFlagsWidgetPaths.FLAG_NAME(index) + ".TT", flagNames[i]);
                doc.SetElement(cokWidgetPath + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(index) + ".C", "ChNotOk");
                doc.SetElement(cokWidgetPath + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(index) + ".C", "Ok");
                doc.SetElement(cokWidgetPath + UIMetaDataFlagsWidgetPaths.FLAG_STATE(index) + ".DS", flagSources[i]);
            }

            // Current values: speed (tacho frequency in rpm and Hz), DC and AC voltage of the sensor.
            var statusData = new BlockAddress(BlockAddress.COMPONENT_STATUSDATA, (byte)ChannelNumber, 0);
            // One tacho source feeds two fields: field 1 is scaled by 60 and shown with 0 decimals
            // in rpm, and field 2 is unscaled with 1 decimal in Hz; a tacho frequency of 25 shows
            // as 1500 rpm and 25.0 Hz.
            BlockDataSource rotationSpeedBDS = BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(statusData, s => s._TachoFrequency);
            BlockDataSource dcBlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(statusData, s => s._VoltageDC);
            BlockDataSource acBlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(statusData, s => s._VoltagePeakPeakAC);
            string valuesPath = MetaDataGuiPath + ".Widgets.CurrentValues";
            UIMetaDataFieldsWidgetPaths.SetUiWidget(doc, valuesPath, 2, GuiWidgetOrder.SCALAR, "lblValues");
            doc.SetElement(valuesPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME("1") + ".TT", "lblSpeed");
            doc.SetElement(valuesPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("1") + ".DS", rotationSpeedBDS);
            doc.SetElement(valuesPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("1") + ".S", 60.0f);
            doc.SetElement(valuesPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("1") + ".DP", 0);
            doc.SetElement(valuesPath + UIMetaDataFieldsWidgetPaths.FIELD_UNIT("1") + ".C", Units.RotationsPerMinute);
            doc.SetElement(valuesPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME("2") + ".TT", "lblRotationalFrequency");
            doc.SetElement(valuesPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("2") + ".DS", rotationSpeedBDS);
            doc.SetElement(valuesPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("2") + ".DP", 1);
            doc.SetElement(valuesPath + UIMetaDataFieldsWidgetPaths.FIELD_UNIT("2") + ".C", Units.Hertz);
            doc.SetElement(valuesPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME("3") + ".TT", "lblSensorDc");
            doc.SetElement(valuesPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("3") + ".DS", dcBlockDataSource);
            doc.SetElement(valuesPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("3") + ".DP", 2);
            doc.SetElement(valuesPath + UIMetaDataFieldsWidgetPaths.FIELD_UNIT("3") + ".C", Units.Volt);
            doc.SetElement(valuesPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME("4") + ".TT", "lblSensorAc");
            doc.SetElement(valuesPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("4") + ".DS", acBlockDataSource);
            doc.SetElement(valuesPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("4") + ".DP", 2);
            doc.SetElement(valuesPath + UIMetaDataFieldsWidgetPaths.FIELD_UNIT("4") + ".C", Units.Volt);

            // Time data of the channel (block 71, 2068 bytes) feeds the FFT or PeakVue waveform.
            BlockDataSource timeDataBDS = BlockDataSourceHelper.CreateTimeDataBlockDataSource(new BlockAddress(71, (byte)ChannelNumber, 0), 2068);
            // The PeakVue waveform is shown only when UsePeakVueWaveform and PeakVueActiv are both
            // true; otherwise the widget is an FFT.
            bool peakVueWaveform = Analysis.UsePeakVueWaveform && Analysis.PeakVueActiv;
            doc.SetElement(timeDataWidgetPathFft + ".UIType.Name.C", peakVueWaveform ? "PeakVueWaveform" : "FFT");
            doc.SetElement(timeDataWidgetPathFft + ".UIType.Version.C", 1);
            doc.SetElement(timeDataWidgetPathFft + ".UIPriority.C", 1);
            doc.SetElement(timeDataWidgetPathFft + ".UIOrder.C", 20);
            doc.SetElement(timeDataWidgetPathFft + ".Name.C", "");
            doc.SetElement(timeDataWidgetPathFft + ".UnitId.C", peakVueWaveform ? PeakVueUnit : MeasuringRangeUnit);
            if (!peakVueWaveform)
            {
                // A spectrum range is written only for the FFT widget.
                doc.SetElement(timeDataWidgetPathFft + ".SpectrumRange.C", MeasuringRange);
            }
            // The value axis is symmetric around zero: a MeasuringRange of 10 gives -10..10, and
            // in PeakVue mode PeakVueMeasuringRangeMax sets the bounds.
            double waveformRange = peakVueWaveform ? PeakVueMeasuringRangeMax : MeasuringRange;
            doc.SetElement(timeDataWidgetPathFft + ".ValueRangeMin.C", waveformRange * -1);
            doc.SetElement(timeDataWidgetPathFft + ".ValueRangeMax.C", waveformRange);
            doc.SetElement(timeDataWidgetPathFft + ".Data.DS", timeDataBDS);
            doc.SetElement(timeDataWidgetPathFft + ".Data.OA", true);

            // Only the first scalar source is used, and only if it is a NumericScalarSource; with
            // an empty list or another type, both the trend widget and the OPC data are left out.
            NumericScalarSource scalar = ScalarSources.FirstOrDefault() as NumericScalarSource;
            if (scalar != null)
            {
                // Trend of the first evaluation value, drawn from 0 up to the measuring range.
                doc.SetElement(timeDataWidgetPathTrend + ".UIType.Name.C", "Trend");
                doc.SetElement(timeDataWidgetPathTrend + ".UIType.Version.C", 1);
                doc.SetElement(timeDataWidgetPathTrend + ".UIPriority.C", 2);
                doc.SetElement(timeDataWidgetPathTrend + ".UIOrder.C", 10);
                doc.SetElement(timeDataWidgetPathTrend + ".Name.TT", scalar.DisplayNameStringId);
                doc.SetElement(timeDataWidgetPathTrend + ".UnitId.C", scalar.UnitId);
                doc.SetElement(timeDataWidgetPathTrend + ".ValueRangeMin.C", 0.0);
                doc.SetElement(timeDataWidgetPathTrend + ".ValueRangeMax.C", MeasuringRange);
                doc.SetElement(timeDataWidgetPathTrend + ".Value.DS", scalar.ValueSource);
                doc.SetElement(timeDataWidgetPathTrend + ".Value.TD", 100);
            }

            // decimationRateAC, converted to float, is stored as this channel's sample frequency,
            // with the unit id of hertz.
            doc.SetElement("Data.IO.SampleFrequencyCH" + ChannelNumber + ".C", (float)decimationRateAC);
            doc.SetElement("Data.IO.SampleFrequencyCH" + ChannelNumber + ".U", i18nManager.GetUnitId(Units.Hertz));
            doc.SetElement("Data.IO.BypassCH" + ChannelNumber + ".DS", bypassBlockDataSource);

            // Data for the OPC interface.
            if (scalar != null)
            {
                // The OPC value is the same source as the trend, with its unit translated to a
                // unit id and its range taken from the scalar source.
                doc.SetElement(MetaDataDataPath + ".Value.DS", scalar.ValueSource);
                doc.SetElement(MetaDataDataPath + ".Value.U", i18nManager.GetUnitId(scalar.UnitId));
                doc.SetElement(MetaDataDataPath + ".Value.IV", true);
                doc.SetElement(MetaDataDataPath + ".ValueRangeMin.C", scalar.RangeMin);
                doc.SetElement(MetaDataDataPath + ".ValueRangeMax.C", scalar.RangeMax);
                doc.SetElement(MetaDataDataPath + ".PointId.C", _feeder.PointId);
                // ChannelOK reuses the NOK source of the head flag rather than a separate one.
                doc.SetElement(MetaDataDataPath + ".ChannelOK.DS", nokBlockDataSource);
                doc.SetElement(MetaDataDataPath + ".ChannelOK.I", true);
                doc.SetElement(MetaDataDataPath + ".ChannelOK.IV", true);
                doc.SetElement(MetaDataDataPath + ".Evaluation.C", GetEvalId(SelectedEvaluation));
                doc.SetElement(MetaDataDataPath + ".RotationSpeed.DS", rotationSpeedBDS);
                // Rotation speed uses the same 60 scale as the rpm field of the current values.
                doc.SetElement(MetaDataDataPath + ".RotationSpeed.S", 60.0f);
                doc.SetElement(MetaDataDataPath + ".RotationSpeed.U", i18nManager.GetUnitId(Units.RotationsPerMinute));
                doc.SetElement(MetaDataDataPath + ".VoltageDC.DS", dcBlockDataSource);
                doc.SetElement(MetaDataDataPath + ".VoltageDC.U", i18nManager.GetUnitId(Units.Volt));
                doc.SetElement(MetaDataDataPath + ".VoltageAC.DS", acBlockDataSource);
                doc.SetElement(MetaDataDataPath + ".VoltageAC.U", i18nManager.GetUnitId(Units.Volt));
                doc.SetElement(MetaDataDataPath + ".TimeData.DS", timeDataBDS);
                doc.SetElement(MetaDataDataPath + ".TimeData.OA", true);
                // The id of the physical quantity of the scalar's unit is stored narrowed to a
                // byte.
                doc.SetElement(MetaDataDataPath + ".Measurement.PhysicalQuantity.C", (byte)Units.GetPhysicalQuantity(scalar.UnitId).Id);
            }
            if (OrderAnalysisActiv)
            {
                // Phase entries are added to the same document, so they must be written before it
                // is stored.
                global::DixonProfileModule.Common.OrderAnalysisHelper.WriteMetaDataPhasesToContainer(doc, ChannelNumber);
            }

            // Card name and machine fall back to "-" without a basic view model.
            var basicViewModel = BasicViewModelHelper.GetBasicViewModel<DixonMonitorBasicViewModel>(Profile.ConfigGroups);
            // Channel 1 gets the ChannelOK path "Data.Channel1.ChannelOK"; the feeder's
            // Volt2SIFactor is narrowed to float.
            CapturableChannelsMetaDataPaths.SetChannelInfo(doc, (byte)ChannelNumber, _feeder.PointId,
                basicViewModel?.CardName ?? "-", basicViewModel?.Machine ?? "-", MeasurementDisplayName,
                (float)_feeder.Volt2SIFactor, _feeder.UnitId, Units.GetPhysicalQuantity(_feeder.UnitId).Name,
                "Data.Channel" + ChannelNumber + ".ChannelOK");

            // Must stay last, since only the entries written before this call reach the container.
            ProfileHelper.SetStatusMetaData(container, doc);
        }
    }
}
