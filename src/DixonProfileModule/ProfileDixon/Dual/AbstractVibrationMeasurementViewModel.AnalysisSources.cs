using System.ComponentModel;
using System.Linq;
using DravaRia;
using DravaRia.AtgCommunication;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using BsonParser;
using CommonDAVFramework.Attributes;
using CommonDeviceInterface.Profile;
using DixonBaseInterface;
using DixonProfileModule.Interfaces;
using Prism.Events;
using Prism.Mvvm;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule.Interfaces;

namespace DixonProfileModule.ProfileDixon.Dual
{
    /// <summary>
    ///     Bildet die Basis des Profils zur Berücksichtigung der Analysezuordnung vom Rechte/Linke-Seite.
    /// </summary>
    public abstract partial class AbstractVibrationMeasurementViewModel : BindableBase, IMeasurementChannelSpecificSubpart, global::DixonProfileModule.Interfaces.IOrderAnalysis, IAnalysisGap, global::DixonProfileModule.Interfaces.IBandAnalysis, ICommonBandAnalysis, global::DixonProfileModule.Interfaces.IPeakVueAnalysis, IGapVoltageSource, INominalSpeed, INotFirstOrderAnalysis, IBandByOrderAnalysis
    {
        #region IBandAnalysis (Only Dixon)

        /// <summary>
        ///     Sets <see cref="_band1BlockDataSource"/> - <see cref="_band8BlockDataSource"/>
        /// from the peak values of the channel's analysis band block.
        /// </summary>
        protected virtual void InitBandValueBlockDataSources()
        {
            // All eight band sources share the one Band1 status block address for this channel;
            // the band is chosen only by the index into _PeakValues.
            var channelSpecificAddress = new BlockAddress((byte)BlockAddress.COMPONENT_ANALYSIS_STATUS, (byte)ChannelNumber);

            // Index 0 to 7 of _PeakValues maps to band 1 to 8, so the block's peak array must hold
            // at least eight entries.
            _band1BlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<StatusAnalysis, float>(channelSpecificAddress, blk => blk._PeakValues[0]);
            _band2BlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<StatusAnalysis, float>(channelSpecificAddress, blk => blk._PeakValues[1]);
            _band3BlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<StatusAnalysis, float>(channelSpecificAddress, blk => blk._PeakValues[2]);
            _band4BlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<StatusAnalysis, float>(channelSpecificAddress, blk => blk._PeakValues[3]);
            _band5BlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<StatusAnalysis, float>(channelSpecificAddress, blk => blk._PeakValues[4]);
            _band6BlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<StatusAnalysis, float>(channelSpecificAddress, blk => blk._PeakValues[5]);
            _band7BlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<StatusAnalysis, float>(channelSpecificAddress, blk => blk._PeakValues[6]);
            _band8BlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<StatusAnalysis, float>(channelSpecificAddress, blk => blk._PeakValues[7]);
        }

        /// <summary>
        ///     Wether <see cref="IBandAnalysis"/> for current channel / side is activ or not.
        /// </summary>
        /// <value>
        ///     Holds activation state of bander analysis.
        /// </value>
        public bool BandAnalysisActiv => _analysisViewModel.BandAnalysisActiv;

        /// <summary>
        ///     Returns wether channel has energy in band analysis activ or not.
        /// </summary>
        public bool EnergyInBandAnalysisActiv => _analysisViewModel.EnergyInBandAnalysisActiv;

        /// <summary>
        ///     Unterer Arbeitsbereich von "Energy in band 1".
        /// </summary>
        public float Band1RangeMin => _analysisViewModel.Band1RangeMin;

        /// <summary>
        ///     Oberer Arbeitsbereich von "Energy in band 1".
        /// </summary>
        public float Band1RangeMax => _analysisViewModel.Band1RangeMax;

        /// <summary>
        ///     Unterer Arbeitsbereich von "Energy in band 2".
        /// </summary>
        public float Band2RangeMin => _analysisViewModel.Band2RangeMin;

