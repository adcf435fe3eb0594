/*
 * Copies one channel's analysis settings between the view model and the blocks of an AtgContainer.
 * WriteToContainer stores the chosen analysis as text in BasisInfo under a per-channel key, fills
 * the matching order, band or PeakVue block, and sets the DataLogReq entry. ReadFromContainer
 * reads that text back and restores the properties. It throws ProfileConstandException when a
 * fixed value differs from what the write side sets, then checks the DataLogReq entry and resets
 * the change detector's originals. Band and energy-in-band analysis share one block of eight
 * frequency bands and differ only in FFT window and evaluation type, while order analysis uses
 * five order slots, Na to Ne, at indices 0 to 4.
 */
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using CommonProfileModule.Profile;
using CommonProfileModule.ProfileZalmevan.Dual;
using log4net;
using System;
using System.Linq;
using System.Reflection;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule.Common;

namespace CommonProfileModule.ProfileZalmevan
{

    /// <summary>
    /// Specialises the generic analysis view model for the Zalmevan vibration measurement view
    /// model. That view model is passed in as the optional vibrMeasViewModel and supplies the order
    /// phase reference values and the PeakVue key source.
    /// </summary>
    public class ZalmevanAnalysisViewModel : AbstractAnalysisViewModel<ZalmevanAbstractVibrationMeasurementViewModel>
    {
        #region Constructor        

        public ZalmevanAnalysisViewModel() 
            : base() { }

        /// <summary>
        /// Hands the channel number, the sensor input and the permitted analysis types to the base
        /// constructor unchanged.
        /// </summary>
        public ZalmevanAnalysisViewModel(int channelNumber, ISensorInput feeder, params AnalysisEnum[] validAnalysisTypes)
            : base(channelNumber, feeder, validAnalysisTypes) { }


        #endregion

        #region Methods

