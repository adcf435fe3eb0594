/*
 * Moves two vibration analyses, energy in band and not-first-order, between this view model's
 * properties and an AtgContainer for the current channel. Each metadata writer reads the status
 * metadata through ProfileHelper, sets the analysis id and name, binds value keys to data sources
 * on per-channel status blocks, and hands the metadata back with SetStatusMetaData. The readers
 * restore band limits from the AnalysisBand block, and the acceleration mode and evaluation from
 * the not-first-order block and metadata. Every metadata key is built on MetaDataDataPath, so the
 * channel number picks the key prefix.
 */
using System;
using System.Windows;
using Prism;
using Prism.Events;
using Prism.Mvvm;
using System.Linq.Expressions;
using BsonParser;
using PelraVia.GeneratedCode;
using PelraVia.DefaultDataDescriptions;
using WendyBaseInterface.WendyProfile;
using CommonUIInterfaces.I18n;
using CommonServiceLocator;
using DravaRia.AtgCommunication;
using Microsoft.Win32;
using CommonDAVFramework.Attributes;
using WendyProfileModule;
using DixonProfileModule.Interfaces;

#pragma warning restore CS0105

namespace DixonProfileModule.ProfileDixon
{
    public abstract partial class AbstractAnalysisViewModel : BindableBase, IResetCustomSetting                     
    {
        /// <summary>
        /// Writes the id, the name, eight band value sources and eight frequency windows into the
        /// status metadata, then stores it back; the edits are applied to the container only
        /// through the final SetStatusMetaData call.
        /// </summary>
        protected virtual void WriteEnergyInBandAnalysisMetadataToContainer(AtgContainer container, IMeasurementChannelSpecificSubpart vibrMeasViewModel)
        {
            var i18NManager = ServiceLocator.Current.GetInstance<Ii18nManager>();
            // The value unit comes from the band analysis only when the sub-part implements
            // IBandAnalysis; otherwise 0 is used for all eight value units and for
            // WritePhysicalQuantity.
            var unitId = vibrMeasViewModel is IBandAnalysis bandAnalysis ? i18NManager.GetUnitId(bandAnalysis.EnergyInBandUnitId) : (ushort) 0;
            var metadata = ProfileHelper.GetStatusMetaData(container);

            metadata.SetElement($"{AnalyseIdPath}.C", EnergyInBandAnalyseModbusParserConst);
            metadata.SetElement($"{AnalyseNamePath}.C", "EnergyInBand");

            // One StatusAnalysis block address for this channel serves all eight bands; band N reads
            // _PeakValues[N - 1].
            var analysisBandAddress = new BlockAddress((byte) BlockAddress.COMPONENT_ANALYSIS_STATUS, (byte) ChannelNumber, 0);
            // With ChannelNumber 2 this is "Data.Channel2.Analysis", so band 3's value key becomes
            // "Data.Channel2.Analysis.EnergyInBand3.Value.DS".
            var analysisBandPath = $"{MetaDataDataPath}.Analysis";

            // Each .DS entry is a data source that reads one float of the shared StatusAnalysis
            // block, and each .U entry gives that value's unit id.
            metadata.SetElement($"{analysisBandPath}.EnergyInBand1.Value.DS", analysisBandAddress.CreateBlockDataSource<StatusAnalysis, float>(blk => blk._PeakValues[0]));
            metadata.SetElement($"{analysisBandPath}.EnergyInBand1.Value.U", unitId);

            metadata.SetElement($"{analysisBandPath}.EnergyInBand2.Value.DS", analysisBandAddress.CreateBlockDataSource<StatusAnalysis, float>(blk => blk._PeakValues[1]));
            metadata.SetElement($"{analysisBandPath}.EnergyInBand2.Value.U", unitId);

            metadata.SetElement($"{analysisBandPath}.EnergyInBand3.Value.DS", analysisBandAddress.CreateBlockDataSource<StatusAnalysis, float>(blk => blk._PeakValues[2]));
            metadata.SetElement($"{analysisBandPath}.EnergyInBand3.Value.U", unitId);

            metadata.SetElement($"{analysisBandPath}.EnergyInBand4.Value.DS", analysisBandAddress.CreateBlockDataSource<StatusAnalysis, float>(blk => blk._PeakValues[3]));
            metadata.SetElement($"{analysisBandPath}.EnergyInBand4.Value.U", unitId);

            metadata.SetElement($"{analysisBandPath}.EnergyInBand5.Value.DS", analysisBandAddress.CreateBlockDataSource<StatusAnalysis, float>(blk => blk._PeakValues[4]));
            metadata.SetElement($"{analysisBandPath}.EnergyInBand5.Value.U", unitId);

            metadata.SetElement($"{analysisBandPath}.EnergyInBand6.Value.DS", analysisBandAddress.CreateBlockDataSource<StatusAnalysis, float>(blk => blk._PeakValues[5]));
            metadata.SetElement($"{analysisBandPath}.EnergyInBand6.Value.U", unitId);

            metadata.SetElement($"{analysisBandPath}.EnergyInBand7.Value.DS", analysisBandAddress.CreateBlockDataSource<StatusAnalysis, float>(blk => blk._PeakValues[6]));
            metadata.SetElement($"{analysisBandPath}.EnergyInBand7.Value.U", unitId);

            metadata.SetElement($"{analysisBandPath}.EnergyInBand8.Value.DS", analysisBandAddress.CreateBlockDataSource<StatusAnalysis, float>(blk => blk._PeakValues[7]));
            metadata.SetElement($"{analysisBandPath}.EnergyInBand8.Value.U", unitId);


            // Band limits are written as constants (.C) from the Band properties, always tagged
            // with the hertz unit whatever unit the band values use.
            metadata.SetElement($"{analysisBandPath}.EnergyInBand1.FrequencyRangeMin.C", Band1RangeMin);
            metadata.SetElement($"{analysisBandPath}.EnergyInBand1.FrequencyRangeMin.U", i18NManager.GetUnitId("unit_hertz"));
            metadata.SetElement($"{analysisBandPath}.EnergyInBand2.FrequencyRangeMin.C", Band2RangeMin);
            metadata.SetElement($"{analysisBandPath}.EnergyInBand2.FrequencyRangeMin.U", i18NManager.GetUnitId("unit_hertz"));
            metadata.SetElement($"{analysisBandPath}.EnergyInBand3.FrequencyRangeMin.C", Band3RangeMin);
            metadata.SetElement($"{analysisBandPath}.EnergyInBand3.FrequencyRangeMin.U", i18NManager.GetUnitId("unit_hertz"));
            metadata.SetElement($"{analysisBandPath}.EnergyInBand4.FrequencyRangeMin.C", Band4RangeMin);
            metadata.SetElement($"{analysisBandPath}.EnergyInBand4.FrequencyRangeMin.U", i18NManager.GetUnitId("unit_hertz"));
            metadata.SetElement($"{analysisBandPath}.EnergyInBand5.FrequencyRangeMin.C", Band5RangeMin);
            metadata.SetElement($"{analysisBandPath}.EnergyInBand5.FrequencyRangeMin.U", i18NManager.GetUnitId("unit_hertz"));
            metadata.SetElement($"{analysisBandPath}.EnergyInBand6.FrequencyRangeMin.C", Band6RangeMin);
            metadata.SetElement($"{analysisBandPath}.EnergyInBand6.FrequencyRangeMin.U", i18NManager.GetUnitId("unit_hertz"));
            metadata.SetElement($"{analysisBandPath}.EnergyInBand7.FrequencyRangeMin.C", Band7RangeMin);
            metadata.SetElement($"{analysisBandPath}.EnergyInBand7.FrequencyRangeMin.U", i18NManager.GetUnitId("unit_hertz"));
            metadata.SetElement($"{analysisBandPath}.EnergyInBand8.FrequencyRangeMin.C", Band8RangeMin);
            metadata.SetElement($"{analysisBandPath}.EnergyInBand8.FrequencyRangeMin.U", i18NManager.GetUnitId("unit_hertz"));

            metadata.SetElement($"{analysisBandPath}.EnergyInBand1.FrequencyRangeMax.C", Band1RangeMax);
            metadata.SetElement($"{analysisBandPath}.EnergyInBand1.FrequencyRangeMax.U", i18NManager.GetUnitId("unit_hertz"));
            metadata.SetElement($"{analysisBandPath}.EnergyInBand2.FrequencyRangeMax.C", Band2RangeMax);
            metadata.SetElement($"{analysisBandPath}.EnergyInBand2.FrequencyRangeMax.U", i18NManager.GetUnitId("unit_hertz"));
            metadata.SetElement($"{analysisBandPath}.EnergyInBand3.FrequencyRangeMax.C", Band3RangeMax);
            metadata.SetElement($"{analysisBandPath}.EnergyInBand3.FrequencyRangeMax.U", i18NManager.GetUnitId("unit_hertz"));
            metadata.SetElement($"{analysisBandPath}.EnergyInBand4.FrequencyRangeMax.C", Band4RangeMax);
            metadata.SetElement($"{analysisBandPath}.EnergyInBand4.FrequencyRangeMax.U", i18NManager.GetUnitId("unit_hertz"));
            metadata.SetElement($"{analysisBandPath}.EnergyInBand5.FrequencyRangeMax.C", Band5RangeMax);
            metadata.SetElement($"{analysisBandPath}.EnergyInBand5.FrequencyRangeMax.U", i18NManager.GetUnitId("unit_hertz"));
            metadata.SetElement($"{analysisBandPath}.EnergyInBand6.FrequencyRangeMax.C", Band6RangeMax);
            metadata.SetElement($"{analysisBandPath}.EnergyInBand6.FrequencyRangeMax.U", i18NManager.GetUnitId("unit_hertz"));
            metadata.SetElement($"{analysisBandPath}.EnergyInBand7.FrequencyRangeMax.C", Band7RangeMax);
            metadata.SetElement($"{analysisBandPath}.EnergyInBand7.FrequencyRangeMax.U", i18NManager.GetUnitId("unit_hertz"));
            metadata.SetElement($"{analysisBandPath}.EnergyInBand8.FrequencyRangeMax.C", Band8RangeMax);
            metadata.SetElement($"{analysisBandPath}.EnergyInBand8.FrequencyRangeMax.U", i18NManager.GetUnitId("unit_hertz"));

            // The physical quantity gets the same unit id as the band values, so it is 0 when no
            // band analysis is available.
            WritePhysicalQuantity(metadata, unitId);

            ProfileHelper.SetStatusMetaData(container, metadata);
        }

