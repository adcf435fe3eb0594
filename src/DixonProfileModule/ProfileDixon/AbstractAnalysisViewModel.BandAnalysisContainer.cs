using DravaRia.AtgCommunication;
using PelraVia;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using BsonParser;
using CommonDAVFramework.Attributes;
using CommonServiceLocator;
using CommonUIInterface.I18n;
using CommonUIInterfaces.I18n;
using DixonProfileModule.Interfaces;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using Prism.Mvvm;

namespace DixonProfileModule.ProfileDixon
{
    /// <summary>
    /// Describes the viewModel for parametrizing an analysis, currently only used in 
    /// combined profile with output on channel 4.
    /// </summary>
    public abstract partial class AbstractAnalysisViewModel : BindableBase, IResetCustomSetting
    {
        /// <summary>
        /// Band analysis parser constant.
        /// </summary>
        protected virtual ushort BandAnalyseModbusParserConst => _isCombinedProfile ? (ushort)0x000C : (ushort)0x0002;

        /// <summary>
        /// Writes the data from the ViewModel to the specified container as metadata.
        /// </summary>
        /// <param name="container">Container to write metadata into.</param>
        /// <param name="vibrMeasViewModel">Parent VibrViewModel.</param>
        protected virtual void WriteBandAnalysisMetadataToContainer(AtgContainer container, IMeasurementChannelSpecificSubpart vibrMeasViewModel)
        {
            Ii18nManager i18NManager = ServiceLocator.Current.GetInstance<Ii18nManager>();
            IBandAnalysis bandAnalysis = vibrMeasViewModel as IBandAnalysis;
            // Without a band analysis subpart the unit id is 0, and that 0 is also passed on to
            // the physical quantity lookup at the end of this method.
            ushort bandEnergyUnitId = bandAnalysis != null ? i18NManager.GetUnitId(bandAnalysis.BandUnitId) : (ushort)0;
            BsonDocument bson = container.GetStatusMetaData();
            // The parser constant depends on whether the profile is combined, so the same band
            // layout is announced with a different parser id in combined profiles.
            bson.SetElement(AnalyseIdPath + ".C", BandAnalyseModbusParserConst);
            bson.SetElement(AnalyseNamePath + ".C", "Band");
            // Block 34 on this channel, index 0, supplies the measured band values; every band
            // value data source below reads from this one block.
            BlockAddress baMeasureVibDyFftSpectrumVelocity = new BlockAddress((byte)34, (byte)ChannelNumber, 0);
            string datapath = MetaDataDataPath + ".Analysis";
            // Band N reads _PeakValues[N-1], so the eight peak values map to Band1..Band8 in order
            // and the block must hold at least eight entries.
            bson.SetElement(datapath + ".Band1.Value.DS", baMeasureVibDyFftSpectrumVelocity.CreateBlockDataSource<StatusAnalysis, float>(block => block._PeakValues[0], null, null));
            bson.SetElement(datapath + ".Band1.Value.U", bandEnergyUnitId);     // kommt drauf an welcher Wert benutzt wird!
            bson.SetElement(datapath + ".Band2.Value.DS", baMeasureVibDyFftSpectrumVelocity.CreateBlockDataSource<StatusAnalysis, float>(block => block._PeakValues[1], null, null));
            bson.SetElement(datapath + ".Band2.Value.U", bandEnergyUnitId);     // kommt drauf an welcher Wert benutzt wird!
            bson.SetElement(datapath + ".Band3.Value.DS", baMeasureVibDyFftSpectrumVelocity.CreateBlockDataSource<StatusAnalysis, float>(block => block._PeakValues[2], null, null));
            bson.SetElement(datapath + ".Band3.Value.U", bandEnergyUnitId);     // kommt drauf an welcher Wert benutzt wird!
            bson.SetElement(datapath + ".Band4.Value.DS", baMeasureVibDyFftSpectrumVelocity.CreateBlockDataSource<StatusAnalysis, float>(block => block._PeakValues[3], null, null));
            bson.SetElement(datapath + ".Band4.Value.U", bandEnergyUnitId);     // kommt drauf an welcher Wert benutzt wird!
            bson.SetElement(datapath + ".Band5.Value.DS", baMeasureVibDyFftSpectrumVelocity.CreateBlockDataSource<StatusAnalysis, float>(block => block._PeakValues[4], null, null));
            bson.SetElement(datapath + ".Band5.Value.U", bandEnergyUnitId);     // kommt drauf an welcher Wert benutzt wird!
            bson.SetElement(datapath + ".Band6.Value.DS", baMeasureVibDyFftSpectrumVelocity.CreateBlockDataSource<StatusAnalysis, float>(block => block._PeakValues[5], null, null));
            bson.SetElement(datapath + ".Band6.Value.U", bandEnergyUnitId);     // kommt drauf an welcher Wert benutzt wird!
            bson.SetElement(datapath + ".Band7.Value.DS", baMeasureVibDyFftSpectrumVelocity.CreateBlockDataSource<StatusAnalysis, float>(block => block._PeakValues[6], null, null));
            bson.SetElement(datapath + ".Band7.Value.U", bandEnergyUnitId);     // kommt drauf an welcher Wert benutzt wird!
            bson.SetElement(datapath + ".Band8.Value.DS", baMeasureVibDyFftSpectrumVelocity.CreateBlockDataSource<StatusAnalysis, float>(block => block._PeakValues[7], null, null));
            bson.SetElement(datapath + ".Band8.Value.U", bandEnergyUnitId);     // kommt drauf an welcher Wert benutzt wird!
            // Frequency limits are written as constants in hertz, unlike the band values, which
            // use the unit of the band analysis.
            bson.SetElement(datapath + ".Band1.FrequencyRangeMin.C", Band1RangeMin);
            bson.SetElement(datapath + ".Band1.FrequencyRangeMin.U", i18NManager.GetUnitId("unit_hertz"));
            bson.SetElement(datapath + ".Band2.FrequencyRangeMin.C", Band2RangeMin);
            bson.SetElement(datapath + ".Band2.FrequencyRangeMin.U", i18NManager.GetUnitId("unit_hertz"));
            bson.SetElement(datapath + ".Band3.FrequencyRangeMin.C", Band3RangeMin);
            bson.SetElement(datapath + ".Band3.FrequencyRangeMin.U", i18NManager.GetUnitId("unit_hertz"));
            bson.SetElement(datapath + ".Band4.FrequencyRangeMin.C", Band4RangeMin);
            bson.SetElement(datapath + ".Band4.FrequencyRangeMin.U", i18NManager.GetUnitId("unit_hertz"));
            bson.SetElement(datapath + ".Band5.FrequencyRangeMin.C", Band5RangeMin);
            bson.SetElement(datapath + ".Band5.FrequencyRangeMin.U", i18NManager.GetUnitId("unit_hertz"));
            bson.SetElement(datapath + ".Band6.FrequencyRangeMin.C", Band6RangeMin);
            bson.SetElement(datapath + ".Band6.FrequencyRangeMin.U", i18NManager.GetUnitId("unit_hertz"));
            bson.SetElement(datapath + ".Band7.FrequencyRangeMin.C", Band7RangeMin);
            bson.SetElement(datapath + ".Band7.FrequencyRangeMin.U", i18NManager.GetUnitId("unit_hertz"));
            bson.SetElement(datapath + ".Band8.FrequencyRangeMin.C", Band8RangeMin);
            bson.SetElement(datapath + ".Band8.FrequencyRangeMin.U", i18NManager.GetUnitId("unit_hertz"));
            bson.SetElement(datapath + ".Band1.FrequencyRangeMax.C", Band1RangeMax);
            bson.SetElement(datapath + ".Band1.FrequencyRangeMax.U", i18NManager.GetUnitId("unit_hertz"));
            bson.SetElement(datapath + ".Band2.FrequencyRangeMax.C", Band2RangeMax);
            bson.SetElement(datapath + ".Band2.FrequencyRangeMax.U", i18NManager.GetUnitId("unit_hertz"));
            bson.SetElement(datapath + ".Band3.FrequencyRangeMax.C", Band3RangeMax);
            bson.SetElement(datapath + ".Band3.FrequencyRangeMax.U", i18NManager.GetUnitId("unit_hertz"));
            bson.SetElement(datapath + ".Band4.FrequencyRangeMax.C", Band4RangeMax);
            bson.SetElement(datapath + ".Band4.FrequencyRangeMax.U", i18NManager.GetUnitId("unit_hertz"));
            bson.SetElement(datapath + ".Band5.FrequencyRangeMax.C", Band5RangeMax);
            bson.SetElement(datapath + ".Band5.FrequencyRangeMax.U", i18NManager.GetUnitId("unit_hertz"));
            bson.SetElement(datapath + ".Band6.FrequencyRangeMax.C", Band6RangeMax);
            bson.SetElement(datapath + ".Band6.FrequencyRangeMax.U", i18NManager.GetUnitId("unit_hertz"));
            bson.SetElement(datapath + ".Band7.FrequencyRangeMax.C", Band7RangeMax);
            bson.SetElement(datapath + ".Band7.FrequencyRangeMax.U", i18NManager.GetUnitId("unit_hertz"));
            bson.SetElement(datapath + ".Band8.FrequencyRangeMax.C", Band8RangeMax);
            bson.SetElement(datapath + ".Band8.FrequencyRangeMax.U", i18NManager.GetUnitId("unit_hertz"));
            
            // The physical quantity is derived from the same unit id as the band values, so band
            // values and quantity stay consistent.
            WritePhysicalQuantity(bson, bandEnergyUnitId);
            // The metadata is edited on a local document and only takes effect once it is written
            // back here.
            container.SetStatusMetaData(bson);
        }

