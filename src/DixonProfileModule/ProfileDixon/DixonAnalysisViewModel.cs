/*
 * Maps one measurement channel's analysis settings between view-model properties and the blocks of
 * an AtgContainer, in both directions. WriteToContainer stores the chosen analysis kind as a
 * string under a per-channel path in BasisInfo, calls the writer for that kind, then points the
 * DataLogReq block at one of two addresses. ReadFromContainer parses that string back, reloads the
 * matching settings, checks fixed FFT and order values by throwing ProfileConstandException, and
 * checks the DataLogReq address. A ChangeDetector watches the selection, order slots, band ranges,
 * PeakVue and acceleration settings. Its baseline is reset at construction and at the end of each
 * read that completes, so changes are measured against the last loaded or initial values.
 */
using PelraVia.GeneratedCode;
using DravaRia.AtgCommunication;
using DixonProfileModule.Interfaces;
using System.Linq;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using WendyProfileModule.Common;
using System.Reflection;
using CommonDAVFramework.Helper;

namespace DixonProfileModule.ProfileDixon
{
    /// <summary>
    /// View model for one channel's analysis selection; the channel number, the feeder, the _ba_
    /// block addresses and most of the properties used below are inherited from
    /// AbstractAnalysisViewModel.
    /// </summary>
    public class DixonAnalysisViewModel : AbstractAnalysisViewModel
    {
        #region Fields  

        /// <summary>
        /// Created once per instance by InitChangeDetector; SetOriginals forwards to it, so it has
        /// to exist before SetOriginals is called.
        /// </summary>
        private ChangeDetector<DixonAnalysisViewModel> _changeDetector;

