/*
 * Connects one measurement channel's view to its parent measurement view model, its analysis view
 * model and its sensor input. It copies settings from the parent, passes through flags and ranges
 * from the analysis view model, and builds the block addresses and block data sources for that
 * channel's values. These cover order, band, PeakVue, not-first-order, band-by-orders and
 * gap-voltage values. Property changes on the parent and on the analysis view model are turned
 * into change notifications for this class's own members, so bindings re-read them. Almost every
 * address is keyed by ChannelNumber, so the constructor must set it before it builds any address.
 */
using System.Collections.Generic;
using CommonDAVFramework;
using DravaRia;
using DravaRia.AtgCommunication;
using WendyProfileModule.Interfaces;
using Prism.Mvvm;
using Prism.Commands;
using CommonAdministrativeInterface;
using BsonParser;
using WendyBaseInterface;
using PelraVia;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using DixonBaseInterface;
using CommonUIInterface;
using CommonDeviceInterface.Profile;
using CommonDeviceInterface.ComponentsDatabase;
using CommonServiceLocator;
using CommonDeviceInterface;
using WendyProfileModule;
using System.Linq.Expressions;
using DixonProfileModule.Interfaces;
using System.ComponentModel;

namespace DixonProfileModule.ProfileDixon.SMax
{
    /// <summary>
    /// Derived types can replace the band value sources, the unit helper and the Name string
    /// through the virtual members.
    /// </summary>
    public class MeasurementSubpartViewModel : BindableBase, IMeasurementChannelSpecificSubpart
    {
        /// <summary>
        /// Parent measurement view model. It supplies the measuring range, evaluation, key source,
        /// scalar sources, nominal speed and cut-off frequency, and it owns the measurement status
        /// addresses that this class passes through.
        /// </summary>
        private IMeasurementParent _parentViewModel;
        /// <summary>
        /// Analysis view model of this channel. It supplies the channel number and every analysis
        /// flag, band limit and analysis measuring range read by the pass-through properties below.
        /// </summary>
        protected AbstractAnalysisViewModel _analysisViewModel;
        #region Constructor
        /// <summary>
        /// The order of steps matters. ChannelNumber comes from the analysis view model and must be
        /// set before InitBlockAddress and InitMeasurementSources, because every per-channel
        /// address uses it. _feeder must be assigned before SensorInputViewModel_RangesAndCoChanged
        /// runs, because that method reads the sensor type and the unit.
        /// </summary>
        public MeasurementSubpartViewModel(ISensorInputExt feeder, AbstractAnalysisViewModel analysisViewModel, IMeasurementParent parentViewModel)
        {
            _parentViewModel = parentViewModel;
            NominalSpeed = parentViewModel.NominalSpeed;
            _analysisViewModel = analysisViewModel;
            _analysisViewModel.PropertyChanged += AnalysisViewModel_PropertyChanged;

            // Casting to byte keeps only the low eight bits in an unchecked context, so 257 would
            // become 1. The same number is cast to ChannelEnum for the gap metadata.
            ChannelNumber = (byte)_analysisViewModel.ChannelNumber;
            MeasureChannelAnalysisGap = (ChannelEnum)_analysisViewModel.ChannelNumber;
            MeasureChannel = parentViewModel.MeasureChannel;

            _feeder = feeder;
            // Called once directly, so GapVoltageActive and the unit notifications reflect the
            // current sensor. The subscription on the next line only covers changes the feeder
            // raises later.
            SensorInputViewModel_RangesAndCoChanged();
            feeder.RangesAndCoChanged += SensorInputViewModel_RangesAndCoChanged;

            // ParentViewModel_PropertyChanged keeps these copies in step afterwards.
            // MeasuringRange, SelectedEvaluation, ScalarSources and AcqUpperCutOffFrequencyAC
            // raise notifications when set; SelectedKeySource is a plain auto-property.
            MeasuringRange = parentViewModel.MeasuringRange;
            SelectedEvaluation = parentViewModel.SelectedEvaluation;
            SelectedKeySource = parentViewModel.SelectedKeySource;
            ScalarSources = parentViewModel.ScalarSources;
            AcqUpperCutOffFrequencyAC = parentViewModel.AcqUpperCutOffFrequencyAC;

            parentViewModel.PropertyChanged += ParentViewModel_PropertyChanged;

            // Block addresses are built before the data sources, and both read the ChannelNumber
            // set above.
            InitBlockAddress();

            InitMeasurementSources();
        }

        /// <summary>
        /// Besides its own name, the setter raises the four range-maximum names.
        /// PeakMeasuringRangeMax returns this value directly, and BandMeasuringRangeMax falls back
        /// to it when the analysis range is NaN.
        /// </summary>
        public double MeasuringRange
        {
            get { return _measuringRange; }
            set
            {
                _measuringRange = value;
                RaisePropertyChanged("MeasuringRange");
                RaisePropertyChanged("PeakMeasuringRangeMax");
                RaisePropertyChanged("PeakVueMeasuringRangeMax");
                RaisePropertyChanged("NotFirstOrderMeasuringRangeMax");
                RaisePropertyChanged("BandMeasuringRangeMax");
            }
        }

