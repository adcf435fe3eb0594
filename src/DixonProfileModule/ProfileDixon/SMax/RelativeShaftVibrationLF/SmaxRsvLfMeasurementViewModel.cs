/*
 * Defines the low-frequency shaft-vibration measurement view model. It marks itself as low
 * frequency and always uses the same low-frequency acquisition setting. It offers band,
 * energy-in-band and order analysis. It starts with a nominal speed of 120 and run-up/down speed
 * limits of 2 and 118. It exposes a fixed set of six time windows, from 100 ms to 5000 ms.
 */
using System.Collections.Generic;
using System.Windows;
using DixonProfileModule.Common;
using DixonProfileModule.ProfileDixon.AcquisitionSetting;
using DixonProfileModule.Interfaces;
using CommonDAVFramework.Attributes;
using WendyBaseInterface.WendyProfile;
using CommonDeviceInterfaces.Device;
using WendyBaseInterface.Config;
using Microsoft.Xaml.Behaviors;
using CommonDeviceInterfaces.ComponentsDatabase;
using DixonBaseInterface;
using CommonUIInterfaces.I18n;
using CommonServiceLocator;

namespace DixonProfileModule.ProfileDixon.SMax.RelativeShaftVibrationLF
{
    [I18NAttribute("DixonProfileModule")]
    public class SmaxRsvLfMeasurementViewModel : AbstractSMaxMeasurementViewModel, WendyBaseInterface.WendyProfile.IResetCustomSetting
    {
        public override bool IsLowFrequencyMeasurement => true;

        /// <summary>
        /// Every evaluation gets a new RelativeShaftVibrationLFAcq; the evaluation argument is not
        /// used.
        /// </summary>
        protected override DixonAbstractVibDynAcquisitionSetting GetAcquisitionSetting(WendyBaseInterface.WendyProfile.Evaluation evaluation)
        {
            return new RelativeShaftVibrationLFAcq();
        }

        protected override DixonAnalysisViewModel CreateAnalysisViewModel(WendyBaseInterface.WendyProfile.ISensorInput feeder, int channelNumber)
        {
            // Only these three analysis types are offered for each channel.
            return new DixonAnalysisViewModel(channelNumber, feeder, true, this, AnalysisEnum.BandAnalysis, AnalysisEnum.EnergyInBandAnalysis, AnalysisEnum.OrderAnalysis);
        }

        /// <summary>
        /// Filled on the first call to GetAvailableTimeWindows and reused on later calls.
        /// </summary>
        private IEnumerable<TimeWindow> _availableTimeWindows;

        public SmaxRsvLfMeasurementViewModel(ISensorInputExt feeder1, ISensorInputExt feeder2) :
            base(feeder1, feeder2)
        {
            // NominalSpeed is set before ResetCustomSetting runs, and the run-up/down limits are
            // set last. Both limits lie below the nominal 120.
            NominalSpeed = 120;
            ResetCustomSetting("^Measurement$");
            RunUpDownViewModel.SpeedLimitMin = 2;
            RunUpDownViewModel.SpeedLimitMax = 118;
        }

        public override string MeasurementKey => "lblSMaxRelativeShaftVibrationLf";

        public override string Name => "lblSMaxRelativeShaftVibrationLf";

        /// <summary>
        /// Builds the list on the first call and then returns the same instance every time.
        /// </summary>
        protected override IEnumerable<TimeWindow> GetAvailableTimeWindows()
        {
            if (_availableTimeWindows == null)
            {
                _availableTimeWindows = new List<TimeWindow>
                {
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