        /// <summary>
        ///     Oberer Arbeitsbereich von "Energy in band 2".
        /// </summary>
        public float Band2RangeMax => _analysisViewModel.Band2RangeMax;

        /// <summary>
        ///     Unterer Arbeitsbereich von "Energy in band 3".
        /// </summary>
        public float Band3RangeMin => _analysisViewModel.Band3RangeMin;

        /// <summary>
        ///     Oberer Arbeitsbereich von "Energy in band 3".
        /// </summary>
        public float Band3RangeMax => _analysisViewModel.Band3RangeMax;

        /// <summary>
        ///     Unterer Arbeitsbereich von "Energy in band 4".
        /// </summary>
        public float Band4RangeMin => _analysisViewModel.Band4RangeMin;

        /// <summary>
        ///     Oberer Arbeitsbereich von "Energy in band 4".
        /// </summary>
        public float Band4RangeMax => _analysisViewModel.Band4RangeMax;

        /// <summary>
        ///     Unterer Arbeitsbereich von "Energy in band 5".
        /// </summary>
        public float Band5RangeMin => _analysisViewModel.Band5RangeMin;

        /// <summary>
        ///     Oberer Arbeitsbereich von "Energy in band 5".
        /// </summary>
        public float Band5RangeMax => _analysisViewModel.Band5RangeMax;

        /// <summary>
        ///     Unterer Arbeitsbereich von "Energy in band 6".
        /// </summary>
        public float Band6RangeMin => _analysisViewModel.Band6RangeMin;

        /// <summary>
        ///     Oberer Arbeitsbereich von "Energy in band 6".
        /// </summary>
        public float Band6RangeMax => _analysisViewModel.Band6RangeMax;

        /// <summary>
        ///     Unterer Arbeitsbereich von "Energy in band 7".
        /// </summary>
        public float Band7RangeMin => _analysisViewModel.Band7RangeMin;

        /// <summary>
        ///     Oberer Arbeitsbereich von "Energy in band 7".
        /// </summary>
        public float Band7RangeMax => _analysisViewModel.Band7RangeMax;

        /// <summary>
        ///     Unterer Arbeitsbereich von "Energy in band 8".
        /// </summary>
        public float Band8RangeMin => _analysisViewModel.Band8RangeMin;

        /// <summary>
        ///     Oberer Arbeitsbereich von "Energy in band 8".
        /// </summary>
        public float Band8RangeMax => _analysisViewModel.Band8RangeMax;

        /// <summary>
        /// Returns the stored field as is; this region does not set the band address fields, so
        /// they hold whatever the rest of the class assigned.
        /// </summary>
        public BlockAddress Band1Source => _band1Source;

        public BlockAddress Band2Source => _band2Source;

        public BlockAddress Band3Source => _band3Source;

        public BlockAddress Band4Source => _band4Source;

        public BlockAddress Band5Source => _band5Source;

        public BlockAddress Band6Source => _band6Source;

        public BlockAddress Band7Source => _band7Source;

        public BlockAddress Band8Source => _band8Source;

        /// <summary>
        /// Null until InitBandValueBlockDataSources has run.
        /// </summary>
        public BlockDataSource Band1BlockDataSource => _band1BlockDataSource;

        public BlockDataSource Band2BlockDataSource => _band2BlockDataSource;

        public BlockDataSource Band3BlockDataSource => _band3BlockDataSource;

        public BlockDataSource Band4BlockDataSource => _band4BlockDataSource;

        public BlockDataSource Band5BlockDataSource => _band5BlockDataSource;

        public BlockDataSource Band6BlockDataSource => _band6BlockDataSource;

        public BlockDataSource Band7BlockDataSource => _band7BlockDataSource;

        public BlockDataSource Band8BlockDataSource => _band8BlockDataSource;

        /// <summary>
        /// Virtual so a derived class can supply another helper; by default it is the shared
        /// singleton.
        /// </summary>
        protected virtual AnalysisUnitHelper AnalysisUnitHelper
        {
            get { return AnalysisUnitHelper.Instance; }
        }

