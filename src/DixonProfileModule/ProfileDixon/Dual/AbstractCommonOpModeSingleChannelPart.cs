/*
 * Base for a single-channel part that ties a sensor input to the main operation mode. It holds the
 * digital-input view model and the basic operation-mode settings, and builds a digital-output view
 * model for an eccentricity measurement with every output option switched on. Subclasses supply
 * InitSubviewmodels and may override how the digital output is built.
 */
using CommonDeviceInterface.Profile;
using DixonProfileModule.ProfileDixon.Dual.Eccentricity;
using DixonProfileModule.ProfileDixon.DigitalOutputSubparts;
using WendyProfileModule.Interfaces;

namespace DixonProfileModule.ProfileDixon.Dual
{
    /// <summary>
    /// Connects SensorInput with main operation mode, digital in see OperationSettings/BasicOperationModeSettingsPart
    /// </summary>
    public abstract class AbstractCommonOpModeSingleChannelPart : AbstractCommonSingleChannelPart
    {
        public AbstractCommonOpModeSingleChannelPart(byte channelNo, AbstractDigitalInViewModel feederDI, Interfaces.IBasicOperationModeSettings _basicFeeder)
           : base(channelNo)
        {
            this._feederDI = feederDI;
            this._basicFeeder = _basicFeeder;
        }

        /// <summary>
        /// Leaves _feederDI and _basicFeeder at null; both are protected, so a subclass can assign
        /// them later.
        /// </summary>
        public AbstractCommonOpModeSingleChannelPart(byte channelNo) : base(channelNo)
        {
        }

        protected abstract void InitSubviewmodels();

        protected AbstractDigitalInViewModel _feederDI;
        protected Interfaces.IBasicOperationModeSettings _basicFeeder;

        /// <summary>
        /// Uses the basicFeeder parameter rather than the _basicFeeder field, but takes the digital
        /// input from the _feederDI field. The measurement is passed twice, as the measurement and
        /// in the final argument slot, and the single OutputSettings is wrapped in a one-element
        /// array.
        /// </summary>
        protected virtual DigitalOutputViewModel CreateMeasurementDigitalOutput(EccentricityMeasurementViewModel measurement, SensorInputViewModel sensorInput, Interfaces.IBasicOperationModeSettings basicFeeder)
        {
            OutputSettings settings = new OutputSettings { EnableBandLimitsDigitalOutput = true, EnableEnergyInBandLimitsDigitalOutput = true, EnableGapVoltageDigitalOutput = true, EnableMultiThresholdDigitalOutput = true, EnablePeakPhaseDigitalOutput = true, EnablePeakVueDigitalOutput = true, ShowMultipleThresholds = true, EnableNotFirstOrderDigitalOutput = true, EnableEnergyInBandByOrdersLimitsDigitalOutput = true };
            return new DigitalOutputViewModel(ChannelNo, new IOutputSettings[] { settings }, measurement, sensorInput, _feederDI, basicFeeder, measurement);
        }
    }
}