        /// <summary>
        /// Schreibt die Einstellwerte dieses ViewModels in den Container.
        /// </summary>
        public override void WriteToContainer(AtgContainer container, ZalmevanAbstractVibrationMeasurementViewModel vibrMeasViewModel = null)
        {
            // Both blocks are fetched before the switch: each case with an analysis writes its
            // name into BasisInfo, and DataLogReq is set after the switch whatever was selected.
            BasisInfo basisInfo = container.GetBlock<BasisInfo>(_ba_BasisInfo);
            DataLogReq dataLog = container.GetBlock<DataLogReq>(_ba_DataLogReq);

            // Per-channel key, e.g. channel 2 gives "Analysis2.SelectedAnalysis";
            // ReadFromContainer builds the same string, so the two must stay identical.
            string indexString = $"Analysis{_channelNumber}.SelectedAnalysis";

            // Each case stores its analysis as fixed text; ReadFromContainer's switch matches
            // exactly these strings, so changing one here without the other makes the stored
            // analysis read back as Inactive.
            switch (SelectedAnalysis)
            {
                case AnalysisEnum.OrderAnalysis:
                    basisInfo.SetValue(indexString, "OrderAnalysis");
                    MeasureVibDynExt measureVibDyn = container.GetBlock<MeasureVibDynExt>(_ba_MeasureVibDyn);
                    // Na to Ne are dereferenced directly, so all five selections must be set; a
                    // null one throws NullReferenceException after the analysis name has already
                    // been put into BasisInfo.
                    SetOrders(measureVibDyn.Measvibdyn, Na.Value, Nb.Value, Nc.Value, Nd.Value, Ne.Value);

                    // Phase reference values are copied only when a measurement view model is
                    // given, and the peak reference values are reset to 0 in that same case;
                    // without one, both stay as they already were in the block.
                    if (vibrMeasViewModel is not null)
                    {
                        measureVibDyn._MeasVibDyn.Orderanalysis[0].Refvaluephase = (float)vibrMeasViewModel.NaOrderPhaseRefValue;
                        measureVibDyn._MeasVibDyn.Orderanalysis[1].Refvaluephase = (float)vibrMeasViewModel.NbOrderPhaseRefValue;
                        measureVibDyn._MeasVibDyn.Orderanalysis[2].Refvaluephase = (float)vibrMeasViewModel.NcOrderPhaseRefValue;
                        measureVibDyn._MeasVibDyn.Orderanalysis[3].Refvaluephase = (float)vibrMeasViewModel.NdOrderPhaseRefValue;
                        measureVibDyn._MeasVibDyn.Orderanalysis[4].Refvaluephase = (float)vibrMeasViewModel.NeOrderPhaseRefValue;
                        measureVibDyn._MeasVibDyn.Orderanalysis[0].Refvaluepeak = 0f;
                        measureVibDyn._MeasVibDyn.Orderanalysis[1].Refvaluepeak = 0f;
                        measureVibDyn._MeasVibDyn.Orderanalysis[2].Refvaluepeak = 0f;
                        measureVibDyn._MeasVibDyn.Orderanalysis[3].Refvaluepeak = 0f;
                        measureVibDyn._MeasVibDyn.Orderanalysis[4].Refvaluepeak = 0f;
                    }

                    // The same, possibly null, measurement view model is passed on to the metadata
                    // writer.
                    WriteOrderAnalysisMetadataToContainer(container, vibrMeasViewModel);
                    break;
                case AnalysisEnum.BandAnalysis:
                    basisInfo.SetValue(indexString, "BandAnalysis");
                    // Writes the eight bands with a Hanning window and evaluation type 1; the
                    // energy case below writes the same bands into the same block, but with
                    // flat-top and type 2.
                    WriteBandAnalysisToContainer(container);
                    WriteBandAnalysisMetadataToContainer(container, vibrMeasViewModel);
                    break;
                case AnalysisEnum.EnergyInBandAnalysis:
                    basisInfo.SetValue(indexString, "EnergyInBandAnalysis");
                    WriteEnergyInBandsToContainer(container);
                    WriteEnergyInBandAnalysisMetadataToContainer(container, vibrMeasViewModel);
                    break;
                case AnalysisEnum.PeakVueAnalysis:
                    basisInfo.SetValue(indexString, "PeakVueAnalysis");

                    // The PeakVue settings also go into BasisInfo, with the filter stored as its
                    // enum name so that the read switch can map it back; all three keys are read
                    // back with fallbacks.
                    basisInfo.SetValue(PeakVueFilter, SelectedPeakVueFilter.ToString());
                    basisInfo.SetValue(PeakVueTimeWaveform, UsePeakVueWaveform);
                    basisInfo.SetValue(PeakVueMRange, PeakVueMeasuringRange);

                    MeasurePeakVue measurePeakVue = container.GetBlock<MeasurePeakVue>(_ba_PeakVue);
                    // vibrMeasViewModel must not be null on this path, because its
                    // SelectedKeySource value is read without a check.
                    WritePeakVueToContainer(container, measurePeakVue, vibrMeasViewModel.SelectedKeySource.Value);
                    WritePeakVueMetadataToContainer(container, measurePeakVue);
                    break;               
                default:
                    // Other selections, Inactive among them, write only the no-analysis metadata
                    // and leave the analysis key in BasisInfo as it was.
                    WriteNoAnalysisMetadataToContainer(container);
                    break;
            }

            // Both candidate data-log addresses come from the channel number; for channel 1 they
            // are (3, 1, 3) and (3, 3, 8).
            BlockAddress minMaxBlockAddress = new BlockAddress(3, (byte)ChannelNumber, 3);
            BlockAddress peakVueBlockAddress = new BlockAddress(3, (byte)(ChannelNumber + 2), 8);

            // The PeakVue address is used only when PeakVue is selected and its waveform option is
            // on. Every other case, including PeakVue without the waveform, uses the min/max
            // address, and ReadFromContainer applies the same condition when it checks.
            if (UsePeakVueWaveform && SelectedAnalysis == AnalysisEnum.PeakVueAnalysis)
            {
                DataLogReqHelper.SetDataLogReq(dataLog, peakVueBlockAddress);
            }
            else
            {
                DataLogReqHelper.SetDataLogReq(dataLog, minMaxBlockAddress);
            }

        }

