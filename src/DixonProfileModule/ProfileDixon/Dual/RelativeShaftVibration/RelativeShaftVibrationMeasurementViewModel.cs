/*
 * Measurement settings for a relative shaft vibration channel, which always use one acquisition
 * setting, offer band, energy-in-band, order and not-first-order analyses, and allow five time
 * windows. Gap-voltage support is switched on only while the selected sensor type is an
 * eddy-current sensor, rechecked each time the feeder reports a range change. The gap-voltage
 * block address and data source are built on first access from the channel number and cached.
 */
using DravaRia.AtgCommunication;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using BsonParser;
using CommonDeviceInterface.ComponentsDatabase;
using DixonProfileModule.Common;
using DixonProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon.AcquisitionSetting;
using System.Collections.Generic;
using WendyBaseInterface.WendyProfil;
using WendyBaseInterface.WendyProfile;

namespace DixonProfileModule.ProfileDixon.Dual.RelativeShaftVibration
{
    public class RelativeShaftVibrationMeasurementViewModel : DixonAbstractVibrationMeasurementViewModel, IGapVoltageSource, IAnalysisGap
    {
        private bool _gapVoltageActive;
        private BlockAddress _gapVoltageSource;
        private BlockDataSource _gapVoltageBlockDataSource;
        private IEnumerable<TimeWindow> _availableTimeWindows;

        public RelativeShaftVibrationMeasurementViewModel(AbstractSingleChannelPart parent, ISensorInputExt feeder, byte channelNo) : base(parent, feeder, channelNo)
        {
            // Sets the initial state before subscribing, so the flag is correct even if no change
            // event ever fires.
            UpdateGapVoltageActive();
            feeder.RangesAndCoChanged += UpdateGapVoltageActive;
        }

        protected override DixonAbstractVibDynAcquisitionSetting GetAcquisitionSetting(Evaluation evaluation)
        {
            return new RelativeShaftVibrationAcq(); // /!\ Always same acq regardless selected Evaluation
        }

        protected override AbstractAnalysisViewModel CreateAnalysisViewModel(ISensorInput feeder, int channelNumber)
        {
            return new DixonAnalysisViewModel(channelNumber, feeder, false, this, AnalysisEnum.BandAnalysis,
                                                AnalysisEnum.EnergyInBandAnalysis, AnalysisEnum.OrderAnalysis, AnalysisEnum.NotFirstOrderAnalysis);
        }

        private void UpdateGapVoltageActive()
        {
            // IsAssignableFrom also accepts subclasses of the eddy-current type and returns false
            // when SelectedSensorType is null.
            GapVoltageActive = (typeof(AbstractEddyCurrentSensor)).IsAssignableFrom(_feeder.SelectedSensorType);
        }

        public override bool GapVoltageActive
        {
            get
            {
                return _gapVoltageActive;
            }

            set
            {
                _gapVoltageActive = value;
                RaisePropertyChanged(nameof(GapVoltageActive));
            }
        }

        public override BlockAddress GapVoltageSource
        {
            get
            {
                if (_gapVoltageSource == null)
                {
                    // Built once per instance for this channel and reused.
                    _gapVoltageSource = new BlockAddress(3, (byte)_channelNumber, 112);
                }
                return _gapVoltageSource;
            }
        }

        public override BlockDataSource GapVoltageBlockDataSource
        {
            get
            {
                if (_gapVoltageBlockDataSource == null)
                {
                    // Reads the _VoltageDC field from this channel's StatusData block; built once
                    // and cached.
                    _gapVoltageBlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(
                        new BlockAddress(24, (byte)_channelNumber, 0),
                        x => x._VoltageDC);
                }
                return _gapVoltageBlockDataSource;
            }
        }


        protected override IEnumerable<TimeWindow> GetAvailableTimeWindows()
        {
            // Lists five windows from 100 ms to 2000 ms, created on the first call and reused.
            if (_availableTimeWindows == null)
            {
                _availableTimeWindows = new List<TimeWindow>
                {
                    TimeWindowImplHelper.OneHundredMs,
                    TimeWindowImplHelper.TwoHundredMs,
                    TimeWindowImplHelper.FiveHundredMs,
                    TimeWindowImplHelper.OneThousandMs,
                    TimeWindowImplHelper.TwoThousandMs
                };
            }
            return _availableTimeWindows;
        }
    }
}
