/*
 * Maps one vibration channel's analysis settings between this view model and an AtgContainer of
 * device blocks. WriteToContainer stores the chosen analysis kind as text under a per-channel key
 * in the BasisInfo block. It then writes the data for that kind: order numbers with phase
 * references, band or energy-in-band settings, or PeakVue options. Finally it sets the DataLogReq
 * block to one of two addresses. ReadFromContainer reverses this, checks the order slots and the
 * DataLogReq address against the container, and ends by recording the loaded state in the change
 * detector.
 */
namespace CommonProfileModule.Profile
{
    using System;
    using System.Linq;
    using System.Reflection;

    using DravaRia.AtgCommunication;

    using PelraVia.GeneratedCode;

    using global::CommonProfileModule.Profile.Dual;

    using log4net;

    using WendyBaseInterface.WendyProfile;

    using WendyProfileModule.Common;

    /// <summary>
    /// Wendy analysis view model whose generic argument is the measurement view model that order
    /// reference values are copied to and from alongside the analysis settings.
    /// </summary>
    public class WendyAnalysisViewModel : AbstractAnalysisViewModel<WendyAbstractVibrationMeasurementViewModel>
    {
        /// <summary>
        /// Parameterless constructor; it only runs the base class's parameterless constructor.
        /// </summary>
        public WendyAnalysisViewModel()
        {
        }

        /// <summary>
        /// Passes the channel number, the sensor input and the analysis kinds allowed for this
        /// channel straight to the base class.
        /// </summary>
        public WendyAnalysisViewModel(int channelNumber, ISensorInput feeder, params AnalysisEnum[] validAnalysisTypes)
            : base(channelNumber, feeder, validAnalysisTypes)
        {
        }