        /// <summary>
        /// Marks energy in band as the selected analysis and copies the eight lower and upper
        /// frequencies from the AnalysisBand block at _ba_Analysis into the Band properties, with
        /// band N taken from Bandanalysesetting[N - 1].
        /// </summary>
        protected virtual void ReadEnergyInBandAnalysisFromContainer(AtgContainer container, IMeasurementChannelSpecificSubpart mcss)
        {
            SelectedAnalysis = AnalysisEnum.EnergyInBandAnalysis;

            var analysisBand = container.GetBlock<AnalysisBand>(_ba_Analysis);
            Band1RangeMin = analysisBand.Bandanalysesetting[0].Lowerfrequency;
            Band1RangeMax = analysisBand.Bandanalysesetting[0].Upperfrequency;
            Band2RangeMin = analysisBand.Bandanalysesetting[1].Lowerfrequency;
            Band2RangeMax = analysisBand.Bandanalysesetting[1].Upperfrequency;
            Band3RangeMin = analysisBand.Bandanalysesetting[2].Lowerfrequency;
            Band3RangeMax = analysisBand.Bandanalysesetting[2].Upperfrequency;
            Band4RangeMin = analysisBand.Bandanalysesetting[3].Lowerfrequency;
            Band4RangeMax = analysisBand.Bandanalysesetting[3].Upperfrequency;
            Band5RangeMin = analysisBand.Bandanalysesetting[4].Lowerfrequency;
            Band5RangeMax = analysisBand.Bandanalysesetting[4].Upperfrequency;
            Band6RangeMin = analysisBand.Bandanalysesetting[5].Lowerfrequency;
            Band6RangeMax = analysisBand.Bandanalysesetting[5].Upperfrequency;
            Band7RangeMin = analysisBand.Bandanalysesetting[6].Lowerfrequency;
            Band7RangeMax = analysisBand.Bandanalysesetting[6].Upperfrequency;
            Band8RangeMin = analysisBand.Bandanalysesetting[7].Lowerfrequency;
            Band8RangeMax = analysisBand.Bandanalysesetting[7].Upperfrequency;

            // The band limits are already assigned before these checks, so an exception below
            // leaves the properties updated. The checks run only when checkInactive returns false
            // and require block size 2048, a Hanning or rectangle window, 2 averages, evaluation
            // type 2 and the FFT sample data source; any mismatch throws ProfileConstandException
            // naming the field.
            if (!ProfileHelper.checkInactive())
            {
                if (analysisBand.Fftsetting.Blocksize != 2048)
                {
                    throw new ProfileConstandException("analysisBand.Fftsetting.Blocksize");
                }

                if (analysisBand.Fftsetting.Windowtype != WindowTypes.HANNING && analysisBand.Fftsetting.Windowtype != WindowTypes.RECTANGLE)
                {
                    throw new ProfileConstandException("analysisBand.Fftsetting.Windowtype");
                }

                if (analysisBand.Fftsetting.Numberofaverages != 2)
                {
                    throw new ProfileConstandException("analysisBand.Fftsetting.Numberofaverages");
                }                
                if (analysisBand.Fftsetting.Evaluationtype != 2)
                {
                    throw new ProfileConstandException("analysisBand.Fftsetting.Evaluationtype != 2");
                }
                if (analysisBand.Datasource != _ba_MeasureVibDyn_ValueFftSample)
                {
                    throw new ProfileConstandException("analysisBand.Datasource != _ba_MeasureVibDyn_ValueFftSample");
                }
            }
            

        }