        /// <summary>
        /// Verwendet die Infos im Container und stellt diese beim BasisInfo-Block ein.
        /// </summary>
        public override void ReadFromContainer(AtgContainer container, ZalmevanAbstractVibrationMeasurementViewModel vibrMeasViewModel = null)
        {
            // Reads back what WriteToContainer stored. SelectedAnalysis is decided inside the
            // switch, and the data-log check after it depends on that value and on
            // UsePeakVueWaveform, so the switch must run first.
            BasisInfo basisInfo = container.GetBlock<BasisInfo>(_ba_BasisInfo);
            DataLogReq dataLog = container.GetBlock<DataLogReq>(_ba_DataLogReq);

            string indexString = $"Analysis{_channelNumber}.SelectedAnalysis";
            // Without the key the channel is treated as inactive and the method returns at once,
            // skipping both the data-log check and SetOriginals.
            if (!basisInfo.PathExist(indexString))
            {
                SelectedAnalysis = AnalysisEnum.Inactive;
                return;
            }
            string key = basisInfo.GetValue<string>(indexString);
            // Only the four names written by WriteToContainer are recognised; any other text also
            // gives Inactive, but unlike a missing key it still goes on to the data-log check and
            // SetOriginals.
            switch (key)
            {
                case "OrderAnalysis":
                    SelectedAnalysis = AnalysisEnum.OrderAnalysis;
                    MeasureVibDynExt measureVibDyn = container.GetBlock<MeasureVibDynExt>(_ba_MeasureVibDyn);
                    // FirstOrDefault yields null when the stored order number is not one of the
                    // offered Orders.
                    Na = Orders.FirstOrDefault(x => x.Value == measureVibDyn._MeasVibDyn.Orderanalysis[0].Ordernumber);
                    Nb = Orders.FirstOrDefault(x => x.Value == measureVibDyn._MeasVibDyn.Orderanalysis[1].Ordernumber);
                    Nc = Orders.FirstOrDefault(x => x.Value == measureVibDyn._MeasVibDyn.Orderanalysis[2].Ordernumber);
                    Nd = Orders.FirstOrDefault(x => x.Value == measureVibDyn._MeasVibDyn.Orderanalysis[3].Ordernumber);
                    Ne = Orders.FirstOrDefault(x => x.Value == measureVibDyn._MeasVibDyn.Orderanalysis[4].Ordernumber);
                    // A matched N value came from the same field and passes; an unmatched one is
                    // passed as NaN, so the comparison throws ProfileConstandException for it.
                    CheckOrders(measureVibDyn.Measvibdyn, Na?.Value ?? float.NaN, Nb?.Value ?? float.NaN, Nc?.Value ?? float.NaN, Nd?.Value ?? float.NaN, Ne?.Value ?? float.NaN);

                    // Unlike the write path, which only resets the peaks to 0, reading copies both
                    // the phase and the peak reference values into the view model; without a view
                    // model neither is read.
                    if (vibrMeasViewModel is not null)
                    {
                        vibrMeasViewModel.NaOrderPhaseRefValue = measureVibDyn._MeasVibDyn.Orderanalysis[0].Refvaluephase;
                        vibrMeasViewModel.NbOrderPhaseRefValue = measureVibDyn._MeasVibDyn.Orderanalysis[1].Refvaluephase;
                        vibrMeasViewModel.NcOrderPhaseRefValue = measureVibDyn._MeasVibDyn.Orderanalysis[2].Refvaluephase;
                        vibrMeasViewModel.NdOrderPhaseRefValue = measureVibDyn._MeasVibDyn.Orderanalysis[3].Refvaluephase;
                        vibrMeasViewModel.NeOrderPhaseRefValue = measureVibDyn._MeasVibDyn.Orderanalysis[4].Refvaluephase;
                        vibrMeasViewModel.NaOrderPeakRefValue = measureVibDyn._MeasVibDyn.Orderanalysis[0].Refvaluepeak;
                        vibrMeasViewModel.NbOrderPeakRefValue = measureVibDyn._MeasVibDyn.Orderanalysis[1].Refvaluepeak;
                        vibrMeasViewModel.NcOrderPeakRefValue = measureVibDyn._MeasVibDyn.Orderanalysis[2].Refvaluepeak;
                        vibrMeasViewModel.NdOrderPeakRefValue = measureVibDyn._MeasVibDyn.Orderanalysis[3].Refvaluepeak;
                        vibrMeasViewModel.NeOrderPeakRefValue = measureVibDyn._MeasVibDyn.Orderanalysis[4].Refvaluepeak;
                    }

                    break;
                case "BandAnalysis":
                    // That method sets SelectedAnalysis itself and throws ProfileConstandException
                    // if the FFT settings or data source differ from what
                    // WriteBandAnalysisToContainer writes.
                    ReadBandAnalysisFromContainer(container);
                    break;
                case "EnergyInBandAnalysis":
                    // Also sets SelectedAnalysis itself; its checks require evaluation type 2 and
                    // accept either a Hanning or a flat-top window.
                    ReadEnergyInBandsAnalysisFromContainer(container);
                    break;
                case "PeakVueAnalysis":                    
                    // Unlike the other cases, failures here are caught and logged, so reading
                    // continues; SelectedAnalysis stays PeakVue, and only the settings read before
                    // the failure are taken over.
                    try
                    {
                        SelectedAnalysis = AnalysisEnum.PeakVueAnalysis;
                        // A missing filter key falls back to BP_20_150, and an unknown stored name
                        // also ends there through the default branch. The case labels must equal
                        // the PeakVueFilterEnum.ToString() text written by WriteToContainer.
                        switch (basisInfo.GetValueOrFallback(PeakVueFilter, PeakVueFilterEnum.BP_20_150.ToString()))
                        {
                            case "BP_20_150":
                                SelectedPeakVueFilter = PeakVueFilterEnum.BP_20_150;
                                break;
                            case "BP_50_300":
                                SelectedPeakVueFilter = PeakVueFilterEnum.BP_50_300;                                
                                break;
                            case "BP_100_600":
                                SelectedPeakVueFilter = PeakVueFilterEnum.BP_100_600;                                
                                break;
                            case "BP_500_1000":
                                SelectedPeakVueFilter = PeakVueFilterEnum.BP_500_1000;
                                break;
                            case "HP_500":
                                SelectedPeakVueFilter = PeakVueFilterEnum.HP_500;
                                break;
                            case "HP_1000":
                                SelectedPeakVueFilter = PeakVueFilterEnum.HP_1000;
                                break;
                            case "HP_2000":
                                SelectedPeakVueFilter = PeakVueFilterEnum.HP_2000;
                                break;
                            case "HP_5000":
                                SelectedPeakVueFilter = PeakVueFilterEnum.HP_5000;
                                break;
                            case "HP_10000":
                                SelectedPeakVueFilter = PeakVueFilterEnum.HP_10000;
                                break;
                            case "HP_15000":
                                SelectedPeakVueFilter = PeakVueFilterEnum.HP_15000;
                                break;
                            default:
                                SelectedPeakVueFilter = PeakVueFilterEnum.BP_20_150;
                                break;
                        }
                        // A missing waveform flag reads as false and a missing range as
                        // PeakVueMeasuringRangeMax, so an entry holding only the filter key gives
                        // no waveform and the maximum range.
                        UsePeakVueWaveform = basisInfo.GetValueOrFallback(PeakVueTimeWaveform, false);
                        PeakVueMeasuringRange = basisInfo.GetValueOrFallback(PeakVueMRange, PeakVueMeasuringRangeMax);
                        container.GetBlock<MeasurePeakVue>(_ba_PeakVue);
                    }
                    catch (Exception e)
                    {
                        // The exception is swallowed whether or not warn logging is enabled.
                        if (Log.IsWarnEnabled)
                        {
                            Log.Warn("Error while parsing PeakVue Analysis", e);
                        }
                    }                    
                    break;
                default:
                    SelectedAnalysis = AnalysisEnum.Inactive;
                    break;
            }

            BlockAddress minMaxBlockAddress = new BlockAddress(3, (byte)ChannelNumber, 3);
            BlockAddress peakVueBlockAddress = new BlockAddress(3, (byte)(ChannelNumber + 2), 8);

            // Mirrors the condition in WriteToContainer, so settings written and read unchanged
            // check the same address that was set.
            if (UsePeakVueWaveform && SelectedAnalysis == AnalysisEnum.PeakVueAnalysis)
            {
                DataLogReqHelper.CheckDataLogReq(dataLog, peakVueBlockAddress);
            }
            else
            {
                DataLogReqHelper.CheckDataLogReq(dataLog, minMaxBlockAddress);
            }



            // Marks the values just loaded as the unchanged baseline. This runs only when the
            // method reaches its end, so a thrown ProfileConstandException or the early return for
            // a missing key leaves the previous originals in place.
            _changeDetector.SetOriginals();
        }
        #endregion