        /// <summary>
        /// Writes the physical quantity to metadata.
        /// </summary>
        /// <param name="bson">Container to write metadata into.</param>
        /// <param name="unitId">The unit id to get the phsyical quantity ID.</param>
        protected void WritePhysicalQuantity(BsonDocument bson, ushort unitId)
        {
            // The quantity id is written under the channel's Analysis node, next to the band
            // entries written above.
            byte idRadialUnit = Units.GetPhysicalQuantity(unitId).Id;
            bson.SetElement("Data.Channel" + ChannelNumber.ToString() + ".Analysis.PhysicalQuantity.C", idRadialUnit);
        }

        /// <summary>
        /// Reads the data from the specified container into this viewModel. Accepted is any profile with following settings.
        /// </summary>
        /// <param name="container">Container to read data from.</param>
        /// <param name="mcss">Parent measurement channel specific subpart.</param>
        protected virtual void ReadBandAnalysisFromContainer(AtgContainer container, IMeasurementChannelSpecificSubpart mcss)
        {
            // The selection is set to band analysis before anything is read, so it stays selected
            // even when a later check throws.
            SelectedAnalysis = AnalysisEnum.BandAnalysis;
            // The band settings are read from the analysis block at _ba_Analysis; bands 1 to 8 map
            // to setting indices 0 to 7.
            AnalysisBand analysisBand = container.GetBlock<AnalysisBand>(_ba_Analysis);
            // required! customer may have changed this settings before becoming here!
            // if you would like to support several analysis, then split this function to particular analysis without change
            // of GUI....
            // if current M&C profile is not compatible or valid, customer clicked Export/ reset, so work with the hardcoded default values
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

            // fft evaluation type must be always set to 1 (only values)
            if (ProfileHelper.checkInactive())
            {
                return;
            }
            // Band settings are copied into the view model before any FFT check runs, so a profile
            // that is rejected here has still overwritten all eight band ranges.
            if (analysisBand.Fftsetting.Blocksize != 2048)
            {
                // Only a block size of 2048 is supported; any other value rejects the whole
                // profile.
                throw new ProfileConstandException("analysisBand.Fftsetting.Blocksize");
            }

            if (analysisBand.Fftsetting.Windowtype != WindowTypes.FLAT_TOP)
            {
                throw new ProfileConstandException("analysisBand.Fftsetting.Windowtype");
            }

            if (analysisBand.Fftsetting.Numberofaverages != 2)
            {
                throw new ProfileConstandException("analysisBand.Fftsetting.Numberofaverages");
            }

            // Evaluation type 1 is the only accepted value; the exception text carries the failed
            // condition so the rejected setting can be identified.
            if (analysisBand.Fftsetting.Evaluationtype != 1)
            {
                throw new ProfileConstandException("analysisBand.Fftsetting.Evaluationtype != 1");
            }

            // The band analysis must take its input from the FFT sample value of the dynamic
            // vibration measurement; any other data source is rejected like an unsupported FFT
            // setting.
            if (analysisBand.Datasource != _ba_MeasureVibDyn_ValueFftSample)
            {
                throw new ProfileConstandException("analysisBand.Datasource != _ba_MeasureVibDyn_ValueFftSample");
            }
        }

        /// <summary>
        /// Energy in band analysis modbus parser constant.
        /// </summary>
        protected virtual ushort EnergyInBandAnalyseModbusParserConst => _isCombinedProfile ? (ushort)0x000E : (ushort)0x0004;
    }
}