        /// <summary>
        /// Sets analysis id 0 and name "None"; only these two keys change, so data keys written
        /// earlier for another analysis stay in the metadata.
        /// </summary>
        protected void WriteNoAnalysisMetadataToContainer(AtgContainer container)
        {
            var metadata = ProfileHelper.GetStatusMetaData(container);
            metadata.SetElement($"{AnalyseIdPath}.C", (ushort) 0);
            metadata.SetElement($"{AnalyseNamePath}.C", "None");
            ProfileHelper.SetStatusMetaData(container, metadata);
        }

        /// <summary>
        /// Configures the channel's AnalysisNotFirstOrder block, then writes the matching metadata;
        /// the sub-part must implement INominalSpeed or the cast below throws InvalidCastException.
        /// </summary>
        protected virtual void WriteNotFirstOrderAnalysisToContainer(AtgContainer container, IMeasurementChannelSpecificSubpart vibrMeasViewModel)
        {
            var block = new BlockAddress((byte) BlockAddress.COMPONENT_ANALYSIS_NOT_1ST_ORDER, (byte) ChannelNumber, 0);
            var dynamic = container.GetBlock<AnalysisNotFirstOrder>(block);
            // The analysis input is the address returned by GetValueAddr(1) on the dynamic
            // vibration measurement block.
            dynamic.Datasource = _ba_MeasureVibDyn.GetValueAddr(1);
            dynamic.Accelerationmode = (int) (ushort) AccelerationMode;
            // The gain is always -6 dB; no property controls it.
            dynamic.Gaindb = -6;
            // Converts nominal speed from per minute to per second, e.g. 3000 / 60.0 = 50.0 for
            // the center frequency.
            dynamic.Centerfrequency = (float) (((INominalSpeed) vibrMeasViewModel).NominalSpeed / 60.0);
            WriteNotFirstOrderAnalysisMetadataToContainer(container, vibrMeasViewModel);
        }