        /// <summary>
        /// Schreibt die Bandanalyse-Parameter in einen Container
        /// </summary>
        /// <param name="container">Der Container in den die Parameter geschrieben werden.</param>
        protected override void WriteBandAnalysisToContainer(AtgContainer container)
        {
            // Bands 1 to 8 go to indices 0 to 7. The fixed FFT settings below are what
            // ReadBandAnalysisFromContainer requires: block size 32768, Hanning window, 2
            // averages, evaluation type 1 and the FFT sample data source.
            AnalysisBandExt analysisBand = container.GetBlock<AnalysisBandExt>(_ba_Analysis);
            analysisBand.Bandanalysesetting[0].Lowerfrequency = Band1RangeMin;
            analysisBand.Bandanalysesetting[0].Upperfrequency = Band1RangeMax;
            analysisBand.Bandanalysesetting[1].Lowerfrequency = Band2RangeMin;
            analysisBand.Bandanalysesetting[1].Upperfrequency = Band2RangeMax;
            analysisBand.Bandanalysesetting[2].Lowerfrequency = Band3RangeMin;
            analysisBand.Bandanalysesetting[2].Upperfrequency = Band3RangeMax;
            analysisBand.Bandanalysesetting[3].Lowerfrequency = Band4RangeMin;
            analysisBand.Bandanalysesetting[3].Upperfrequency = Band4RangeMax;
            analysisBand.Bandanalysesetting[4].Lowerfrequency = Band5RangeMin;
            analysisBand.Bandanalysesetting[4].Upperfrequency = Band5RangeMax;
            analysisBand.Bandanalysesetting[5].Lowerfrequency = Band6RangeMin;
            analysisBand.Bandanalysesetting[5].Upperfrequency = Band6RangeMax;
            analysisBand.Bandanalysesetting[6].Lowerfrequency = Band7RangeMin;
            analysisBand.Bandanalysesetting[6].Upperfrequency = Band7RangeMax;
            analysisBand.Bandanalysesetting[7].Lowerfrequency = Band8RangeMin;
            analysisBand.Bandanalysesetting[7].Upperfrequency = Band8RangeMax;
            analysisBand.Fftsetting.Blocksize = 32768;
            analysisBand.Fftsetting.Windowtype = WindowTypes.HANNING;
            analysisBand.Fftsetting.Numberofaverages = 2;
            analysisBand.Fftsetting.Evaluationtype = 1;
            analysisBand.Datasource = _ba_MeasureVibDyn_ValueFftSample;
            // The feeder's Volt2SIFactor is narrowed to float; the read methods neither check nor
            // restore it.
            analysisBand.Sensitivityfactorvolttosi = (float)_feeder.Volt2SIFactor;
        }