        /// <summary>
        /// One logger for the class, resolved from the declaring type through reflection; in this
        /// class it only warns when the PeakVue settings fail to parse.
        /// </summary>
        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(
           System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        #endregion Fields


        #region Constructors

        /// <summary>
        /// Passes every argument to the base constructor unchanged and then builds the change
        /// detector, so the first baseline captures whatever values the base constructor set.
        /// </summary>
        public DixonAnalysisViewModel(
            int channelNumber,
            ISensorInput feeder, bool isCombinedProfile,
            ISubOverSpeedMeasurement feederMeasurement,
                params AnalysisEnum[] validAnalysisTypes)
        : base(channelNumber, feeder, isCombinedProfile, feederMeasurement, validAnalysisTypes)
        {
            // InitChangeDetector is virtual and runs here, so an override in a derived class
            // executes before that class's own constructor body and cannot rely on fields assigned
            // there.
            InitChangeDetector();
        }


        protected virtual void InitChangeDetector()
        {
            // The detector gets this instance so the registered expressions can be evaluated on
            // it; the SetHasChanges lambda is how its result reaches the HasChanges property.
            _changeDetector = new ChangeDetector<DixonAnalysisViewModel>(this);
            _changeDetector.SetHasChanges = x => HasChanges = x;


            // Each Add registers one property expression to compare against the baseline; edits to
            // a property left out of this list are not picked up by the detector.
            _changeDetector.Add(x => x.SelectedAnalysis);

            // The five order slots Na to Ne correspond to Orderanalysis entries 0 to 4 in the
            // order blocks that are read and written below.
            _changeDetector.Add(x => x.Na);
            _changeDetector.Add(x => x.Nb);
            _changeDetector.Add(x => x.Nc);
            _changeDetector.Add(x => x.Nd);
            _changeDetector.Add(x => x.Ne);

            // Lower and upper limits of all eight frequency bands; the band and energy-in-band
            // writers copy these pairs into Bandanalysesetting[0] through [7].
            _changeDetector.Add(x => x.Band1RangeMax);
            _changeDetector.Add(x => x.Band1RangeMin);
            _changeDetector.Add(x => x.Band2RangeMax);
            _changeDetector.Add(x => x.Band2RangeMin);
            _changeDetector.Add(x => x.Band3RangeMax);
            _changeDetector.Add(x => x.Band3RangeMin);
            _changeDetector.Add(x => x.Band4RangeMax);
            _changeDetector.Add(x => x.Band4RangeMin);
            _changeDetector.Add(x => x.Band5RangeMax);
            _changeDetector.Add(x => x.Band5RangeMin);
            _changeDetector.Add(x => x.Band6RangeMax);
            _changeDetector.Add(x => x.Band6RangeMin);
            _changeDetector.Add(x => x.Band7RangeMax);
            _changeDetector.Add(x => x.Band7RangeMin);
            _changeDetector.Add(x => x.Band8RangeMax);
            _changeDetector.Add(x => x.Band8RangeMin);


            // PeakVue settings; WriteToContainer puts them into BasisInfo only when PeakVue is the
            // selected analysis.
            _changeDetector.Add(x => x.UsePeakVueWaveform);
            _changeDetector.Add(x => x.PeakVueMeasuringRange);
            _changeDetector.Add(x => x.SelectedPeakVueFilter);

            _changeDetector.Add(x => x.NotFirstOrderMeasuringRange);
            _changeDetector.Add(x => x.NotFirstOrderEvaluation);

            _changeDetector.Add(x => x.AccelerationMode);

            _changeDetector.Add(x => x.BandOrderSpeedRangeMin);
            _changeDetector.Add(x => x.BandOrderSpeedRangeMax);

            // Order-based band limits and their speed range are registered for change tracking,
            // although the methods in this class do not read or write them directly.
            _changeDetector.Add(x => x.Band1OrderMax);
            _changeDetector.Add(x => x.Band1OrderMin);
            _changeDetector.Add(x => x.Band2OrderMin);
            _changeDetector.Add(x => x.Band2OrderMax);
            _changeDetector.Add(x => x.Band3OrderMin);
            _changeDetector.Add(x => x.Band3OrderMax);
            _changeDetector.Add(x => x.Band4OrderMin);
            _changeDetector.Add(x => x.Band4OrderMax);
            _changeDetector.Add(x => x.Band5OrderMin);
            _changeDetector.Add(x => x.Band5OrderMax);
            _changeDetector.Add(x => x.Band6OrderMin);
            _changeDetector.Add(x => x.Band6OrderMax);
            _changeDetector.Add(x => x.Band7OrderMin);
            _changeDetector.Add(x => x.Band7OrderMax);
            _changeDetector.Add(x => x.Band8OrderMin);
            _changeDetector.Add(x => x.Band8OrderMax);

            // The baseline is taken after all registrations, so the values present at construction
            // become the reference point for HasChanges.
            SetOriginals();
        }

        #endregion Constructors


        #region Methods
        /// <summary>
        /// Writes the selected analysis into the container: its name under the channel's path, its
        /// settings through the matching writer, then the data-log request address.
        /// vibrMeasViewModel may be null, and in that case the order reference values and the
        /// PeakVue key-source write are skipped.
        /// </summary>
        public override void WriteToContainer(AtgContainer container, IMeasurementChannelSpecificSubpart vibrMeasViewModel = null)
        {
            // Both blocks are fetched up front. BasisInfo receives the named settings, and
            // DataLogReq is set after the switch for every analysis kind, including inactive.
            BasisInfo basisInfo = container.GetBlock<BasisInfo>(_ba_BasisInfo);
            DataLogReq dataLogReq = container.GetBlock<DataLogReq>(_ba_DataLogReq);

            // For _channelNumber 2 this is "Analysis2.SelectedAnalysis"; ReadFromContainer builds
            // the same string, so the two must stay in step.
            string analysisSelectPath = "Analysis" + _channelNumber + ".SelectedAnalysis";
            // Each case stores the enum name as a plain string, which the reader's switch matches
            // literally; renaming a string here without changing the reader makes the channel read
            // back as Inactive.
            switch (SelectedAnalysis)
            {
                // Order analysis stores no measuring range in BasisInfo, unlike the three
                // band-based cases below.
                case AnalysisEnum.OrderAnalysis:
                    basisInfo.SetValue(analysisSelectPath, "OrderAnalysis");
                    WriteOrderAnalysisToContainer(container, vibrMeasViewModel);
                    WriteOrderAnalysisMetadataToContainer(container, vibrMeasViewModel);
                    break;
                case AnalysisEnum.BandAnalysis:
                    basisInfo.SetValue(analysisSelectPath, "BandAnalysis");
                    // The band, energy-in-band and energy-in-band-by-orders analyses share the
                    // CommonBandMRange setting; when it is missing on read, the range falls back
                    // to 40.
                    basisInfo.SetValue(CommonBandMRange, CommonBandAnalysisMeasuringRange);
                    WriteBandAnalysisToContainer(container, vibrMeasViewModel);
                    WriteBandAnalysisMetadataToContainer(container, vibrMeasViewModel);
                    break;
                case AnalysisEnum.EnergyInBandAnalysis:
                    basisInfo.SetValue(analysisSelectPath, "EnergyInBandAnalysis");
                    basisInfo.SetValue(CommonBandMRange, CommonBandAnalysisMeasuringRange);
                    WriteEnergyInBandToContainer(container, vibrMeasViewModel);
                    WriteEnergyInBandAnalysisMetadataToContainer(container, vibrMeasViewModel);
                    break;
                case AnalysisEnum.PeakVueAnalysis:
                    basisInfo.SetValue(analysisSelectPath, "PeakVueAnalysis");
                    // The filter is stored by its enum name, so HP_1000 becomes "HP_1000"; the
                    // reader maps each known name back and any other text to BP_20_150.
                    basisInfo.SetValue(PeakVueFilter, SelectedPeakVueFilter.ToString());
                    basisInfo.SetValue(PeakVueTimeWaveform, UsePeakVueWaveform);
                    basisInfo.SetValue(PeakVueMRange, PeakVueMeasuringRange);
                    MeasurePeakVue peakVue = container.GetBlock<MeasurePeakVue>(_ba_PeakVue);
                    // Writing the PeakVue block needs the subpart's key source, so it happens only
                    // when a subpart is supplied; the metadata below is written either way.
                    if (vibrMeasViewModel != null)
                    {
                        WritePeakVueToContainer(container, peakVue, vibrMeasViewModel.SelectedKeySource.Value);
                    }
                    WritePeakVueMetadataToContainer(container, peakVue);
                    break;
                case AnalysisEnum.NotFirstOrderAnalysis:
                    basisInfo.SetValue(analysisSelectPath, "NotFirstOrderAnalysis");
                    basisInfo.SetValue(NotFirstOrderMRange, NotFirstOrderMeasuringRange);
                    WriteNotFirstOrderAnalysisToContainer(container, vibrMeasViewModel);
                    break;
                case AnalysisEnum.EnergyInBandByOrdersAnalysis:
                    basisInfo.SetValue(analysisSelectPath, "EnergyInBandByOrdersAnalysis");
                    basisInfo.SetValue(CommonBandMRange, CommonBandAnalysisMeasuringRange);
                    WriteEnergyInBandByOrdersToContainer(container, vibrMeasViewModel);
                    WriteEnergyInBandByOrdersAnalysisMetadataToContainer(container, vibrMeasViewModel);
                    break;
                // Inactive, or any value without a case, writes only the no-analysis metadata; the
                // selection path is not written and keeps whatever BasisInfo already holds.
                default:
                    WriteNoAnalysisMetadataToContainer(container);
                    break;
            }


            // Both candidate addresses are built on every call. For ChannelNumber 1 they are (3,
            // 1, 3) for the normal request and (3, 3, 8) for the PeakVue waveform request. The
            // byte casts wrap in unchecked arithmetic, so a channel number of 254 or more gives a
            // wrapped PeakVue channel.
            BlockAddress dataLogReqBlockAdress = new BlockAddress((byte)3, (byte)ChannelNumber, (short)3);
            BlockAddress peakVueDataLogReqBlockAdress = new BlockAddress((byte)3, (byte)(ChannelNumber + 2), (short)8);
            // The PeakVue address needs both conditions: a UsePeakVueWaveform left true while
            // another analysis is selected still falls through to the normal address.
            if (UsePeakVueWaveform && SelectedAnalysis == AnalysisEnum.PeakVueAnalysis)
            {
                DataLogReqHelper.SetDataLogReq(dataLogReq, peakVueDataLogReqBlockAdress);
            }
            else
            {
                DataLogReqHelper.SetDataLogReq(dataLogReq, dataLogReqBlockAdress);
            }
        }

        /// <summary>
        /// Mirrors WriteToContainer: reads the analysis name from the channel's path, restores that
        /// analysis's settings, checks the data-log request address and resets the change baseline.
        /// An exception from a constraint check leaves the properties partly updated and skips the
        /// final SetOriginals.
        /// </summary>
        public override void ReadFromContainer(AtgContainer container, IMeasurementChannelSpecificSubpart vibrMeasViewModel = null)
        {
            BasisInfo basisInfo = container.GetBlock<BasisInfo>(_ba_BasisInfo);
            DataLogReq dataLogReq = container.GetBlock<DataLogReq>(_ba_DataLogReq);

            string analysisSelectPath = "Analysis" + _channelNumber + ".SelectedAnalysis";

            // A container without this channel's path is treated as Inactive; the baseline is
            // reset and the DataLogReq check below is skipped.
            if (!basisInfo.PathExist(analysisSelectPath))
            {
                SelectedAnalysis = AnalysisEnum.Inactive;
                SetOriginals();
                return;
            }

            // Stored text such as "BandAnalysis" picks the matching branch below; an unknown
            // string lands in the default branch and becomes Inactive without touching any other
            // property.
            string selectedAnalysis = basisInfo.GetValue<string>(analysisSelectPath);

            switch (selectedAnalysis)
            {
                case "OrderAnalysis":
                    SelectedAnalysis = AnalysisEnum.OrderAnalysis;
                    // The extended block type is tried first; when GetBlock gives null for it, the
                    // plain MeasureVibDyn block at the same address is read instead.
                    MeasureVibDynExt mExt = container.GetBlock<MeasureVibDynExt>(_ba_MeasureVibDyn);
                    if(mExt != null)
                    {
                        // Each stored order number is matched to an entry of Orders by exact
                        // value. If no entry matches, FirstOrDefault yields null, which is checked
                        // as NaN and so throws ProfileConstandException for that slot.
                        Na = Orders.FirstOrDefault(x => x.Value == mExt._MeasVibDyn.Orderanalysis[0].Ordernumber);
                        Nb = Orders.FirstOrDefault(x => x.Value == mExt._MeasVibDyn.Orderanalysis[1].Ordernumber);
                        Nc = Orders.FirstOrDefault(x => x.Value == mExt._MeasVibDyn.Orderanalysis[2].Ordernumber);
                        Nd = Orders.FirstOrDefault(x => x.Value == mExt._MeasVibDyn.Orderanalysis[3].Ordernumber);
                        Ne = Orders.FirstOrDefault(x => x.Value == mExt._MeasVibDyn.Orderanalysis[4].Ordernumber);

                        // The slots were matched against _MeasVibDyn, but CheckOrders compares
                        // them with the order numbers held in Measvibdyn.
                        CheckOrders(mExt.Measvibdyn, Na?.Value ?? float.NaN, Nb?.Value ?? float.NaN, Nc?.Value ?? float.NaN, Nd?.Value ?? float.NaN, Ne?.Value ?? float.NaN);

                        // Phase and peak reference values are copied to the subpart only when one
                        // is supplied; without one they stay in the block and are not used.
                        if (vibrMeasViewModel != null)
                        {
                            vibrMeasViewModel.NaOrderPhaseRefValue = mExt._MeasVibDyn.Orderanalysis[0].Refvaluephase;
                            vibrMeasViewModel.NbOrderPhaseRefValue = mExt._MeasVibDyn.Orderanalysis[1].Refvaluephase;
                            vibrMeasViewModel.NcOrderPhaseRefValue = mExt._MeasVibDyn.Orderanalysis[2].Refvaluephase;
                            vibrMeasViewModel.NdOrderPhaseRefValue = mExt._MeasVibDyn.Orderanalysis[3].Refvaluephase;
                            vibrMeasViewModel.NeOrderPhaseRefValue = mExt._MeasVibDyn.Orderanalysis[4].Refvaluephase;

                            // Peak reference values are read back here, but
                            // WriteOrderAnalysisToContainer stores 0 for each of them whenever a
                            // subpart is supplied, so a container written that way yields 0 in
                            // every slot.
                            vibrMeasViewModel.NaOrderPeakRefValue = mExt._MeasVibDyn.Orderanalysis[0].Refvaluepeak;
                            vibrMeasViewModel.NbOrderPeakRefValue = mExt._MeasVibDyn.Orderanalysis[1].Refvaluepeak;
                            vibrMeasViewModel.NcOrderPeakRefValue = mExt._MeasVibDyn.Orderanalysis[2].Refvaluepeak;
                            vibrMeasViewModel.NdOrderPeakRefValue = mExt._MeasVibDyn.Orderanalysis[3].Refvaluepeak;
                            vibrMeasViewModel.NeOrderPeakRefValue = mExt._MeasVibDyn.Orderanalysis[4].Refvaluepeak;
                        }
                    }
                    else
                    {
                        // Same mapping and checks as the extended branch, against the plain block
                        // type; keep the two branches in step so both block formats load the same
                        // way.
                        MeasureVibDyn mNoExt = container.GetBlock<MeasureVibDyn>(_ba_MeasureVibDyn);
                        Na = Orders.FirstOrDefault(x => x.Value == mNoExt._MeasVibDyn.Orderanalysis[0].Ordernumber);
                        Nb = Orders.FirstOrDefault(x => x.Value == mNoExt._MeasVibDyn.Orderanalysis[1].Ordernumber);
                        Nc = Orders.FirstOrDefault(x => x.Value == mNoExt._MeasVibDyn.Orderanalysis[2].Ordernumber);
                        Nd = Orders.FirstOrDefault(x => x.Value == mNoExt._MeasVibDyn.Orderanalysis[3].Ordernumber);
                        Ne = Orders.FirstOrDefault(x => x.Value == mNoExt._MeasVibDyn.Orderanalysis[4].Ordernumber);

                        CheckOrders(mNoExt.Measvibdyn, Na?.Value ?? float.NaN, Nb?.Value ?? float.NaN, Nc?.Value ?? float.NaN, Nd?.Value ?? float.NaN, Ne?.Value ?? float.NaN);

                        if (vibrMeasViewModel != null)
                        {
                            vibrMeasViewModel.NaOrderPhaseRefValue = mNoExt._MeasVibDyn.Orderanalysis[0].Refvaluephase;
                            vibrMeasViewModel.NbOrderPhaseRefValue = mNoExt._MeasVibDyn.Orderanalysis[1].Refvaluephase;
                            vibrMeasViewModel.NcOrderPhaseRefValue = mNoExt._MeasVibDyn.Orderanalysis[2].Refvaluephase;
                            vibrMeasViewModel.NdOrderPhaseRefValue = mNoExt._MeasVibDyn.Orderanalysis[3].Refvaluephase;
                            vibrMeasViewModel.NeOrderPhaseRefValue = mNoExt._MeasVibDyn.Orderanalysis[4].Refvaluephase;

                            vibrMeasViewModel.NaOrderPeakRefValue = mNoExt._MeasVibDyn.Orderanalysis[0].Refvaluepeak;
                            vibrMeasViewModel.NbOrderPeakRefValue = mNoExt._MeasVibDyn.Orderanalysis[1].Refvaluepeak;
                            vibrMeasViewModel.NcOrderPeakRefValue = mNoExt._MeasVibDyn.Orderanalysis[2].Refvaluepeak;
                            vibrMeasViewModel.NdOrderPeakRefValue = mNoExt._MeasVibDyn.Orderanalysis[3].Refvaluepeak;
                            vibrMeasViewModel.NeOrderPeakRefValue = mNoExt._MeasVibDyn.Orderanalysis[4].Refvaluepeak;

                        }

                    }                                                                
                    break;
                case "BandAnalysis":
                    SelectedAnalysis = AnalysisEnum.BandAnalysis;
                    // Only the shared measuring range comes from BasisInfo, with 40 as the
                    // fallback; the band limits come from the analysis block.
                    CommonBandAnalysisMeasuringRange = basisInfo.GetValueOrFallback(CommonBandMRange, 40d);
                    ReadBandAnalysisFromContainer(container, vibrMeasViewModel);
                    break;
                case "EnergyInBandAnalysis":
                    SelectedAnalysis = AnalysisEnum.EnergyInBandAnalysis;
                    CommonBandAnalysisMeasuringRange = basisInfo.GetValueOrFallback(CommonBandMRange, 40d);
                    ReadEnergyInBandAnalysisFromContainer(container, vibrMeasViewModel);
                    break;
                case "PeakVueAnalysis":
                    // The whole PeakVue branch is wrapped, so a parse failure is only logged as a
                    // warning. Properties set before the failure keep their new values, the rest
                    // keep their old ones, and reading goes on to the DataLogReq check.
                    try
                    {
                        SelectedAnalysis = AnalysisEnum.PeakVueAnalysis;
                        // A missing filter value reads as "BP_20_150", which ends in the same
                        // filter as any unrecognised text.
                        switch (basisInfo.GetValueOrFallback(PeakVueFilter, "BP_20_150"))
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
                        // A missing waveform flag reads as false, and a missing range reads as
                        // PeakVueMeasuringRangeMax.
                        UsePeakVueWaveform = basisInfo.GetValueOrFallback(PeakVueTimeWaveform, false);
                        PeakVueMeasuringRange = basisInfo.GetValueOrFallback(PeakVueMRange, PeakVueMeasuringRangeMax);
                    }
                    catch (System.Exception e)
                    {
                        if (Log.IsWarnEnabled)
                        {
                            Log.Warn("Error while parsing PeakVue Analysis", e);
                        }
                    }


                    break;
                case "NotFirstOrderAnalysis":
                    SelectedAnalysis = AnalysisEnum.NotFirstOrderAnalysis;
                    // A missing range falls back to NotFirstOrderMeasuringRangeMax.
                    NotFirstOrderMeasuringRange = basisInfo.GetValueOrFallback(NotFirstOrderMRange, NotFirstOrderMeasuringRangeMax);
                    ReadNotFirstOrderAnalysisFromContainer(container);
                    break;
                case "EnergyInBandByOrdersAnalysis":
                    SelectedAnalysis = AnalysisEnum.EnergyInBandByOrdersAnalysis;
                    CommonBandAnalysisMeasuringRange = basisInfo.GetValueOrFallback(CommonBandMRange, 40d);
                    ReadEnergyInBandByOrdersAnalysisFromContainer(container, vibrMeasViewModel);
                    break;
                default:
                    SelectedAnalysis = AnalysisEnum.Inactive;
                    break;
            }

            // These are the same two addresses as in WriteToContainer, but here the request is
            // checked rather than set. If the PeakVue branch failed before UsePeakVueWaveform was
            // assigned, the value held before this call decides which address is checked.
            BlockAddress dataLogReqBlockAdress = new BlockAddress((byte)3, (byte)ChannelNumber, (short)3);
            BlockAddress peakVueDataLogReqBlockAdress = new BlockAddress((byte)3, (byte)(ChannelNumber + 2), (short)8);
            if (UsePeakVueWaveform && SelectedAnalysis == AnalysisEnum.PeakVueAnalysis)
            {
                DataLogReqHelper.CheckDataLogReq(dataLogReq, peakVueDataLogReqBlockAdress);
            }
            else
            {
                DataLogReqHelper.CheckDataLogReq(dataLogReq, dataLogReqBlockAdress);
            }
            
            // The loaded values become the new baseline, so right after a read that completes they
            // count as unchanged.
            SetOriginals();
        }

        /// <summary>
        /// Virtual so a derived class can extend the baseline reset; it is called at the end of
        /// InitChangeDetector and on both exits of ReadFromContainer.
        /// </summary>
        protected virtual void SetOriginals()
        {
            _changeDetector.SetOriginals();
        }

        /// <summary>
        /// Copies the eight band limits into Bandanalysesetting[0..7] and sets the fixed FFT setup
        /// that ReadBandAnalysisFromContainer later requires: block size 32768, Blackman window, 2
        /// averages and evaluation type 1. The sensitivity factor is narrowed from the feeder's
        /// value to float and is not checked on read.
        /// </summary>
        protected override void WriteBandAnalysisToContainer(AtgContainer container, IMeasurementChannelSpecificSubpart mcss)
        {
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
            analysisBand.Fftsetting.Windowtype = WindowTypes.BLACKMAN;
            analysisBand.Fftsetting.Numberofaverages = 2;
            analysisBand.Fftsetting.Evaluationtype = 1;
            analysisBand.Datasource = _ba_MeasureVibDyn_ValueFftSample;
            analysisBand.Sensitivityfactorvolttosi = (float)_feeder.Volt2SIFactor;
        }  

        /// <summary>
        /// The band limits are read first and unconditionally, so they are updated even when a
        /// check below throws. When ProfileHelper.checkInactive() is true, the FFT setup is not
        /// checked. Otherwise any value that differs from what WriteBandAnalysisToContainer writes
        /// throws ProfileConstandException.
        /// </summary>
        protected override void ReadBandAnalysisFromContainer(AtgContainer container, IMeasurementChannelSpecificSubpart mcss)
        {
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
            if (ProfileHelper.checkInactive())
            {
                return;
            }
            // A container with Blocksize 16384 stops here with an exception, and the window,
            // averaging, evaluation and data-source checks after it are never reached.
            if (analysisBand.Fftsetting.Blocksize != 32768)
            {
                throw new ProfileConstandException("analysisBand.Fftsetting.Blocksize != 32768");
            }
            if (analysisBand.Fftsetting.Windowtype != WindowTypes.BLACKMAN)
            {
                throw new ProfileConstandException("analysisBand.Fftsetting.Windowtype != WindowTypes.BLACKMAN");
            }
            if (analysisBand.Fftsetting.Numberofaverages != 2)
            {
                throw new ProfileConstandException("analysisBand.Fftsetting.Numberofaverages != 2");
            }
            if (analysisBand.Fftsetting.Evaluationtype != 1)
            {
                throw new ProfileConstandException("analysisBand.Fftsetting.Evaluationtype != 1");
            }
            if (analysisBand.Datasource != _ba_MeasureVibDyn_ValueFftSample)
            {
                throw new ProfileConstandException("analysisBand.Datasource != _ba_MeasureVibDyn_ValueFftSample");
            }
        }

        /// <summary>
        /// Copies the same band limits as the band writer but sets a Hanning window and evaluation
        /// type 2; on read, the evaluation type is what separates the two analyses.
        /// </summary>
        protected override void WriteEnergyInBandToContainer(AtgContainer container, IMeasurementChannelSpecificSubpart mcss)
        {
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
            analysisBand.Fftsetting.Evaluationtype = 2;
            analysisBand.Datasource = _ba_MeasureVibDyn_ValueFftSample;
            analysisBand.Sensitivityfactorvolttosi = (float)_feeder.Volt2SIFactor;
        }

        protected override void ReadEnergyInBandAnalysisFromContainer(AtgContainer container, IMeasurementChannelSpecificSubpart mcss)
        {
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
            if (ProfileHelper.checkInactive())
            {
                return;
            }
            if (analysisBand.Fftsetting.Blocksize != 32768)
            {
                throw new ProfileConstandException("analysisBand.Fftsetting.Blocksize != 32768");
            }
            // Unlike the band reader, this check accepts both Hanning and Blackman, so a container
            // written by the band writer passes here but still fails on evaluation type 1 below.
            if (analysisBand.Fftsetting.Windowtype != WindowTypes.HANNING && analysisBand.Fftsetting.Windowtype != WindowTypes.BLACKMAN)
            {
                throw new ProfileConstandException("analysisBand.Fftsetting.Windowtype");
            }
            if (analysisBand.Fftsetting.Numberofaverages != 2)
            {
                throw new ProfileConstandException("analysisBand.Fftsetting.Numberofaverages != 2");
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

        /// <summary>
        /// Writes the five order numbers, plus the subpart's phase references when a subpart is
        /// given, into whichever order block the container holds, preferring the extended type. Na
        /// to Ne are dereferenced without a null check, so every slot has to hold an entry when
        /// this runs.
        /// </summary>
        private void WriteOrderAnalysisToContainer(AtgContainer container, IOrderAnalysis vibrMeasViewModel)
        {
            MeasureVibDynExt mExt = container.GetBlock<MeasureVibDynExt>(_ba_MeasureVibDyn);
            if(mExt != null)
            {
                SetOrders(mExt.Measvibdyn, Na.Value, Nb.Value, Nc.Value, Nd.Value, Ne.Value);
                if (vibrMeasViewModel != null)
                {
                    // Phase references are narrowed to float, while the peak references in all
                    // five entries are set to 0.
                    mExt._MeasVibDyn.Orderanalysis[0].Refvaluephase = (float)vibrMeasViewModel.NaOrderPhaseRefValue;
                    mExt._MeasVibDyn.Orderanalysis[1].Refvaluephase = (float)vibrMeasViewModel.NbOrderPhaseRefValue;
                    mExt._MeasVibDyn.Orderanalysis[2].Refvaluephase = (float)vibrMeasViewModel.NcOrderPhaseRefValue;
                    mExt._MeasVibDyn.Orderanalysis[3].Refvaluephase = (float)vibrMeasViewModel.NdOrderPhaseRefValue;
                    mExt._MeasVibDyn.Orderanalysis[4].Refvaluephase = (float)vibrMeasViewModel.NeOrderPhaseRefValue;

                    mExt._MeasVibDyn.Orderanalysis[0].Refvaluepeak = 0f;
                    mExt._MeasVibDyn.Orderanalysis[1].Refvaluepeak = 0f;
                    mExt._MeasVibDyn.Orderanalysis[2].Refvaluepeak = 0f;
                    mExt._MeasVibDyn.Orderanalysis[3].Refvaluepeak = 0f;
                    mExt._MeasVibDyn.Orderanalysis[4].Refvaluepeak = 0f;
                }
            }
            else
            {
                MeasureVibDyn mNoExt = container.GetBlock<MeasureVibDyn>(_ba_MeasureVibDyn);
                SetOrders(mNoExt.Measvibdyn, Na.Value, Nb.Value, Nc.Value, Nd.Value, Ne.Value);
                if (vibrMeasViewModel != null)
                {
                    mNoExt._MeasVibDyn.Orderanalysis[0].Refvaluephase = (float)vibrMeasViewModel.NaOrderPhaseRefValue;
                    mNoExt._MeasVibDyn.Orderanalysis[1].Refvaluephase = (float)vibrMeasViewModel.NbOrderPhaseRefValue;
                    mNoExt._MeasVibDyn.Orderanalysis[2].Refvaluephase = (float)vibrMeasViewModel.NcOrderPhaseRefValue;
                    mNoExt._MeasVibDyn.Orderanalysis[3].Refvaluephase = (float)vibrMeasViewModel.NdOrderPhaseRefValue;
                    mNoExt._MeasVibDyn.Orderanalysis[4].Refvaluephase = (float)vibrMeasViewModel.NeOrderPhaseRefValue;

                    mNoExt._MeasVibDyn.Orderanalysis[0].Refvaluepeak = 0f;
                    mNoExt._MeasVibDyn.Orderanalysis[1].Refvaluepeak = 0f;
                    mNoExt._MeasVibDyn.Orderanalysis[2].Refvaluepeak = 0f;
                    mNoExt._MeasVibDyn.Orderanalysis[3].Refvaluepeak = 0f;
                    mNoExt._MeasVibDyn.Orderanalysis[4].Refvaluepeak = 0f;
                }
            }
        }

        /// <summary>
        /// Copies the five slot values into Orderanalysis entries 0 to 4. There is one overload for
        /// each measurement type so that both block formats are written the same way.
        /// </summary>
        private void SetOrders(MeasurementVibDyn measurementVibDyn, float na, float nb, float nc, float nd, float ne)
        {
            measurementVibDyn.Orderanalysis[0].Ordernumber = na;
            measurementVibDyn.Orderanalysis[1].Ordernumber = nb;
            measurementVibDyn.Orderanalysis[2].Ordernumber = nc;
            measurementVibDyn.Orderanalysis[3].Ordernumber = nd;
            measurementVibDyn.Orderanalysis[4].Ordernumber = ne;
        }

        private void SetOrders(MeasurementVibDynExt measurementVibDyn, float na, float nb, float nc, float nd, float ne)
        {
            measurementVibDyn.Orderanalysis[0].Ordernumber = na;
            measurementVibDyn.Orderanalysis[1].Ordernumber = nb;
            measurementVibDyn.Orderanalysis[2].Ordernumber = nc;
            measurementVibDyn.Orderanalysis[3].Ordernumber = nd;
            measurementVibDyn.Orderanalysis[4].Ordernumber = ne;
        }

        /// <summary>
        /// Compares each stored order number with the expected value by exact float equality and
        /// throws ProfileConstandException at the first mismatch. For example, a stored 2.0 against
        /// an expected 2.0000002 counts as a mismatch. When ProfileHelper.checkInactive() is true,
        /// every check is skipped.
        /// </summary>
        private void CheckOrders(MeasurementVibDyn measurementVibDyn, float na, float nb, float nc, float nd, float ne)
        {
            if (ProfileHelper.checkInactive())
            {
                return;
            }
            // Slots are checked in order from 0 to 4, so only the first failing slot is reported.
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

        /// <summary>
        /// Same checks for the extended measurement type; both overloads must be kept in step.
        /// </summary>
        private void CheckOrders(MeasurementVibDynExt measurementVibDyn, float na, float nb, float nc, float nd, float ne)
        {
            if (ProfileHelper.checkInactive())
            {
                return;
            }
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
        #endregion Methods

    }
}