        /// <summary>
        /// The order, band and energy paths accept a null vibrMeasViewModel and then leave
        /// reference values untouched, while the PeakVue path reads
        /// vibrMeasViewModel.SelectedKeySource.
        /// </summary>
        public override void WriteToContainer(AtgContainer container, WendyAbstractVibrationMeasurementViewModel vibrMeasViewModel = null)
        {
            BasisInfo basisInfoBlock = container.GetBlock<BasisInfo>(_ba_BasisInfo);
            DataLogReq dataLogReqBlock = container.GetBlock<DataLogReq>(_ba_DataLogReq);

            // Per-channel key in BasisInfo. For example, channel 2 gives
            // "Analysis2.SelectedAnalysis". ReadFromContainer builds the same key, so the two must
            // stay in step.
            string analysisBlockString = "Analysis" + _channelNumber.ToString() + ".SelectedAnalysis";
            switch (this.SelectedAnalysis)
            {
                case AnalysisEnum.OrderAnalysis:
                    // The analysis kind is stored as text, and ReadFromContainer switches on these
                    // exact strings to restore it.
                    basisInfoBlock.SetValue(analysisBlockString, "OrderAnalysis");
                    MeasureVibDyn measureVibDyn = container.GetBlock<MeasureVibDyn>(_ba_MeasureVibDyn);
                    // Copies the five selected orders into slots 0 to 4 of the dynamic vibration
                    // measurement; ReadFromContainer later matches these numbers back against
                    // Orders.
                    this.SetOrders(measureVibDyn.Measvibdyn, this.Na.Value, this.Nb.Value, this.Nc.Value, this.Nd.Value, this.Ne.Value);

                    // Set order reference phase from view model
                    if (vibrMeasViewModel != null)
                    {
                        // Each phase reference is narrowed to float. The peak references below are
                        // reset to 0 on every write, although reading copies both phase and peak
                        // back.
                        measureVibDyn._MeasVibDyn.Orderanalysis[0].Refvaluephase = (float)vibrMeasViewModel.NaOrderPhaseRefValue;
                        measureVibDyn._MeasVibDyn.Orderanalysis[1].Refvaluephase = (float)vibrMeasViewModel.NbOrderPhaseRefValue;
                        measureVibDyn._MeasVibDyn.Orderanalysis[2].Refvaluephase = (float)vibrMeasViewModel.NcOrderPhaseRefValue;
                        measureVibDyn._MeasVibDyn.Orderanalysis[3].Refvaluephase = (float)vibrMeasViewModel.NdOrderPhaseRefValue;
                        measureVibDyn._MeasVibDyn.Orderanalysis[4].Refvaluephase = (float)vibrMeasViewModel.NeOrderPhaseRefValue;

                        measureVibDyn._MeasVibDyn.Orderanalysis[0].Refvaluepeak = 0;
                        measureVibDyn._MeasVibDyn.Orderanalysis[1].Refvaluepeak = 0;
                        measureVibDyn._MeasVibDyn.Orderanalysis[2].Refvaluepeak = 0;
                        measureVibDyn._MeasVibDyn.Orderanalysis[3].Refvaluepeak = 0;
                        measureVibDyn._MeasVibDyn.Orderanalysis[4].Refvaluepeak = 0;
                    }

                    this.WriteOrderAnalysisMetadataToContainer(container, vibrMeasViewModel);
                    break;
                case AnalysisEnum.BandAnalysis:
                    basisInfoBlock.SetValue(analysisBlockString, "BandAnalysis");
                    this.WriteBandAnalysisToContainer(container);
                    this.WriteBandAnalysisMetadataToContainer(container, vibrMeasViewModel);
                    break;
                case AnalysisEnum.EnergyInBandAnalysis:
                    basisInfoBlock.SetValue(analysisBlockString, "EnergyInBandAnalysis");
                    this.WriteEnergyInBandsToContainer(container);
                    this.WriteEnergyInBandAnalysisMetadataToContainer(container, vibrMeasViewModel);
                    break;
                case AnalysisEnum.PeakVueAnalysis:
                    basisInfoBlock.SetValue(analysisBlockString, "PeakVueAnalysis");

                    // PeakVue options also live in BasisInfo: the filter as its enum name, which
                    // ReadFromContainer parses with a string switch, plus the waveform flag and
                    // the measuring range.
                    basisInfoBlock.SetValue(PeakVueFilter, this.SelectedPeakVueFilter.ToString());
                    basisInfoBlock.SetValue(PeakVueTimeWaveform, this.UsePeakVueWaveform);
                    basisInfoBlock.SetValue(PeakVueMRange, this.PeakVueMeasuringRange);

                    MeasurePeakVue measurePeakVueBlock = container.GetBlock<MeasurePeakVue>(_ba_PeakVue);
                    this.WritePeakVueToContainer(container, measurePeakVueBlock, vibrMeasViewModel.SelectedKeySource.Value);
                    this.WritePeakVueMetadataToContainer(container, measurePeakVueBlock);
                    break;
                default:
                    // Inactive and any other value write only metadata and no analysis name. If
                    // the key was never written, ReadFromContainer treats the channel as Inactive.
                    this.WriteNoAnalysisMetadataToContainer(container);
                    break;
            }

            // workaround for peak vue waveform. Long term fix would be to have a datalogreq pair selection
            // only BobMonitorDyn083 channel is used for peak vue waveform.
            BlockAddress dataLogReq = new BlockAddress(3, (byte)ChannelNumber, (short)3);
            // Example: channel 1 gives (3, 1, 3) for the normal request and (3, 3, 8) for the
            // waveform request. The byte casts keep only the low 8 bits of the channel number.
            BlockAddress dataLogReqPeakVueWaveform = new BlockAddress(3, (byte)(ChannelNumber + 2), (short)8);
            // The waveform address is used only when PeakVue is selected and the waveform option
            // is on. Every other case, Inactive included, sets the normal per-channel address.
            if (this.UsePeakVueWaveform && this.SelectedAnalysis == AnalysisEnum.PeakVueAnalysis)
            {
                DataLogReqHelper.SetDataLogReq(dataLogReqBlock, dataLogReqPeakVueWaveform);
            }
            else
            {
                DataLogReqHelper.SetDataLogReq(dataLogReqBlock, dataLogReq);
            }
        }