        /// <summary>
        /// Liest die Bandanalyse-Parameter aus einem Container
        /// </summary>
        /// <param name="container">Der Container aus dem die Parameter gelesen werden.</param>
        protected override void ReadBandAnalysisFromContainer(AtgContainer container)
        {
            // The selection is set before anything is read, so it remains BandAnalysis even when a
            // check below throws.
            SelectedAnalysis = AnalysisEnum.BandAnalysis;

            AnalysisBandExt analysisBand = container.GetBlock<AnalysisBandExt>(_ba_Analysis);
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
            // The band limits are assigned before the fixed settings are checked, so after a
            // failed check the view model still holds the stored bands.
            if (analysisBand.Fftsetting.Blocksize != 32768)
                throw new ProfileConstandException("analysisBand.Fftsetting.Blocksize");
            if (analysisBand.Fftsetting.Windowtype != WindowTypes.HANNING)
                throw new ProfileConstandException("analysisBand.Fftsetting.Windowtype");
            if (analysisBand.Fftsetting.Numberofaverages != 2)
                throw new ProfileConstandException("analysisBand.Fftsetting.Numberofaverages");
            if (analysisBand.Fftsetting.Evaluationtype != 1)
                throw new ProfileConstandException("analysisBand.Fftsetting.Evaluationtype != 1");
            if (analysisBand.Datasource != _ba_MeasureVibDyn_ValueFftSample)
                throw new ProfileConstandException("analysisBand.Datasource != _ba_MeasureVibDyn_ValueFftSample");
        }

