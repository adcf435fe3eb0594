/*
 * Setup page for relative shaft vibration, preselecting the default static eddy-current sensor and
 * default converter and offering only eddy-current sensors.
 */
using CommonDAVFramework.Attributes;
using CommonDeviceInterfaces.ComponentsDatabase;
using System;
using WendyBaseInterface.WendyProfil;

namespace DixonProfileModule.ProfileDixon.Dual.RelativeShaftVibration
{
   public class RelativeShaftVibrationSingleChannelSetupViewModel : AbstractVibrationSingleChannelSetupViewModel
    {
        public RelativeShaftVibrationSingleChannelSetupViewModel(AbstractVibrationSingleChannelPart part) : base(part)
        {
        }

        protected override void SetPreselection()
        {
           // Sensor is set first, because its setter picks the evaluation.
           SelectedSensor = _componentDatabase.DefaultComponent.DefaultEddyCurrentSensorStatic;
            SelectedConverter = _componentDatabase.DefaultComponent.DefaultConverter;
        }

        protected override Func<SensorComponent, bool> SensorFilter => x => x is EddyCurrentSensor;
    }
}
