/*
 * Setup page for the low-frequency shaft vibration part. It preselects the database's default
 * static eddy current sensor and default converter, and limits the sensor choice to eddy current
 * sensors.
 */
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterfaces.ComponentsDatabase;
using System;
using WendyProfileModule;

namespace DixonProfileModule.ProfileDixon.Dual.RelativeShaftVibrationLF
{
    public class RelativeShaftVibrationLFSingleChannelSetupViewModel : AbstractVibrationSingleChannelSetupViewModel
    {
        public RelativeShaftVibrationLFSingleChannelSetupViewModel(AbstractVibrationSingleChannelPart part) : base(part)
        {
        }

        protected override void SetPreselection()
        {
            SelectedSensor = _componentDatabase.DefaultComponent.DefaultEddyCurrentSensorStatic;
            SelectedConverter = _componentDatabase.DefaultComponent.DefaultConverter;
        }
        protected override Func<CommonDeviceInterfaces.ComponentsDatabase.SensorComponent, bool> SensorFilter
        {
            get
            {
                // Only EddyCurrentSensor from CommonDeviceInterfaces.ComponentsDatabase and its
                // subclasses pass.
                return x => (x is CommonDeviceInterfaces.ComponentsDatabase.EddyCurrentSensor);
            }
        }
    }
}