        /// <summary>
        /// Gets the unit for the Band analysis.
        /// </summary>
        /// <value>
        /// The unit.
        /// </value>
        public string BandUnitId
        {
            get
            {
                // The band unit depends on whether integration is enabled for band analysis and on
                // the feeder's base unit, so it changes if either of these changes.
                return AnalysisUnitHelper.GetBandAnalysisUnitId(
                    _analysisViewModel.BandAnalysisIntegrationEnabled,
                    _feeder.UnitId);
            }
        }

        /// <summary>
        /// Gets the unit for the energy in band analysis.
        /// </summary>
        /// <value>
        /// The unit.
        /// </value>
        public string EnergyInBandUnitId
        {
            get
            {
                // Uses the same integration flag as the band unit, but the helper may derive a
                // different unit for energy in band.
                return AnalysisUnitHelper.GetEnergyInBandAnalysisUnitId(
                    _analysisViewModel.BandAnalysisIntegrationEnabled,
                    _feeder.UnitId);
            }
        }

        #endregion

        #region IPeakVueAnalysis (Only Dixon)

        private void InitPeakVueValueSources()
        {
            // The returned PeakVue value is read from the status block at the channel's own
            // number, while the raw signal source below uses a shifted index.
            var returnValueSource = new BlockAddress((byte)BlockAddress.COMPONENT_PEAKVUE_STATUS, (byte)ChannelNumber);

            // The PeakVue detector input is addressed at channel number plus two, not at the
            // channel number itself, unlike the status value source above. For channel 0 this
            // gives detector index 2.
            _peakVueSource = new BlockAddress((byte)BlockAddress.COMPONENT_MEASUREMENT, (byte)(this.ChannelNumber + 2), (short)VibrationDetectorSensorInputDataIndex.Signal);

            // Reads only the zero-to-peak field, so PeakVueBlockDataSource reports that value
            // regardless of any other evaluation setting.
            _peakVueBlockDataSource =
                BlockDataSourceHelper.CreateBlockDataSource<StatusDataPeakVue, float>(returnValueSource,
                    blk => blk._Zero2Peak);
        }

        /// <summary>
        ///     PeakVue is activ or not.
        /// </summary>
        /// <value>
        ///     Holds activation state of PeakVue analysis.
        /// </value>
        public bool PeakVueAnalysisActiv => _analysisViewModel.PeakVueActiv;

        /// <summary>
        /// The PeakVue range always starts at zero; only the upper end is configurable.
        /// </summary>
        public double PeakVueMeasuringRangeMin => 0;

        public double PeakVueMeasuringRangeMax => _analysisViewModel.PeakVueMeasuringRange;

        /// <summary>
        /// PeakVue uses the feeder's unit directly, without the integration handling applied to the
        /// band units.
        /// </summary>
        public string PeakVueUnit => _feeder.UnitId;

        public BlockAddress PeakVueDataSource => _peakVueSource;

        public BlockDataSource PeakVueBlockDataSource => _peakVueBlockDataSource;

        #endregion

        #region INotFirstOrderAnalysis

        private void InitNotFirstOrderSources()
        {
            // Registers only for changes of "NotFirstOrderEvaluation", and weakly, so the analysis
            // view model does not hold this channel alive; other property changes of the analysis
            // view model do not rebuild the sources.
            PropertyChangedEventManager.AddHandler(_analysisViewModel, _analysisViewModel_PropertyChanged,
                "NotFirstOrderEvaluation");

            // Fills the sources once right away, because the handler only fires on a later change
            // and the properties would otherwise stay null until the evaluation is switched.
            UpdateNotFirstOrderSources();
        }

        /// <summary>
        /// Only subscribed for "NotFirstOrderEvaluation", so every call means the chosen evaluation
        /// may have changed and both sources must be rebuilt.
        /// </summary>
        private void _analysisViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            UpdateNotFirstOrderSources();
        }