        /// <summary>
        /// Publishes analysis id 15 and name "NotFirstOrder", binds the result value chosen by
        /// NotFirstOrderEvaluation plus a validity flag, and stores evaluation, acceleration mode
        /// and value range as constants.
        /// </summary>
        protected void WriteNotFirstOrderAnalysisMetadataToContainer(AtgContainer container, IMeasurementChannelSpecificSubpart vibrMeasViewModel)
        {
            var i18NManager = ServiceLocator.Current.GetInstance<Ii18nManager>();
            // Falls back to unit id 0 when the sub-part does not implement INotFirstOrderAnalysis.
            var unitId = vibrMeasViewModel is INotFirstOrderAnalysis notFirstOrderAnalysis
                ? i18NManager.GetUnitId(notFirstOrderAnalysis.NotFirstOrderUnit)
                : (ushort) 0;
            var metadata = ProfileHelper.GetStatusMetaData(container);

            metadata.SetElement($"{AnalyseIdPath}.C", (ushort) 15);
            metadata.SetElement($"{AnalyseNamePath}.C", "NotFirstOrder");

            // Results are read from the COMPONENT_NOT_1ST_ORDER_STATE block, not from the
            // COMPONENT_ANALYSIS_NOT_1ST_ORDER block that holds the configuration.
            var analysisNotFirstOrderAddress =
                new BlockAddress((byte) BlockAddress.COMPONENT_NOT_1ST_ORDER_STATE, (byte) ChannelNumber, 0);
            var analysisNotFirstOrderPath = $"{MetaDataDataPath}.Analysis.NotFirstOrder";
            // All four data sources are built, but only the validity flag and the one picked by
            // the switch are stored.
            var m_MeasureResultValid = analysisNotFirstOrderAddress.CreateBlockDataSource<AnalysisTrackingStatus, uint>(blk => blk._IsResultValid);
            var m_Zero2Peak = analysisNotFirstOrderAddress.CreateBlockDataSource<AnalysisTrackingStatus, float>(blk => blk._Zero2Peak);
            var m_Peak2Peak = analysisNotFirstOrderAddress.CreateBlockDataSource<AnalysisTrackingStatus, float>(blk => blk._Peak2Peak);
            var m_Rms = analysisNotFirstOrderAddress.CreateBlockDataSource<AnalysisTrackingStatus, float>(blk => blk._RMS);

            // For a NotFirstOrderEvaluation value outside these three cases no Value.DS key is
            // written.
            switch( NotFirstOrderEvaluation )
            {
                case NotFirstOrderEvalEnum.Peak2Peak:
                    metadata.SetElement($"{analysisNotFirstOrderPath}.Value.DS", m_Peak2Peak);
                    break;
                case NotFirstOrderEvalEnum.Zero2Peak:
                    metadata.SetElement($"{analysisNotFirstOrderPath}.Value.DS", m_Zero2Peak);
                    break;
                case NotFirstOrderEvalEnum.Rms:
                    metadata.SetElement($"{analysisNotFirstOrderPath}.Value.DS", m_Rms);
                    break;
            }

            metadata.SetElement($"{analysisNotFirstOrderPath}.MeasureResultValid.DS", m_MeasureResultValid);
            // Stored as a byte so ReadNotFirstOrderAnalysisFromContainer can map 0, 1 and 2 back
            // to Peak2Peak, Zero2Peak and Rms.
            metadata.SetElement($"{analysisNotFirstOrderPath}.Evaluation.C", (byte) NotFirstOrderEvaluation);
            metadata.SetElement($"{analysisNotFirstOrderPath}.AccelerationMode.C", (byte)(ushort) AccelerationMode);
            // The lower limit comes from NotFirstOrderMeasuringRangeMin and the upper limit from
            // NotFirstOrderMeasuringRange.
            metadata.SetElement($"{analysisNotFirstOrderPath}.ValueRangeMin.C", (float) NotFirstOrderMeasuringRangeMin);
            metadata.SetElement($"{analysisNotFirstOrderPath}.ValueRangeMax.C", (float) NotFirstOrderMeasuringRange);

            WritePhysicalQuantity(metadata, unitId);
            ProfileHelper.SetStatusMetaData(container, metadata);
        }