        /// <summary>
        /// Loads the selection into this view model and, when vibrMeasViewModel is given, its order
        /// reference values. A stored order that doesn't match what this model can produce raises
        /// ProfileConstandException.
        /// </summary>
        public override void ReadFromContainer(AtgContainer container, WendyAbstractVibrationMeasurementViewModel vibrMeasViewModel = null)
        {
            BasisInfo basisInfoBlock = container.GetBlock<BasisInfo>(_ba_BasisInfo);
            DataLogReq dataLogReqBlock = container.GetBlock<DataLogReq>(_ba_DataLogReq);

            string analysisBlockString = "Analysis" + _channelNumber.ToString() + ".SelectedAnalysis";
            // A missing key means Inactive. The method returns here, so neither the DataLogReq
            // check nor SetOriginals runs on this path.
            if (!basisInfoBlock.PathExist(analysisBlockString))
            {
                this.SelectedAnalysis = AnalysisEnum.Inactive;
                return;
            }

            switch (basisInfoBlock.GetValue<string>(analysisBlockString))
            {
                case "OrderAnalysis":
                    this.SelectedAnalysis = AnalysisEnum.OrderAnalysis;
                    MeasureVibDyn measureVibDyn = container.GetBlock<MeasureVibDyn>(_ba_MeasureVibDyn);
                    // FirstOrDefault returns null when the stored order number is not in Orders;
                    // the CheckOrders call below then compares against NaN and throws a
                    // ProfileConstandException for that slot.
                    this.Na = this.Orders.FirstOrDefault(x => x.Value == measureVibDyn._MeasVibDyn.Orderanalysis[0].Ordernumber);
                    this.Nb = this.Orders.FirstOrDefault(x => x.Value == measureVibDyn._MeasVibDyn.Orderanalysis[1].Ordernumber);
                    this.Nc = this.Orders.FirstOrDefault(x => x.Value == measureVibDyn._MeasVibDyn.Orderanalysis[2].Ordernumber);
                    this.Nd = this.Orders.FirstOrDefault(x => x.Value == measureVibDyn._MeasVibDyn.Orderanalysis[3].Ordernumber);
                    this.Ne = this.Orders.FirstOrDefault(x => x.Value == measureVibDyn._MeasVibDyn.Orderanalysis[4].Ordernumber);

                    // Each slot's order number is read twice: once to choose an entry from Orders
                    // and once here to confirm the slot equals the chosen value, so the load stops
                    // at the first slot that fails.
                    this.CheckOrders(measureVibDyn.Measvibdyn, this.Na?.Value ?? float.NaN, this.Nb?.Value ?? float.NaN, this.Nc?.Value ?? float.NaN, this.Nd?.Value ?? float.NaN, this.Ne?.Value ?? float.NaN);

                    // Setting the refvalues.
                    if (vibrMeasViewModel != null)
                    {
                        // Both phase and peak references are taken from the container here,
                        // whereas writing resets the peaks to 0.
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
                    // These two kinds are left entirely to the base-class readers; this method
                    // does not set SelectedAnalysis for them.
                    this.ReadBandAnalysisFromContainer(container);
                    break;
                case "EnergyInBandAnalysis":
                    this.ReadEnergyInBandsAnalysisFromContainer(container);
                    break;
                case "PeakVueAnalysis":
                    try
                    {
                        // SelectedAnalysis is set before any parsing, so if something below
                        // throws, the channel still reads as PeakVue with whatever options were
                        // already assigned.
                        this.SelectedAnalysis = AnalysisEnum.PeakVueAnalysis;

                        // A missing filter key and an unrecognised name both end at BP_20_150: the
                        // first through the fallback argument, the second through the default
                        // case.
                        switch (basisInfoBlock.GetValueOrFallback<string>(PeakVueFilter, "BP_20_150"))
                        {
                            case "BP_20_150":
                                this.SelectedPeakVueFilter = PeakVueFilterEnum.BP_20_150;
                                break;
                            case "BP_50_300":
                                this.SelectedPeakVueFilter = PeakVueFilterEnum.BP_50_300;
                                break;
                            case "BP_100_600":
                                this.SelectedPeakVueFilter = PeakVueFilterEnum.BP_100_600;
                                break;
                            case "BP_500_1000":
                                this.SelectedPeakVueFilter = PeakVueFilterEnum.BP_500_1000;
                                break;
                            case "HP_500":
                                this.SelectedPeakVueFilter = PeakVueFilterEnum.HP_500;
                                break;
                            case "HP_1000":
                                this.SelectedPeakVueFilter = PeakVueFilterEnum.HP_1000;
                                break;
                            case "HP_2000":
                                this.SelectedPeakVueFilter = PeakVueFilterEnum.HP_2000;
                                break;
                            case "HP_5000":
                                this.SelectedPeakVueFilter = PeakVueFilterEnum.HP_5000;
                                break;
                            case "HP_10000":
                                this.SelectedPeakVueFilter = PeakVueFilterEnum.HP_10000;
                                break;
                            case "HP_15000":
                                this.SelectedPeakVueFilter = PeakVueFilterEnum.HP_15000;
                                break;
                            default:
                                this.SelectedPeakVueFilter = PeakVueFilterEnum.BP_20_150; // fallback
                                break;
                        }

                        this.UsePeakVueWaveform = basisInfoBlock.GetValueOrFallback<bool>(PeakVueTimeWaveform, false);
                        // Missing entries default to no waveform and to the maximum measuring
                        // range.
                        this.PeakVueMeasuringRange = basisInfoBlock.GetValueOrFallback<double>(PeakVueMRange, PeakVueMeasuringRangeMax);

                        MeasurePeakVue measurePeakVue = container.GetBlock<MeasurePeakVue>(_ba_PeakVue);
                    }
                    catch (Exception ex)
                    {
                        // A failure while parsing the PeakVue options is logged as a warning when
                        // warnings are enabled and otherwise swallowed. Loading then continues
                        // with the DataLogReq check.
                        if (Log.IsWarnEnabled)
                        {
                            Log.Warn("Error while parsing PeakVue Analysis", ex);
                        }
                    }

                    break;
                default:
                    // An unknown analysis name is treated like a missing key, except that the
                    // DataLogReq check and SetOriginals below still run.
                    this.SelectedAnalysis = AnalysisEnum.Inactive;
                    break;
            }

            // workaround for peak vue waveform. Long term fix would be to have a datalogreq pair selection
            // only BobMonitorDyn083 channel is used for peak vue waveform.
            BlockAddress dataLogReq = new BlockAddress(3, (byte)ChannelNumber, (short)3);
            // Same address pair as in WriteToContainer, but here the block is only compared with
            // the expected address, not changed.
            BlockAddress dataLogReqPeakVueWaveform = new BlockAddress(3, (byte)(ChannelNumber + 2), (short)8);
            if (this.UsePeakVueWaveform && this.SelectedAnalysis == AnalysisEnum.PeakVueAnalysis)
            {
                DataLogReqHelper.CheckDataLogReq(dataLogReqBlock, dataLogReqPeakVueWaveform);
            }
            else
            {
                DataLogReqHelper.CheckDataLogReq(dataLogReqBlock, dataLogReq);
            }

            // Runs last so that the change detector's baseline holds every value assigned above.
            this._changeDetector.SetOriginals();
        }

        /// <summary>
        /// Writes the orders into slots 0 to 4 in the order na to ne. These indices must match
        /// those used by CheckOrders and by the reads in ReadFromContainer.
        /// </summary>
        private void SetOrders(MeasurementVibDyn measurementVibDyn, float na, float nb, float nc, float nd, float ne)
        {
            measurementVibDyn.Orderanalysis[0].Ordernumber = na;
            measurementVibDyn.Orderanalysis[1].Ordernumber = nb;
            measurementVibDyn.Orderanalysis[2].Ordernumber = nc;
            measurementVibDyn.Orderanalysis[3].Ordernumber = nd;
            measurementVibDyn.Orderanalysis[4].Ordernumber = ne;
        }

        /// <summary>
        /// Compares each slot with its expected value and throws on the first mismatch, so later
        /// slots go unchecked. The float comparison is exact, and a NaN expectation never matches.
        /// </summary>
        private void CheckOrders(MeasurementVibDyn measurementVibDyn, float na, float nb, float nc, float nd, float ne)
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

        /// <summary>
        /// Logger named after this class, found by reflection on the declaring type of the static
        /// initializer that runs this line.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