        /// <summary>
        /// Keeps NotFirstOrderDataSource and NotFirstOrderBlockDataSource paired: both are set in
        /// the same branch, so the FIFO index and the status field always describe the same
        /// evaluation.
        /// </summary>
        private void UpdateNotFirstOrderSources()
        {
            // The status block address is the same for every evaluation; only the field read from
            // it and the FIFO index differ per case.
            var returnValueSource = new BlockAddress((byte)BlockAddress.COMPONENT_NOT_1ST_ORDER_STATE, (byte)ChannelNumber);

            switch (_analysisViewModel.NotFirstOrderEvaluation)
            {
                case NotFirstOrderEvalEnum.Zero2Peak:
                    NotFirstOrderDataSource = new BlockAddress((byte)BlockAddress.COMPONENT_ANALYSIS_NOT_1ST_ORDER, (byte)ChannelNumber, (short)AnalysisTrackingFifoIndex.Zero2Peak);

                    NotFirstOrderBlockDataSource =
                        BlockDataSourceHelper.CreateBlockDataSource<AnalysisTrackingStatus, float>(returnValueSource,
                            blk => blk._Zero2Peak);
                    break;
                case NotFirstOrderEvalEnum.Rms:
                    NotFirstOrderDataSource = new BlockAddress((byte)BlockAddress.COMPONENT_ANALYSIS_NOT_1ST_ORDER, (byte)ChannelNumber, (short)AnalysisTrackingFifoIndex.RMS);

                    NotFirstOrderBlockDataSource =
                        BlockDataSourceHelper.CreateBlockDataSource<AnalysisTrackingStatus, float>(returnValueSource,
                            blk => blk._RMS);
                    break;
                case NotFirstOrderEvalEnum.Peak2Peak:
                // Any unknown or unlisted evaluation value falls back to Peak2Peak, so the sources
                // are never left null after this method runs.
                default:
                    NotFirstOrderDataSource = new BlockAddress((byte)BlockAddress.COMPONENT_ANALYSIS_NOT_1ST_ORDER, (byte)ChannelNumber, (short)AnalysisTrackingFifoIndex.Peak2Peak);

                    NotFirstOrderBlockDataSource =
                        BlockDataSourceHelper.CreateBlockDataSource<AnalysisTrackingStatus, float>(returnValueSource,
                            blk => blk._Peak2Peak);

                    break;
            }
        }

        /// <summary>
        ///     Not First order is activ or not.
        /// </summary>
        /// <value>
        ///     Holds activation state of not first order analysis.
        /// </value>
        public bool NotFirstOrderAnalysisActiv => _analysisViewModel.NotFirstOrderActiv;

        /// <summary>
        /// The lower range limit is fixed at zero, matching PeakVue.
        /// </summary>
        public double NotFirstOrderMeasuringRangeMin => 0;

        public double NotFirstOrderMeasuringRangeMax => _analysisViewModel.NotFirstOrderMeasuringRange;

        /// <summary>
        /// Read live from the analysis view model, so it can differ from the sources only between a
        /// change and the handler call.
        /// </summary>
        public NotFirstOrderEvalEnum NotFirstOrderEvaluation => _analysisViewModel.NotFirstOrderEvaluation;

        /// <inheritdoc />
        public string NotFirstOrderUnit
        {
            get { return _notFirstOrderUnit; }
            set
            {
                // Raises the change notification even if the same value is set again, since there
                // is no equality check.
                _notFirstOrderUnit = value;
                RaisePropertyChanged(nameof(NotFirstOrderUnit));
            }
        }

        /// <summary>
        /// Set only by UpdateNotFirstOrderSources; the private setter raises no change
        /// notification, so bindings are not told when the evaluation switches the source.
        /// </summary>
        public BlockAddress NotFirstOrderDataSource { get;
            private set; }

        public BlockDataSource NotFirstOrderBlockDataSource { get;
            private set; }

        #endregion

        #region IBandByOrderAnalysis

        /// <summary>
        ///     Energy in band by orders is activ or not.
        /// </summary>
        /// <value>
        ///     Holds activation state of energy in band by orders analysis.
        /// </value>
        public bool EnergyInBandByOrdersAnalysisActiv => _analysisViewModel.EnergyInBandByOrdersAnalysisActiv;

        #endregion
    }
}
