/*
 * Holds independent on/off flags, one per digital output kind plus one display flag, as plain
 * auto-properties with no checks or links between them, so a single object can serve every
 * settings interface it implements.
 */
using GenericUIModule;

namespace DixonProfileModule.ProfileDixon.DigitalOutputSubparts
{
    public class OutputSettings : IMultiThresholdSettings, IOutputSettings, IBandLimitsSettings, IGapVoltageSettings, IPeakPhaseSettings, IPeakVueSettings, IEnergyInBandLimitsSettings, INotFirstOrderSettings, IEnergyInBandByOrdersLimitsSettings
    {
        public bool EnableMultiThresholdDigitalOutput { get; set; }

        /// <summary>
        /// Set independently of EnableMultiThresholdDigitalOutput; every flag here starts as false
        /// until assigned.
        /// </summary>
        public bool ShowMultipleThresholds { get; set; }

        public bool EnableBandLimitsDigitalOutput { get; set; }

        public bool EnableGapVoltageDigitalOutput { get; set; }

        public bool EnablePeakPhaseDigitalOutput { get; set; }

        public bool EnablePeakVueDigitalOutput { get; set; }

        public bool EnableEnergyInBandLimitsDigitalOutput { get; set; }

        public bool EnableNotFirstOrderDigitalOutput { get; set; }

        public bool EnableEnergyInBandByOrdersLimitsDigitalOutput { get; set; }
    }
}
