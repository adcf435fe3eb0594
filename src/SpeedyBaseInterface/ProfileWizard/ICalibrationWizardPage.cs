/*
 * Gives a calibration wizard page the chosen sensor-cable entry and the configuration database,
 * whose lookups each take an ISpeedyCfgDataKey.
 */
using CommonDeviceInterface.ComponentsDatabase;
using SpeedyBaseInterface.Linearization;

namespace SpeedyBaseInterface.ProfileWizard
{
    public interface ICalibrationWizardPage
    {
        EddyCurrentSensor_Cable SelectedSensor { get; }
        ISpeedyCfgDatabase SpeedyConfigDatabase { get; }
    }
}