        /// <summary>
        /// Schreibt die Energie-in-Band-Analyse-Parameter in einen Container
        /// </summary>
        /// <param name="container">Der Container in den die Parameter geschrieben werden.</param>
        protected override void WriteEnergyInBandsToContainer(AtgContainer container)
        {
            // Writes the same eight bands into the same block as band analysis, but with a
            // flat-top window and evaluation type 2. The band read requires type 1 and the energy
            // read type 2, so a block written by one fails the other's checks.
            AnalysisBandExt analysisBand = container.GetBlock<AnalysisBandExt>(_ba_Analysis);
            analysisBand.Bandanalysesetting[0].Lowerfrequency = Band1RangeMin;
            analysisBand.Bandanalysesetting[0].Upperfrequency = Band1RangeMax;
            analysisBand.Bandanalysesetting[1].Lowerfrequency = Band2RangeMin;
            analysisBand.Bandanalysesetting[1].Upperfrequency = Band2RangeMax;
            analysisBand.Bandanalysesetting[2].Lowerfrequency = Band3RangeMin;
            analysisBand.Bandanalysesetting[2].Upperfrequency = Band3RangeMax;
            analysisBand.Bandanalysesetting[3].Lowerfrequency = Band4RangeMin;
            analysisBand.Bandanalysesetting[3].Upperfrequency = Band4RangeMax;
            analysisBand.Bandanalysesetting[4].Lowerfrequency = Band5RangeMin;
            analysisBand.Bandanalysesetting[4].Upperfrequency = Band5RangeMax;
            analysisBand.Bandanalysesetting[5].Lowerfrequency = Band6RangeMin;
            analysisBand.Bandanalysesetting[5].Upperfrequency = Band6RangeMax;
            analysisBand.Bandanalysesetting[6].Lowerfrequency = Band7RangeMin;
            analysisBand.Bandanalysesetting[6].Upperfrequency = Band7RangeMax;
            analysisBand.Bandanalysesetting[7].Lowerfrequency = Band8RangeMin;
            analysisBand.Bandanalysesetting[7].Upperfrequency = Band8RangeMax;
            analysisBand.Fftsetting.Blocksize = 32768;
            analysisBand.Fftsetting.Windowtype = WindowTypes.FLAT_TOP;
            analysisBand.Fftsetting.Numberofaverages = 2;
            analysisBand.Fftsetting.Evaluationtype = 2;
            analysisBand.Datasource = _ba_MeasureVibDyn_ValueFftSample;
            analysisBand.Sensitivityfactorvolttosi = (float)_feeder.Volt2SIFactor;
        }