        /// <summary>
        /// Restores only the acceleration mode, from the configuration block, and the evaluation,
        /// from metadata; the measuring range is not read back here.
        /// </summary>
        protected virtual void ReadNotFirstOrderAnalysisFromContainer(AtgContainer container)
        {
            var path = $"{MetaDataDataPath}.Analysis.NotFirstOrder";
            var metadata = ProfileHelper.GetStatusMetaData(container);

            // Acceleration mode
            var block = new BlockAddress((byte)BlockAddress.COMPONENT_ANALYSIS_NOT_1ST_ORDER, (byte)ChannelNumber, 0);
            var accelerationMode = container.GetBlock<AnalysisNotFirstOrder>(block).Accelerationmode;
            // Only 1 maps to Low; every other stored value, including 0, yields High.
            if (accelerationMode == 1)
            {
                AccelerationMode = AccelerationMode.Low;
            }
            else
            {
                AccelerationMode = AccelerationMode.High;
            }

            // evaluation
            var evaluation = metadata.GetElementValueOrFallback<byte>($"{path}.Evaluation.C", (byte) default);
            switch (evaluation)
            {
                case 0:
                    NotFirstOrderEvaluation = NotFirstOrderEvalEnum.Peak2Peak;
                    break;
                case 1:
                    NotFirstOrderEvaluation = NotFirstOrderEvalEnum.Zero2Peak;
                    break;
                case 2:
                    NotFirstOrderEvaluation = NotFirstOrderEvalEnum.Rms;
                    break;
                default:
                    NotFirstOrderEvaluation = NotFirstOrderEvalEnum.Peak2Peak;
                    break;
            }
        }


        /// <summary>
        /// The base class reports band integration as off and ignores writes; a subclass has to
        /// override both accessors to support it.
        /// </summary>
        public virtual bool BandAnalysisIntegrationEnabled
        {
            get => false;
            set { }
        }

        /// <summary>
        /// NaN marks that the base class has no common band measuring range, and assignments are
        /// discarded.
        /// </summary>
        public virtual double CommonBandAnalysisMeasuringRange
        {
            get => Double.NaN;
            set { }
        }


        /// <summary>
        /// Channels 1 and 2 get their own prefix; any other channel number, e.g. 3, falls back to
        /// "Data.Channel1" and so shares channel 1's metadata keys.
        /// </summary>
        public string MetaDataDataPath => ChannelNumber switch
        {
            1 => "Data.Channel1",
            2 => "Data.Channel2",
            _ => "Data.Channel1"
        };

        /// <summary>
        /// Uses the same mapping for GUI keys: channel 2 gives "GUI.Channels.2", and every number
        /// other than 2 gives "GUI.Channels.1".
        /// </summary>
        public string MetaDataGuiPath => ChannelNumber switch
        {
            1 => "GUI.Channels.1",
            2 => "GUI.Channels.2",
            _ => "GUI.Channels.1"
        };
    }
}
