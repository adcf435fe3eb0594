using ElroNor.Profile.DigitalOutputSubparts;
using DixonProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.DigitalOutputSubparts;
using WendyProfileModule.Interfaces;

namespace ElroNor.Profile
{
    /**
     * Implements the ViewModel for a Dixon Digitial Output
     */
    public class Dixon6DigitalOutputViewModel : DigitalOutputViewModel
    {
        public Dixon6DigitalOutputViewModel(int digitalOutNumber, DixonProfileModule.ProfileDixon.DigitalOutputSubparts.IOutputSettings[] configs, IChannelOk channelOkFeeder, SensorInputViewModel sensorInput, AbstractDigitalInViewModel _feederDi, IBasicOperationModeSettings _basicFeeder, params IMeasurement[] availableFeeder)
            : base(digitalOutNumber, configs, channelOkFeeder, sensorInput, _feederDi, _basicFeeder, availableFeeder)
        {
        }

        /// <summary>
        /// Builds the threshold subpart for one feeder measurement. A combined-channel feeder is
        /// enabled only on digital output 1; feeders on every other channel are enabled on any output.
        /// For example, output 2 with a combined-channel feeder gets FunctionEnabled set to false.
        /// </summary>
        protected override MultiThresholdDigitalOutputSubpartViewModel CreateMultiThresholdDigitalOutputSubpartViewModel(IMeasurement feeder)
        {
            var subpart = new Dixon6MultiThresholdDigitalOutputSubpartViewModel(feeder, configs, _digitalOutNumber, feederDI, _basicFeeder)
            {
                FunctionEnabled = (_digitalOutNumber == 1) || feeder.MeasureChannel != CommonDeviceInterface.Profile.ChannelEnum.ChannelComb
            };
            return subpart;
        }

        /// <summary>
        /// Unlike the threshold subpart, the energy-band subparts receive neither the digital input
        /// nor the basic operation settings.
        /// </summary>
        protected override EnergyInBandLimitsDigitalOutputSubpartViewModel CreateEnergyInBandLimitsDigitalOutputSubpartViewModel(IMeasurement feeder)
        {
            return new Dixon6EnergyInBandLimitsDigitalOutputSubpartViewModel(feeder, configs, _digitalOutNumber);
        }

        protected override EnergyInBandByOrdersLimitsDigitalOutputSubpartViewModel CreateEnergyInBandByOrdersLimitsDigitalOutputSubpartViewModel(IMeasurement feeder)
        {
            return new Dixon6EnergyInBandByOrdersLimitsDigitalOutputSubpartViewModel(feeder, configs, _digitalOutNumber);
        }
    }
}