        /// <summary>
        /// Copies a changed parent value into the property of the same name here. nameof refers to
        /// this class's members, which matches because the parent raises identical names. Other
        /// names are ignored, so a new mirrored property needs a case here as well as its copy in
        /// the constructor.
        /// </summary>
        private void ParentViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(MeasuringRange):
                    MeasuringRange = _parentViewModel.MeasuringRange;
                    break;
                case nameof(SelectedEvaluation):
                    SelectedEvaluation = _parentViewModel.SelectedEvaluation;
                    break;
                case nameof(SelectedKeySource):
                    SelectedKeySource = _parentViewModel.SelectedKeySource;
                    break;
                case nameof(ScalarSources):
                    ScalarSources = _parentViewModel.ScalarSources;
                    break;
                case nameof(NominalSpeed):
                    NominalSpeed = _parentViewModel.NominalSpeed;
                    break;
                case nameof(AcqUpperCutOffFrequencyAC):
                    AcqUpperCutOffFrequencyAC = _parentViewModel.AcqUpperCutOffFrequencyAC;
                    break;
            }
        }

        /// <summary>
        /// Maps analysis view model change names onto this class's pass-through names so bindings
        /// re-read them. For example, a PeakVueActiv change raises PeakVueAnalysisActiv and
        /// NotFirstOrderActiv raises NotFirstOrderAnalysisActiv. Any name not listed is ignored.
        /// </summary>
        private void AnalysisViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(AbstractAnalysisViewModel.OrderAnalysisActiv):
                    RaisePropertyChanged(nameof(OrderAnalysisActiv));
                    break;

                case nameof(AbstractAnalysisViewModel.BandAnalysisActiv):
                    RaisePropertyChanged(nameof(BandAnalysisActiv));
                    break;
                case nameof(AbstractAnalysisViewModel.EnergyInBandAnalysisActiv):
                    RaisePropertyChanged(nameof(EnergyInBandAnalysisActiv));
                    break;

                case nameof(AbstractAnalysisViewModel.PeakVueActiv):
                    RaisePropertyChanged(nameof(PeakVueAnalysisActiv));
                    break;

                case nameof(AbstractAnalysisViewModel.NotFirstOrderActiv):
                    RaisePropertyChanged(nameof(NotFirstOrderAnalysisActiv));
                    break;
                case nameof(AbstractAnalysisViewModel.EnergyInBandByOrdersAnalysisActiv):
                    RaisePropertyChanged(nameof(EnergyInBandByOrdersAnalysisActiv));
                    break;

                case nameof(AbstractAnalysisViewModel.BandByOrdersBand1Used):
                    RaisePropertyChanged(nameof(BandByOrdersBand1Used));
                    break;
                case nameof(AbstractAnalysisViewModel.BandByOrdersBand2Used):
                    RaisePropertyChanged(nameof(BandByOrdersBand2Used));
                    break;
                case nameof(AbstractAnalysisViewModel.BandByOrdersBand3Used):
                    RaisePropertyChanged(nameof(BandByOrdersBand3Used));
                    break;
                case nameof(AbstractAnalysisViewModel.BandByOrdersBand4Used):
                    RaisePropertyChanged(nameof(BandByOrdersBand4Used));
                    break;
                case nameof(AbstractAnalysisViewModel.BandByOrdersBand5Used):
                    RaisePropertyChanged(nameof(BandByOrdersBand5Used));
                    break;
                case nameof(AbstractAnalysisViewModel.BandByOrdersBand6Used):
                    RaisePropertyChanged(nameof(BandByOrdersBand6Used));
                    break;
                case nameof(AbstractAnalysisViewModel.BandByOrdersBand7Used):
                    RaisePropertyChanged(nameof(BandByOrdersBand7Used));
                    break;
                case nameof(AbstractAnalysisViewModel.BandByOrdersBand8Used):
                    RaisePropertyChanged(nameof(BandByOrdersBand8Used));
                    break;
                // Integration changes the unit text of all three band unit ids. The parent is then
                // asked to recompute its minimum band frequency for this channel's analysis view
                // model.
                case nameof(AbstractAnalysisViewModel.BandAnalysisIntegrationEnabled):
                    RaisePropertyChanged(nameof(BandUnitId));
                    RaisePropertyChanged(nameof(EnergyInBandUnitId));
                    RaisePropertyChanged(nameof(EnergyInBandByOrdersUnitId));
                    _parentViewModel.UpdateBandMinRangeFrequency(_analysisViewModel);
                    break;
                // Only the band maximum depends on the common band range; see
                // BandMeasuringRangeMax.
                case nameof(AbstractAnalysisViewModel.CommonBandAnalysisMeasuringRange):
                    RaisePropertyChanged(nameof(BandMeasuringRangeMax));
                    break;
            }
        }

        #endregion

        private WendyBaseInterface.WendyProfile.Evaluation _selectedEvaluation;
        /// <summary>
        /// PeakUnitId is raised only for a non-null evaluation. PeakUnitId reads Unit_id through ?.
        /// and returns null while no evaluation is set.
        /// </summary>
        public WendyBaseInterface.WendyProfile.Evaluation SelectedEvaluation
        {
            get { return _selectedEvaluation; }
            set
            {
                _selectedEvaluation = value;
                RaisePropertyChanged("SelectedEvaluation");
                if (_selectedEvaluation != null)
                {
                    RaisePropertyChanged("PeakUnitId");
                }
            }
        }

        private double _measuringRange;

        /// <summary>
        /// Set from the parent in the constructor and on parent changes, with no change
        /// notification of its own.
        /// </summary>
        public WendyBaseInterface.WendyProfile.KeySource SelectedKeySource { get; set; }

        private IEnumerable<AbstractScalarSource> _scalarSources;

        public IEnumerable<AbstractScalarSource> ScalarSources
        {
            get { return _scalarSources; }
            set
            {
                _scalarSources = value;
                RaisePropertyChanged("ScalarSources");
            }
        }

        /// <summary>
        /// Starts at 3000, but the constructor replaces it with the parent's NominalSpeed before
        /// anything else reads it.
        /// </summary>
        private double _nominalSpeed = 3000;

        public double NominalSpeed
        {
            get { return _nominalSpeed; }
            set
            {
                _nominalSpeed = value;
                RaisePropertyChanged("NominalSpeed");
            }
        }

        #region Order

        /// <summary>
        /// Read live from the analysis view model; AnalysisViewModel_PropertyChanged re-raises it
        /// when OrderAnalysisActiv changes there.
        /// </summary>
        public bool OrderAnalysisActiv => _analysisViewModel.OrderAnalysisActiv;

        /// <summary>
        /// Builds one data source per order magnitude and phase, all reading this channel's
        /// status-data block at element 0. Na through Ne select _Order[0] through _Order[4],
        /// covering five orders; for example, NcOrderPhaseValueSource reads
        /// _OrderResult._Order[2]._Phase. The validity field is read as a double.
        /// </summary>
        private void InitOrderValueSources()
        {
            var falBa = new BlockAddress((byte)BlockAddress.COMPONENT_STATUSDATA, ChannelNumber, 0);
            NaOrderPeakValueSource = BlockDataSourceHelper.CreateBlockDataSource<StatusData, double>(
                falBa, s => s._OrderResult._Order[0]._Mag);
            NaOrderPhaseValueSource = BlockDataSourceHelper.CreateBlockDataSource<StatusData, double>(
                falBa, s => s._OrderResult._Order[0]._Phase);
            NbOrderPeakValueSource = BlockDataSourceHelper.CreateBlockDataSource<StatusData, double>(
                falBa, s => s._OrderResult._Order[1]._Mag);
            NbOrderPhaseValueSource = BlockDataSourceHelper.CreateBlockDataSource<StatusData, double>(
                falBa, s => s._OrderResult._Order[1]._Phase);
            NcOrderPeakValueSource = BlockDataSourceHelper.CreateBlockDataSource<StatusData, double>(
                falBa, s => s._OrderResult._Order[2]._Mag);
            NcOrderPhaseValueSource = BlockDataSourceHelper.CreateBlockDataSource<StatusData, double>(
                falBa, s => s._OrderResult._Order[2]._Phase);
            NdOrderPeakValueSource = BlockDataSourceHelper.CreateBlockDataSource<StatusData, double>(
                falBa, s => s._OrderResult._Order[3]._Mag);
            NdOrderPhaseValueSource = BlockDataSourceHelper.CreateBlockDataSource<StatusData, double>(
                falBa, s => s._OrderResult._Order[3]._Phase);
            NeOrderPeakValueSource = BlockDataSourceHelper.CreateBlockDataSource<StatusData, double>(
                falBa, s => s._OrderResult._Order[4]._Mag);
            NeOrderPhaseValueSource = BlockDataSourceHelper.CreateBlockDataSource<StatusData, double>(
                falBa, s => s._OrderResult._Order[4]._Phase);
            IsOrderResultValidValueSource = BlockDataSourceHelper.CreateBlockDataSource<StatusData, double>(
                falBa, s => s._IsOrderResultValid);
        }
        /// <summary>
        /// Assigned in InitBlockAddress, together with the order addresses, not in
        /// InitOrderValueSources.
        /// </summary>
        public BlockAddress RunsAtNominalSpeedSource { get; private set; }

        /// <summary>
        /// The order address getters return fields filled by InitBlockAddress. Na uses the 1X
        /// addresses, Nb 2X, and so on up to Ne at 5X, matching _Order[0] to _Order[4] in the value
        /// sources.
        /// </summary>
        public BlockAddress NaOrderPeakSource => _ba_NaOrderPeakSource;
        public BlockAddress NaOrderPhaseSource => _ba_NaOrderPhaseSource;
        /// <summary>
        /// Reference values for the first order. Like every RefValue property here, setting one
        /// raises no change notification.
        /// </summary>
        public double NaOrderPeakRefValue { get; set; }
        public double NaOrderPhaseRefValue { get; set; }
        public BlockAddress NaOrderPeakRefSource => _ba_NaOrderPeakRefSource;
        public BlockAddress NaOrderPhaseRefSource => _ba_NaOrderPhaseRefSource;
        public BlockDataSource NaOrderPeakValueSource { get; private set; }
        public BlockDataSource NaOrderPhaseValueSource { get; private set; }
        public BlockAddress NbOrderPeakSource => _ba_NbOrderPeakSource;
        public BlockAddress NbOrderPhaseSource => _ba_NbOrderPhaseSource;
        public double NbOrderPeakRefValue { get; set; }
        public double NbOrderPhaseRefValue { get; set; }
        public BlockAddress NbOrderPeakRefSource => _ba_NbOrderPeakRefSource;
        public BlockAddress NbOrderPhaseRefSource => _ba_NbOrderPhaseRefSource;
        public BlockDataSource NbOrderPeakValueSource { get; private set; }
        public BlockDataSource NbOrderPhaseValueSource { get; private set; }
        public BlockAddress NcOrderPeakSource => _ba_NcOrderPeakSource;
        public BlockAddress NcOrderPhaseSource => _ba_NcOrderPhaseSource;
        /// <summary>
        /// The explicit backing fields for Nc, Nd and Ne behave like the auto-properties used for
        /// Na and Nb.
        /// </summary>
        private double _ncOrderPeakRefValue;

        public double NcOrderPeakRefValue
        {
            get { return _ncOrderPeakRefValue; }
            set { _ncOrderPeakRefValue = value; }
        }

        private double _ncOrderPhaseRefValue;

        public double NcOrderPhaseRefValue
        {
            get { return _ncOrderPhaseRefValue; }
            set { _ncOrderPhaseRefValue = value; }
        }

        public BlockAddress NcOrderPeakRefSource => _ba_NcOrderPeakRefSource;
        public BlockAddress NcOrderPhaseRefSource => _ba_NcOrderPhaseRefSource;
        public BlockDataSource NcOrderPeakValueSource { get; private set; }
        public BlockDataSource NcOrderPhaseValueSource { get; private set; }
        public BlockAddress NdOrderPeakSource => _ba_NdOrderPeakSource;
        public BlockAddress NdOrderPhaseSource => _ba_NdOrderPhaseSource;
        private double _ndOrderPeakRefValue;

        public double NdOrderPeakRefValue
        {
            get { return _ndOrderPeakRefValue; }
            set { _ndOrderPeakRefValue = value; }
        }

        private double _ndOrderPhaseRefValue;

        public double NdOrderPhaseRefValue
        {
            get { return _ndOrderPhaseRefValue; }
            set { _ndOrderPhaseRefValue = value; }
        }

        public BlockAddress NdOrderPeakRefSource => _ba_NdOrderPeakRefSource;
        public BlockAddress NdOrderPhaseRefSource => _ba_NdOrderPhaseRefSource;
        public BlockDataSource NdOrderPeakValueSource { get; private set; }
        public BlockDataSource NdOrderPhaseValueSource { get; private set; }
        public BlockAddress NeOrderPeakSource => _ba_NeOrderPeakSource;
        public BlockAddress NeOrderPhaseSource => _ba_NeOrderPhaseSource;
        private double _neOrderPeakRefValue;

        public double NeOrderPeakRefValue
        {
            get { return _neOrderPeakRefValue; }
            set { _neOrderPeakRefValue = value; }
        }

        private double _neOrderPhaseRefValue;

        public double NeOrderPhaseRefValue
        {
            get { return _neOrderPhaseRefValue; }
            set { _neOrderPhaseRefValue = value; }
        }

        public BlockAddress NeOrderPeakRefSource => _ba_NeOrderPeakRefSource;
        public BlockAddress NeOrderPhaseRefSource => _ba_NeOrderPhaseRefSource;
        public BlockDataSource NeOrderPeakValueSource { get; private set; }
        public BlockDataSource NeOrderPhaseValueSource { get; private set; }
        /// <summary>
        /// Reads _IsOrderResultValid from the same status-data block as the order magnitudes and
        /// phases.
        /// </summary>
        public BlockDataSource IsOrderResultValidValueSource { get; private set; }

        /// <summary>
        /// The peak display range runs from 0 up to the current MeasuringRange, whose setter raises
        /// PeakMeasuringRangeMax.
        /// </summary>
        public double PeakMeasuringRangeMin => 0;

        public double PeakMeasuringRangeMax => MeasuringRange;

        /// <summary>
        /// Null when SelectedEvaluation is null.
        /// </summary>
        public string PeakUnitId => SelectedEvaluation?.Unit_id;
        #endregion

        #region Band
        /// <summary>
        /// Flags and band limits are read from the analysis view model on every get. Only the two
        /// active flags in this group are re-raised by AnalysisViewModel_PropertyChanged; the band
        /// limits are not.
        /// </summary>
        public bool BandAnalysisActiv => _analysisViewModel.BandAnalysisActiv;
        public bool EnergyInBandAnalysisActiv => _analysisViewModel.EnergyInBandAnalysisActiv;
        public float Band1RangeMin => _analysisViewModel.Band1RangeMin;
        public float Band1RangeMax => _analysisViewModel.Band1RangeMax;
        public float Band2RangeMin => _analysisViewModel.Band2RangeMin;
        public float Band2RangeMax => _analysisViewModel.Band2RangeMax;
        public float Band3RangeMin => _analysisViewModel.Band3RangeMin;
        public float Band3RangeMax => _analysisViewModel.Band3RangeMax;
        public float Band4RangeMin => _analysisViewModel.Band4RangeMin;
        public float Band4RangeMax => _analysisViewModel.Band4RangeMax;
        public float Band5RangeMin => _analysisViewModel.Band5RangeMin;
        public float Band5RangeMax => _analysisViewModel.Band5RangeMax;
        public float Band6RangeMin => _analysisViewModel.Band6RangeMin;
        public float Band6RangeMax => _analysisViewModel.Band6RangeMax;
        public float Band7RangeMin => _analysisViewModel.Band7RangeMin;
        public float Band7RangeMax => _analysisViewModel.Band7RangeMax;
        public float Band8RangeMin => _analysisViewModel.Band8RangeMin;
        public float Band8RangeMax => _analysisViewModel.Band8RangeMax;

        /// <summary>
        /// These return null until InitBandValueSources has run during construction.
        /// </summary>
        public BlockAddress Band1Source => _band1Source;
        public BlockAddress Band2Source => _band2Source;
        public BlockAddress Band3Source => _band3Source;
        public BlockAddress Band4Source => _band4Source;
        public BlockAddress Band5Source => _band5Source;
        public BlockAddress Band6Source => _band6Source;
        public BlockAddress Band7Source => _band7Source;
        public BlockAddress Band8Source => _band8Source;
        private BlockAddress _band1Source;
        private BlockAddress _band2Source;
        private BlockAddress _band3Source;
        private BlockAddress _band4Source;
        private BlockAddress _band5Source;
        private BlockAddress _band6Source;
        private BlockAddress _band7Source;
        private BlockAddress _band8Source;
        /// <summary>
        /// The backing fields are protected so that an override of InitBandValueBlockDataSources
        /// can assign them.
        /// </summary>
        public BlockDataSource Band1BlockDataSource => _band1BlockDataSource;
        protected BlockDataSource _band1BlockDataSource;
        public BlockDataSource Band2BlockDataSource => _band2BlockDataSource;
        protected BlockDataSource _band2BlockDataSource;
        public BlockDataSource Band3BlockDataSource => _band3BlockDataSource;
        protected BlockDataSource _band3BlockDataSource;
        public BlockDataSource Band4BlockDataSource => _band4BlockDataSource;
        protected BlockDataSource _band4BlockDataSource;
        public BlockDataSource Band5BlockDataSource => _band5BlockDataSource;
        protected BlockDataSource _band5BlockDataSource;
        public BlockDataSource Band6BlockDataSource => _band6BlockDataSource;
        protected BlockDataSource _band6BlockDataSource;
        public BlockDataSource Band7BlockDataSource => _band7BlockDataSource;
        protected BlockDataSource _band7BlockDataSource;
        public BlockDataSource Band8BlockDataSource => _band8BlockDataSource;
        protected BlockDataSource _band8BlockDataSource;

        /// <summary>
        /// Band N uses element N of this channel's analysis component; for example, Band3Source is
        /// (analysis, channel, 3). The value sources are then built through the virtual method.
        /// </summary>
        private void InitBandValueSources()
        {
            _band1Source = new BlockAddress((byte)BlockAddress.COMPONENT_ANALYSIS, ChannelNumber, 1);
            _band2Source = new BlockAddress((byte)BlockAddress.COMPONENT_ANALYSIS, ChannelNumber, 2);
            _band3Source = new BlockAddress((byte)BlockAddress.COMPONENT_ANALYSIS, ChannelNumber, 3);
            _band4Source = new BlockAddress((byte)BlockAddress.COMPONENT_ANALYSIS, ChannelNumber, 4);
            _band5Source = new BlockAddress((byte)BlockAddress.COMPONENT_ANALYSIS, ChannelNumber, 5);
            _band6Source = new BlockAddress((byte)BlockAddress.COMPONENT_ANALYSIS, ChannelNumber, 6);
            _band7Source = new BlockAddress((byte)BlockAddress.COMPONENT_ANALYSIS, ChannelNumber, 7);
            _band8Source = new BlockAddress((byte)BlockAddress.COMPONENT_ANALYSIS, ChannelNumber, 8);

            InitBandValueBlockDataSources();
        }

        /// <summary>
        /// Reads band peaks from this channel's analysis status block at element 0, taking band N
        /// from _PeakValues[N-1]. The base constructor calls this virtual method, so an override
        /// runs before the derived constructor body and must not rely on fields that body sets.
        /// </summary>
        protected virtual void InitBandValueBlockDataSources()
        {
            var falBa = new BlockAddress((byte)BlockAddress.COMPONENT_ANALYSIS_STATUS, ChannelNumber, 0);
            _band1BlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<StatusAnalysis, float>(falBa, blk => blk._PeakValues[0]);
            _band2BlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<StatusAnalysis, float>(falBa, blk => blk._PeakValues[1]);
            _band3BlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<StatusAnalysis, float>(falBa, blk => blk._PeakValues[2]);
            _band4BlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<StatusAnalysis, float>(falBa, blk => blk._PeakValues[3]);
            _band5BlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<StatusAnalysis, float>(falBa, blk => blk._PeakValues[4]);
            _band6BlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<StatusAnalysis, float>(falBa, blk => blk._PeakValues[5]);
            _band7BlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<StatusAnalysis, float>(falBa, blk => blk._PeakValues[6]);
            _band8BlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<StatusAnalysis, float>(falBa, blk => blk._PeakValues[7]);
        }


        #endregion

        /// <summary>
        /// Virtual so a derived class can supply a different helper; by default it returns the
        /// shared Instance.
        /// </summary>
        protected virtual AnalysisUnitHelper AnalysisUnitHelper => AnalysisUnitHelper.Instance;

        /// <summary>
        /// Computed on each read from the integration flag and the feeder's current UnitId. Nothing
        /// is cached, so raising this name is enough to refresh bindings.
        /// </summary>
        public string BandUnitId
        {
            get
            {
                return AnalysisUnitHelper.GetBandAnalysisUnitId(_analysisViewModel.BandAnalysisIntegrationEnabled, _feeder.UnitId);
            }
        }

        /// <summary>
        /// Follows the same inputs as BandUnitId but asks the helper for the energy-in-band unit.
        /// </summary>
        public string EnergyInBandUnitId
        {
            get
            {
                return AnalysisUnitHelper.GetEnergyInBandAnalysisUnitId(_analysisViewModel.BandAnalysisIntegrationEnabled, _feeder.UnitId);
            }
        }
        #region PeakVue


        /// <summary>
        /// The value source reads _Zero2Peak from the PeakVue status block of this channel at
        /// element 0. The address is on the measurement component at channel ChannelNumber + 2,
        /// element 4, so channel 1 gives channel 3. The byte cast wraps a sum of 256 to 0.
        /// </summary>
        private void InitPeakVueValueSources()
        {
            var peakVueBa = new BlockAddress((byte)BlockAddress.COMPONENT_PEAKVUE_STATUS, ChannelNumber, 0);
            PeakVueDataSource = new BlockAddress((byte)(BlockAddress.COMPONENT_MEASUREMENT), (byte)(ChannelNumber + 2), 4);
            PeakVueBlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<StatusDataPeakVue, float>(peakVueBa, blk => blk._Zero2Peak);
        }

        public bool PeakVueAnalysisActiv => _analysisViewModel.PeakVueActiv;

        public double PeakVueMeasuringRangeMin => 0;

        /// <summary>
        /// The upper limit comes from the analysis view model's PeakVue range, not from
        /// MeasuringRange.
        /// </summary>
        public double PeakVueMeasuringRangeMax => _analysisViewModel.PeakVueMeasuringRange;

        /// <summary>
        /// The feeder's current unit, read on each access.
        /// </summary>
        public string PeakVueUnit => _feeder.UnitId;

        public BlockAddress PeakVueDataSource { get; private set; }
        public BlockDataSource PeakVueBlockDataSource { get; private set; }

        #endregion

        #region NotFirstOrder

        /// <summary>
        /// Uses WPF's PropertyChangedEventManager, a weak subscription filtered to the
        /// NotFirstOrderEvaluation name, so the handler below runs only for that property. The
        /// direct call then builds the sources for the current evaluation.
        /// </summary>
        private void InitNotFirstOrderSources()
        {
            PropertyChangedEventManager.AddHandler(_analysisViewModel, _analysisViewModel_PropertyChanged, nameof(_analysisViewModel.NotFirstOrderEvaluation));
            UpdateNotFirstOrderSources();
        }

        /// <summary>
        /// Events arriving here are already filtered by name, so no name check is needed.
        /// </summary>
        private void _analysisViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateNotFirstOrderSources();
        }

        /// <summary>
        /// Replaces both not-first-order members to match the current evaluation. The value source
        /// always reads this channel's not-1st-order state block at element 0, and the address uses
        /// the literal component byte 57 with this channel. For example, Rms selects address
        /// element 3 and field _RMS.
        /// </summary>
        private void UpdateNotFirstOrderSources()
        {
            var notFirstOrderBa = new BlockAddress((byte)BlockAddress.COMPONENT_NOT_1ST_ORDER_STATE, ChannelNumber, 0);
            switch (_analysisViewModel.NotFirstOrderEvaluation)
            {
                // Zero2Peak selects address element 4 and field _Zero2Peak.
                case NotFirstOrderEvalEnum.Zero2Peak:
                    NotFirstOrderDataSource = new BlockAddress((byte)57, ChannelNumber, 4);
                    NotFirstOrderBlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<AnalysisTrackingStatus, float>(notFirstOrderBa, blk => blk._Zero2Peak);
                    break;
                case NotFirstOrderEvalEnum.Rms:
                    NotFirstOrderDataSource = new BlockAddress((byte)57, ChannelNumber, 3);
                    NotFirstOrderBlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<AnalysisTrackingStatus, float>(notFirstOrderBa, blk => blk._RMS);
                    break;
                case NotFirstOrderEvalEnum.Peak2Peak:
                // The default case shares the Peak2Peak branch, so any other enum value still
                // assigns both members, with element 2 and _Peak2Peak.
                default:
                    NotFirstOrderDataSource = new BlockAddress((byte)57, ChannelNumber, 2);
                    NotFirstOrderBlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<AnalysisTrackingStatus, float>(notFirstOrderBa, blk => blk._Peak2Peak);
                    break;
            }
        }

        public bool NotFirstOrderAnalysisActiv => _analysisViewModel.NotFirstOrderActiv;

        public double NotFirstOrderMeasuringRangeMin => 0;

        /// <summary>
        /// The upper limit comes from the analysis view model's not-first-order range.
        /// </summary>
        public double NotFirstOrderMeasuringRangeMax => _analysisViewModel.NotFirstOrderMeasuringRange;

        public NotFirstOrderEvalEnum NotFirstOrderEvaluation => _analysisViewModel.NotFirstOrderEvaluation;

        private string _notFirstOrderUnit;

        /// <summary>
        /// Raises its change notification on every set, even when the value is unchanged.
        /// </summary>
        public string NotFirstOrderUnit
        {
            get { return _notFirstOrderUnit; }
            set 
            { 
                _notFirstOrderUnit = value;
                RaisePropertyChanged("NotFirstOrderUnit");
            }
        }

        public BlockAddress NotFirstOrderDataSource { get; private set; }
        public BlockDataSource NotFirstOrderBlockDataSource { get; private set; }

        #endregion

        #region EnergyInBandByOrders
        public bool EnergyInBandByOrdersAnalysisActiv => _analysisViewModel.EnergyInBandByOrdersAnalysisActiv;
        /// <summary>
        /// Bands 1 to 8 use the same analysis component elements 1 to 8 as the plain band sources,
        /// and element 16 carries the validity flag.
        /// </summary>
        private BlockAddress _bandByOrders1Source;
        private BlockAddress _bandByOrders2Source;
        private BlockAddress _bandByOrders3Source;
        private BlockAddress _bandByOrders4Source;
        private BlockAddress _bandByOrders5Source;
        private BlockAddress _bandByOrders6Source;
        private BlockAddress _bandByOrders7Source;
        private BlockAddress _bandByOrders8Source;
        private BlockAddress _isBandByOrdersValidSource;

        private BlockDataSource _bandByOrders1BlockDataSource;
        private BlockDataSource _bandByOrders2BlockDataSource;
        private BlockDataSource _bandByOrders3BlockDataSource;
        private BlockDataSource _bandByOrders4BlockDataSource;
        private BlockDataSource _bandByOrders5BlockDataSource;
        private BlockDataSource _bandByOrders6BlockDataSource;
        private BlockDataSource _bandByOrders7BlockDataSource;
        private BlockDataSource _bandByOrders8BlockDataSource;
        private BlockDataSource _isBandByOrdersValidBlockDataSource;

        public BlockAddress BandByOrders1Source => _bandByOrders1Source;
        public BlockAddress BandByOrders2Source => _bandByOrders2Source;
        public BlockAddress BandByOrders3Source => _bandByOrders3Source;
        public BlockAddress BandByOrders4Source => _bandByOrders4Source;
        public BlockAddress BandByOrders5Source => _bandByOrders5Source;
        public BlockAddress BandByOrders6Source => _bandByOrders6Source;
        public BlockAddress BandByOrders7Source => _bandByOrders7Source;
        public BlockAddress BandByOrders8Source => _bandByOrders8Source;
        public BlockAddress IsBandByOrdersValidSource => _isBandByOrdersValidSource;

        public BlockDataSource BandByOrders1BlockDataSource => _bandByOrders1BlockDataSource;
        public BlockDataSource BandByOrders2BlockDataSource => _bandByOrders2BlockDataSource;
        public BlockDataSource BandByOrders3BlockDataSource => _bandByOrders3BlockDataSource;
        public BlockDataSource BandByOrders4BlockDataSource => _bandByOrders4BlockDataSource;
        public BlockDataSource BandByOrders5BlockDataSource => _bandByOrders5BlockDataSource;
        public BlockDataSource BandByOrders6BlockDataSource => _bandByOrders6BlockDataSource;
        public BlockDataSource BandByOrders7BlockDataSource => _bandByOrders7BlockDataSource;
        public BlockDataSource BandByOrders8BlockDataSource => _bandByOrders8BlockDataSource;
        public BlockDataSource IsBandByOrdersValidBlockDataSource => _isBandByOrdersValidBlockDataSource;

        /// <summary>
        /// Builds the addresses first, then value sources from this channel's analysis status block
        /// at element 0, read as AnalysisBandOrderStatus. Band N comes from _BandValues[N-1] as a
        /// float, and validity from _IsValid as a byte. Unlike the plain band sources, this method
        /// is not virtual.
        /// </summary>
        private void InitBandByOrdersValueSources()
        {
            _bandByOrders1Source = new BlockAddress((byte)BlockAddress.COMPONENT_ANALYSIS, ChannelNumber, 1);
            _bandByOrders2Source = new BlockAddress((byte)BlockAddress.COMPONENT_ANALYSIS, ChannelNumber, 2);
            _bandByOrders3Source = new BlockAddress((byte)BlockAddress.COMPONENT_ANALYSIS, ChannelNumber, 3);
            _bandByOrders4Source = new BlockAddress((byte)BlockAddress.COMPONENT_ANALYSIS, ChannelNumber, 4);
            _bandByOrders5Source = new BlockAddress((byte)BlockAddress.COMPONENT_ANALYSIS, ChannelNumber, 5);
            _bandByOrders6Source = new BlockAddress((byte)BlockAddress.COMPONENT_ANALYSIS, ChannelNumber, 6);
            _bandByOrders7Source = new BlockAddress((byte)BlockAddress.COMPONENT_ANALYSIS, ChannelNumber, 7);
            _bandByOrders8Source = new BlockAddress((byte)BlockAddress.COMPONENT_ANALYSIS, ChannelNumber, 8);
            _isBandByOrdersValidSource = new BlockAddress((byte)BlockAddress.COMPONENT_ANALYSIS, ChannelNumber, 16);

            var falBa = new BlockAddress((byte)BlockAddress.COMPONENT_ANALYSIS_STATUS, ChannelNumber, 0);
            _bandByOrders1BlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<AnalysisBandOrderStatus, float>(falBa, blk => blk._BandValues[0]);
            _bandByOrders2BlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<AnalysisBandOrderStatus, float>(falBa, blk => blk._BandValues[1]);
            _bandByOrders3BlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<AnalysisBandOrderStatus, float>(falBa, blk => blk._BandValues[2]);
            _bandByOrders4BlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<AnalysisBandOrderStatus, float>(falBa, blk => blk._BandValues[3]);
            _bandByOrders5BlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<AnalysisBandOrderStatus, float>(falBa, blk => blk._BandValues[4]);
            _bandByOrders6BlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<AnalysisBandOrderStatus, float>(falBa, blk => blk._BandValues[5]);
            _bandByOrders7BlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<AnalysisBandOrderStatus, float>(falBa, blk => blk._BandValues[6]);
            _bandByOrders8BlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<AnalysisBandOrderStatus, float>(falBa, blk => blk._BandValues[7]);
            _isBandByOrdersValidBlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<AnalysisBandOrderStatus, byte>(falBa, blk => blk._IsValid);
        }

        /// <summary>
        /// Returns the same text as EnergyInBandUnitId, which is why a change in band integration
        /// raises both names.
        /// </summary>
        public string EnergyInBandByOrdersUnitId => EnergyInBandUnitId;

        /// <summary>
        /// These are re-raised one by one from AnalysisViewModel_PropertyChanged when the matching
        /// analysis flag changes.
        /// </summary>
        public bool BandByOrdersBand1Used => _analysisViewModel.BandByOrdersBand1Used;
        public bool BandByOrdersBand2Used => _analysisViewModel.BandByOrdersBand2Used;
        public bool BandByOrdersBand3Used => _analysisViewModel.BandByOrdersBand3Used;
        public bool BandByOrdersBand4Used => _analysisViewModel.BandByOrdersBand4Used;
        public bool BandByOrdersBand5Used => _analysisViewModel.BandByOrdersBand5Used;
        public bool BandByOrdersBand6Used => _analysisViewModel.BandByOrdersBand6Used;
        public bool BandByOrdersBand7Used => _analysisViewModel.BandByOrdersBand7Used;
        public bool BandByOrdersBand8Used => _analysisViewModel.BandByOrdersBand8Used;
        #endregion
        #region Misc
        private float _acqUpperCutOffFrequencyAC;

        /// <summary>
        /// Mirrored from the parent in the constructor and in ParentViewModel_PropertyChanged.
        /// </summary>
        public float AcqUpperCutOffFrequencyAC
        {
            get { return _acqUpperCutOffFrequencyAC; }
            set
            {
                _acqUpperCutOffFrequencyAC = value;
                RaisePropertyChanged("AcqUpperCutOffFrequencyAC");
            }
        }

        public double BandMeasuringRangeMin => 0;

        /// <summary>
        /// NaN in the analysis view model's common band range means no common range is set. With
        /// NaN the band display falls back to MeasuringRange, say 50; with a value, say 20, that
        /// value is used even though it differs from MeasuringRange.
        /// </summary>
        public double BandMeasuringRangeMax
        {
            get
            {
                if (!double.IsNaN(_analysisViewModel.CommonBandAnalysisMeasuringRange))
                {
                    return _analysisViewModel.CommonBandAnalysisMeasuringRange;
                }
                else
                {
                    return this.MeasuringRange;
                }
            }
        }

        /// <summary>
        /// Read from the parent on each access, with no notification raised here.
        /// </summary>
        public bool IsLowFrequencyMeasurement => _parentViewModel.IsLowFrequencyMeasurement;

        /// <summary>
        /// Sensor input of this channel. It supplies the sensor type that decides GapVoltageActive
        /// and the UnitId used by every unit property, and it is protected so derived classes can
        /// read it.
        /// </summary>
        protected ISensorInputExt _feeder;

        #endregion

        /// <summary>
        /// Runs once from the constructor and again whenever the feeder raises RangesAndCoChanged.
        /// GapVoltageActive becomes true only when the selected sensor type is
        /// AbstractEddyCurrentSensor or derives from it; IsAssignableFrom returns false for a null
        /// type.
        /// </summary>
        private void SensorInputViewModel_RangesAndCoChanged()
        {
            GapVoltageActive = typeof(AbstractEddyCurrentSensor).IsAssignableFrom(_feeder.SelectedSensorType);
            UpdateAnalysisUnits();
        }

        /// <summary>
        /// Raises at most one unit name, checked in the order band, energy-in-band, then
        /// energy-in-band-by-orders. If band analysis is active, the others are skipped even when
        /// they are also active, and nothing is raised when none is active.
        /// </summary>
        private void UpdateAnalysisUnits()
        {
            if (_analysisViewModel.BandAnalysisActiv)
            {
                RaisePropertyChanged(nameof(BandUnitId));
                return;
            }
            if (_analysisViewModel.EnergyInBandAnalysisActiv)
            {
                RaisePropertyChanged(nameof(EnergyInBandUnitId));
                return;
            }
            if (_analysisViewModel.EnergyInBandByOrdersAnalysisActiv)
            {
                RaisePropertyChanged(nameof(EnergyInBandByOrdersUnitId));
                return;
            }
        }

        private bool _gapVoltageActive;

        /// <summary>
        /// Raises only on an actual change, so repeated feeder events with the same sensor type
        /// send no notification.
        /// </summary>
        public bool GapVoltageActive
        {
            get { return _gapVoltageActive; }
            set
            {
                if (value != _gapVoltageActive)
                {
                    _gapVoltageActive = value;
                    RaisePropertyChanged("GapVoltageActive");
                }
            }
        }

        private BlockAddress _gapVoltageSource;
        /// <summary>
        /// Built on first read and then cached. ChannelNumber never changes after construction, so
        /// the cached address stays valid.
        /// </summary>
        public BlockAddress GapVoltageSource
        {
            get
            {
                if (_gapVoltageSource == null)
                {
                    _gapVoltageSource = new BlockAddress((byte)BlockAddress.COMPONENT_MEASUREMENT, ChannelNumber, (int)DataGroup01.SMAX_MessageStatusDataDynShaftVoltageDC);
                }
                return _gapVoltageSource;
            }
        }

        private BlockDataSource _gapVoltageBlockDataSource;
        /// <summary>
        /// Also built lazily: it reads _VoltageDC from this channel's status-data block at element
        /// 0, the same block the order value sources use.
        /// </summary>
        public BlockDataSource GapVoltageBlockDataSource
        {
            get
            {
                if (_gapVoltageBlockDataSource == null)
                {
                    _gapVoltageBlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(new BlockAddress((byte)BlockAddress.COMPONENT_STATUSDATA, ChannelNumber, 0), s => s._VoltageDC);
                }
                return _gapVoltageBlockDataSource;
            }
        }


        /// <summary>
        /// Each group is built independently, but all of them need ChannelNumber, and
        /// InitNotFirstOrderSources also subscribes to the analysis view model.
        /// </summary>
        private void InitMeasurementSources()
        {
            InitOrderValueSources();
            InitBandValueSources();
            InitPeakVueValueSources();
            InitNotFirstOrderSources();
            InitBandByOrdersValueSources();
        }

        #region IMeasurement

        /// <summary>
        /// The measurement status members are read from the parent on each access, so they follow
        /// the parent without change notifications here.
        /// </summary>
        public BlockDataSource MeasurementNotOkBlockDataSource => _parentViewModel.MeasurementNotOkBlockDataSource;

        public BlockAddress MeasurementOkSource => _parentViewModel.MeasurementOkSource;

        public BlockAddress MeasurementNotOkSource => _parentViewModel.MeasurementNotOkSource;

        public BlockAddress MeasurementDelayedOkSource => _parentViewModel.MeasurementDelayedOkSource;

        public BlockAddress MeasurementDelayedNotOkSource => _parentViewModel.MeasurementDelayedNotOkSource;

        public BlockAddress AdditionalMeasurementOkSource => _parentViewModel.AdditionalMeasurementOkSource;

        private string _displayName;

        /// <summary>
        /// Only this class or a derived one can set it; each set raises a notification.
        /// </summary>
        public string DisplayName
        {
            get { return _displayName; }
            protected set
            {
                _displayName = value;
                RaisePropertyChanged("DisplayName");
            }
        }

        private string _measurementDisplayName;

        /// <summary>
        /// Publicly settable; each set raises a notification.
        /// </summary>
        public string MeasurementDisplayName
        {
            get { return _measurementDisplayName; }
            set
            {
                _measurementDisplayName = value;
                RaisePropertyChanged("MeasurementDisplayName");
            }
        }

        /// <summary>
        /// Virtual so derived measurements can return their own name.
        /// </summary>
        public virtual string Name => "AbstractVibrationMeasurement";

        public string MetaDataGuiPath => _parentViewModel.MetaDataGuiPath;

        public string MetaDataDataPath => _parentViewModel.MetaDataDataPath;

        public ChannelEnum MeasureChannel { get; }

        public string MeasurementKey { get; }

        /// <summary>
        /// Set once in the constructor, and every per-channel address is built from it.
        /// </summary>
        public byte ChannelNumber { get; }

        #endregion

        #region IMeasurementGap


        /// <summary>
        /// Cast directly from the analysis channel number, unlike MeasureChannel, which is copied
        /// from the parent.
        /// </summary>
        public ChannelEnum MeasureChannelAnalysisGap { get; }

        /// <summary>
        /// Channels 2 to 4 map to their own GUI path; 1 and any other value, such as 0 or 5, give
        /// the channel 1 path.
        /// </summary>
        public string MetaDataGuiPathAnalysisGap
        {
            get
            {
                switch (ChannelNumber)
                {
                    case 1:
                    default:
                        return "GUI.Channels.1";
                    case 2:
                        return "GUI.Channels.2";
                    case 3:
                        return "GUI.Channels.3";
                    case 4:
                        return "GUI.Channels.4";
                }
            }
        }

        /// <summary>
        /// Uses the same mapping as the GUI path: 2 to 4 get their own data path, and every other
        /// value falls to Channel1.
        /// </summary>
        public string MetaDataDataPathAnalysisGap
        {
            get
            {
                switch (ChannelNumber)
                {
                    case 1:
                    default:
                        return "Data.Channel1";
                    case 2:
                        return "Data.Channel2";
                    case 3:
                        return "Data.Channel3";
                    case 4:
                        return "Data.Channel4";
                }
            }
        }
        #endregion

        /// <summary>
        /// Filled once by InitBlockAddress during construction, and protected so derived classes
        /// can read them.
        /// </summary>
        protected BlockAddress _ba_BasisInfo;
        protected BlockAddress _ba_NoTach;
        protected BlockAddress _ba_Tach1;
        protected BlockAddress _ba_Tach2;
        protected BlockAddress _ba_statusManager;
        protected BlockAddress _ba_SystemState;
        protected BlockAddress _ba_MeasureVibDyn;
        protected BlockAddress _ba_MeasureVibDyn_Speed;
        protected BlockAddress _ba_NaOrderPeakSource;
        protected BlockAddress _ba_NaOrderPhaseSource;
        protected BlockAddress _ba_NaOrderPeakRefSource;
        protected BlockAddress _ba_NaOrderPhaseRefSource;
        protected BlockAddress _ba_NbOrderPeakSource;
        protected BlockAddress _ba_NbOrderPhaseSource;
        protected BlockAddress _ba_NbOrderPeakRefSource;
        protected BlockAddress _ba_NbOrderPhaseRefSource;
        protected BlockAddress _ba_NcOrderPeakSource;
        protected BlockAddress _ba_NcOrderPhaseSource;
        protected BlockAddress _ba_NcOrderPeakRefSource;
        protected BlockAddress _ba_NcOrderPhaseRefSource;
        protected BlockAddress _ba_NdOrderPeakSource;
        protected BlockAddress _ba_NdOrderPhaseSource;
        protected BlockAddress _ba_NdOrderPeakRefSource;
        protected BlockAddress _ba_NdOrderPhaseRefSource;
        protected BlockAddress _ba_NeOrderPeakSource;
        protected BlockAddress _ba_NeOrderPhaseSource;
        protected BlockAddress _ba_NeOrderPeakRefSource;
        protected BlockAddress _ba_NeOrderPhaseRefSource;

        /// <summary>
        /// The first six addresses ignore ChannelNumber. Metadata, status manager and system state
        /// use channel 1, the tach inputs use channels 1 and 2, and the undefined address uses
        /// channel 0. The rest are measurement addresses of this channel whose element numbers come
        /// from DataGroup01.
        /// </summary>
        private void InitBlockAddress()
        {
            _ba_BasisInfo = new BlockAddress((byte)BlockAddress.COMPONENT_METADATA, 1, 0);
            _ba_NoTach = new BlockAddress((byte)BlockAddress.COMPONENT_UNDEFINED, 0, 0);
            _ba_Tach1 = new BlockAddress((byte)BlockAddress.COMPONENT_TACH_IN, 1, 0);
            _ba_Tach2 = new BlockAddress((byte)BlockAddress.COMPONENT_TACH_IN, 2, 0);
            _ba_statusManager = new BlockAddress((byte)BlockAddress.COMPONENT_STATUSMANAGER, 1, 0);
            _ba_SystemState = new BlockAddress((byte)BlockAddress.COMPONENT_SYSTEM_STATUSDATA, 1, 0);
            // Elements 0 and 1 of this channel's measurement component.
            _ba_MeasureVibDyn = new BlockAddress((byte)BlockAddress.COMPONENT_MEASUREMENT, ChannelNumber, 0);
            _ba_MeasureVibDyn_Speed = new BlockAddress((byte)BlockAddress.COMPONENT_MEASUREMENT, ChannelNumber, 1);
            RunsAtNominalSpeedSource = new BlockAddress((byte)BlockAddress.COMPONENT_MEASUREMENT, ChannelNumber, (int)DataGroup01.SMAX_MessageStatusDataDynShaftRunsAtNominalSpeed);
            // Na maps to the 1X entries, Nb to 2X, and so on through Ne at 5X. Each order has a
            // value, a phase and the Ref counterparts of both.
            _ba_NaOrderPeakSource = new BlockAddress((byte)BlockAddress.COMPONENT_MEASUREMENT, ChannelNumber, (int)DataGroup01.SMAX_MessageStatusDataDynShaftValues1X);
            _ba_NaOrderPhaseSource = new BlockAddress((byte)BlockAddress.COMPONENT_MEASUREMENT, ChannelNumber, (int)DataGroup01.SMAX_MessageStatusDataDynShaftPhases1X);
            _ba_NaOrderPeakRefSource = new BlockAddress((byte)BlockAddress.COMPONENT_MEASUREMENT, ChannelNumber, (int)DataGroup01.SMAX_MessageStatusDataDynShaftValues1XRef);
            _ba_NaOrderPhaseRefSource = new BlockAddress((byte)BlockAddress.COMPONENT_MEASUREMENT, ChannelNumber, (int)DataGroup01.SMAX_MessageStatusDataDynShaftPhases1XRef);
            _ba_NbOrderPeakSource = new BlockAddress((byte)BlockAddress.COMPONENT_MEASUREMENT, ChannelNumber, (int)DataGroup01.SMAX_MessageStatusDataDynShaftValues2X);
            _ba_NbOrderPhaseSource = new BlockAddress((byte)BlockAddress.COMPONENT_MEASUREMENT, ChannelNumber, (int)DataGroup01.SMAX_MessageStatusDataDynShaftPhases2X);
            _ba_NbOrderPeakRefSource = new BlockAddress((byte)BlockAddress.COMPONENT_MEASUREMENT, ChannelNumber, (int)DataGroup01.SMAX_MessageStatusDataDynShaftValues2XRef);
            _ba_NbOrderPhaseRefSource = new BlockAddress((byte)BlockAddress.COMPONENT_MEASUREMENT, ChannelNumber, (int)DataGroup01.SMAX_MessageStatusDataDynShaftPhases2XRef);
            _ba_NcOrderPeakSource = new BlockAddress((byte)BlockAddress.COMPONENT_MEASUREMENT, ChannelNumber, (int)DataGroup01.SMAX_MessageStatusDataDynShaftValues3X);
            _ba_NcOrderPhaseSource = new BlockAddress((byte)BlockAddress.COMPONENT_MEASUREMENT, ChannelNumber, (int)DataGroup01.SMAX_MessageStatusDataDynShaftPhases3X);
            _ba_NcOrderPeakRefSource = new BlockAddress((byte)BlockAddress.COMPONENT_MEASUREMENT, ChannelNumber, (int)DataGroup01.SMAX_MessageStatusDataDynShaftValues3XRef);
            _ba_NcOrderPhaseRefSource = new BlockAddress((byte)BlockAddress.COMPONENT_MEASUREMENT, ChannelNumber, (int)DataGroup01.SMAX_MessageStatusDataDynShaftPhases3XRef);
            _ba_NdOrderPeakSource = new BlockAddress((byte)BlockAddress.COMPONENT_MEASUREMENT, ChannelNumber, (int)DataGroup01.SMAX_MessageStatusDataDynShaftValues4X);
            _ba_NdOrderPhaseSource = new BlockAddress((byte)BlockAddress.COMPONENT_MEASUREMENT, ChannelNumber, (int)DataGroup01.SMAX_MessageStatusDataDynShaftPhases4X);
            _ba_NdOrderPeakRefSource = new BlockAddress((byte)BlockAddress.COMPONENT_MEASUREMENT, ChannelNumber, (int)DataGroup01.SMAX_MessageStatusDataDynShaftValues4XRef);
            _ba_NdOrderPhaseRefSource = new BlockAddress((byte)BlockAddress.COMPONENT_MEASUREMENT, ChannelNumber, (int)DataGroup01.SMAX_MessageStatusDataDynShaftPhases4XRef);
            _ba_NeOrderPeakSource = new BlockAddress((byte)BlockAddress.COMPONENT_MEASUREMENT, ChannelNumber, (int)DataGroup01.SMAX_MessageStatusDataDynShaftValues5X);
            _ba_NeOrderPhaseSource = new BlockAddress((byte)BlockAddress.COMPONENT_MEASUREMENT, ChannelNumber, (int)DataGroup01.SMAX_MessageStatusDataDynShaftPhases5X);
            _ba_NeOrderPeakRefSource = new BlockAddress((byte)BlockAddress.COMPONENT_MEASUREMENT, ChannelNumber, (int)DataGroup01.SMAX_MessageStatusDataDynShaftValues5XRef);
            _ba_NeOrderPhaseRefSource = new BlockAddress((byte)BlockAddress.COMPONENT_MEASUREMENT, ChannelNumber, (int)DataGroup01.SMAX_MessageStatusDataDynShaftPhases5XRef);
        }
    }
}
