/*
 * Measurement view model for low-frequency relative shaft vibration. The constructor derives the
 * gap-voltage flag from the feeder's selected sensor type, keeps it current through the feeder's
 * change event, and fixes nominal speed and run-up/down speed limits. The gap-voltage source
 * address, the gap-voltage data source that reads DC voltage from status data, and the list of
 * time windows are each built on first read and then cached. Acquisition settings and the analysis
 * view model come from overrides.
 */
using DravaRia.AtgCommunication;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using BsonParser;
using CommonDeviceInterface.ComponentsDatabase;
using DixonProfileModule.Common;
using DixonProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon.AcquisitionSetting;
using DixonProfileModule.ProfileDixon.DigitalOutputMapping;
using System.Collections.Generic;
using WendyBaseInterface.WendyProfile;
using WendyBaseInterface.WendyProfil;
using WendyProfileModule;

namespace DixonProfileModule.ProfileDixon.Dual.RelativeShaftVibrationLF
{
    public class RelativeShaftVibrationLFMeasurementViewModel : DixonAbstractVibrationMeasurementViewModel
    {
        private bool _gapVoltageActive;
        private BlockAddress _gapVoltageSource;

        private BlockDataSource _gapVoltageBlockDataSource;
        private IEnumerable<TimeWindow> _availableTimeWindows;

        public override bool IsLowFrequencyMeasurement { get { return true; } }

        public RelativeShaftVibrationLFMeasurementViewModel(AbstractSingleChannelPart parent, ISensorInputExt feeder, byte channelNo) : base(parent, feeder, channelNo)
        {
            // Called once before subscribing so the flag is already right for the initial sensor,
            // not only after the first change event.
            UpdateGapVoltageActive();
            // Re-evaluates the flag every time the feeder raises RangesAndCoChanged.
            feeder.RangesAndCoChanged += UpdateGapVoltageActive;
            
            NominalSpeed = 120;
            ResetCustomSetting("^Measurement$");
            // The limits 2 and 118 lie inside the range from 0 to the nominal speed of 120.
            RunUpDown.SpeedLimitMin = 2;
            RunUpDown.SpeedLimitMax = 118;
        }

        protected override DixonAbstractVibDynAcquisitionSetting GetAcquisitionSetting(WendyBaseInterface.WendyProfile.Evaluation evaluation)
        {
            return new RelativeShaftVibrationLFAcq();
        }

        protected override AbstractAnalysisViewModel CreateAnalysisViewModel(ISensorInput feeder, int channelNumber)
        {
            return new DixonAnalysisViewModel(channelNumber, feeder, false, this, AnalysisEnum.BandAnalysis, AnalysisEnum.EnergyInBandAnalysis, AnalysisEnum.OrderAnalysis, AnalysisEnum.NotFirstOrderAnalysis);
        }

        private void UpdateGapVoltageActive()
        {
            // True for the abstract eddy current sensor type and any type derived from it; a null
            // selected type gives false, as IsAssignableFrom returns false for null.
            GapVoltageActive = typeof(AbstractEddyCurrentSensor).IsAssignableFrom(_feeder.SelectedSensorType);
        }

        public override bool GapVoltageActive
        {
            get { return _gapVoltageActive; }
            set
            {
                // Change notification is raised on every set, even when the value does not change.
                _gapVoltageActive = value;
                RaisePropertyChanged("GapVoltageActive");
            }
        }

        public override BlockAddress GapVoltageSource
        {
            get
            {
                // Built from the channel number on first read and cached, so a later change of
                // _channelNumber is not reflected.
                if (_gapVoltageSource == null)
                {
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
                    // Reads the _VoltageDC field of the StatusData block at (24, channel, 0);
                    // built once and reused.
                    _gapVoltageBlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(new BlockAddress(24, (byte)_channelNumber, 0), s => s._VoltageDC);
                }

                return _gapVoltageBlockDataSource;
            }
        }

        protected override IEnumerable<TimeWindow> GetAvailableTimeWindows()
        {
            if (_availableTimeWindows == null)
            {
                // Six windows from 100 ms to 5000 ms; the same list instance is returned on every
                // call.
                _availableTimeWindows = new List<TimeWindow>() {
                    TimeWindowImplHelper.OneHundredMs,
                    TimeWindowImplHelper.TwoHundredMs,
                    TimeWindowImplHelper.FiveHundredMs,
                    TimeWindowImplHelper.OneThousandMs,
                    TimeWindowImplHelper.TwoThousandMs,
                    TimeWindowImplHelper.FiveThousandMs
                };
            }

            return _availableTimeWindows;
        }
    }
}