        /// <summary>
        /// Liest die Energie-in-Band-Analyse-Parameter aus einem Container
        /// </summary>
        /// <param name="container">Der Container aus dem die Parameter gelesen werden.</param>
        protected override void ReadEnergyInBandsAnalysisFromContainer(AtgContainer container)
        {
            // As in the band read, the selection is set before any check can throw.
            SelectedAnalysis = AnalysisEnum.EnergyInBandAnalysis;

            AnalysisBandExt analysisBand = container.GetBlock<AnalysisBandExt>(_ba_Analysis);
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
            if (analysisBand.Fftsetting.Blocksize != 32768)
                throw new ProfileConstandException("analysisBand.Fftsetting.Blocksize");
            // Either window passes here, whereas the band read accepts only Hanning; the energy
            // write itself always sets flat-top.
            if (analysisBand.Fftsetting.Windowtype != WindowTypes.FLAT_TOP && analysisBand.Fftsetting.Windowtype != WindowTypes.HANNING)
                throw new ProfileConstandException("analysisBand.Fftsetting.Windowtype");
            if (analysisBand.Fftsetting.Numberofaverages != 2)
                throw new ProfileConstandException("analysisBand.Fftsetting.Numberofaverages");
            if (analysisBand.Fftsetting.Evaluationtype != 2)
                throw new ProfileConstandException("analysisBand.Fftsetting.Evaluationtype != 1");
            if (analysisBand.Datasource != _ba_MeasureVibDyn_ValueFftSample)
                throw new ProfileConstandException("analysisBand.Datasource != _ba_MeasureVibDyn_ValueFftSample");
        }

        /// <summary>
        /// Writes the five order numbers into slots 0 to 4 in the order Na to Ne; CheckOrders
        /// compares the same slots in the same order.
        /// </summary>
        private void SetOrders(MeasurementVibDynExt measurementVibDyn, float na, float nb, float nc, float nd, float ne)
        {
            measurementVibDyn.Orderanalysis[0].Ordernumber = na;
            measurementVibDyn.Orderanalysis[1].Ordernumber = nb;
            measurementVibDyn.Orderanalysis[2].Ordernumber = nc;
            measurementVibDyn.Orderanalysis[3].Ordernumber = nd;
            measurementVibDyn.Orderanalysis[4].Ordernumber = ne;
        }

        /// <summary>
        /// Throws ProfileConstandException for the first slot, starting at 0, whose stored order
        /// number differs from the given value. The comparison is exact float inequality with no
        /// tolerance.
        /// </summary>
        private void CheckOrders(MeasurementVibDynExt measurementVibDyn, float na, float nb, float nc, float nd, float ne)
        {
            if (measurementVibDyn.Orderanalysis[0].Ordernumber != na)
            {
                throw new ProfileConstandException("MeasurementVibDyn.Orderanalysis[1].Ordernumber");
            }

            if (measurementVibDyn.Orderanalysis[1].Ordernumber != nb)
            {
                throw new ProfileConstandException("MeasurementVibDyn.Orderanalysis[2].Ordernumber");
            }

            if (measurementVibDyn.Orderanalysis[2].Ordernumber != nc)
            {
                throw new ProfileConstandException("MeasurementVibDyn.Orderanalysis[3].Ordernumber");
            }

            if (measurementVibDyn.Orderanalysis[3].Ordernumber != nd)
            {
                throw new ProfileConstandException("MeasurementVibDyn.Orderanalysis[4].Ordernumber");
            }

            if (measurementVibDyn.Orderanalysis[4].Ordernumber != ne)
            {
                throw new ProfileConstandException("MeasurementVibDyn.Orderanalysis[5].Ordernumber");
            }
        }

        #region Fields
        /// <summary>
        /// Logger named after the declaring type and shared by all instances; in this class only
        /// the PeakVue read logs through it.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        #endregion
    }

}
