/*
 * Setup viewmodel for a dynamic pressure channel: preselects the database's default piezoelectric
 * pressure sensor and offers only ICP or voltage input components.
 */
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterfaces.ComponentsDatabase;
using DixonProfileModule.Interfaces;
using System;

namespace DixonProfileModule.ProfileDixon.Dual.DynamicPressure
{
    public class DynamicPressureSingleChannelSetupViewModel : AbstractVibrationSingleChannelSetupViewModel
    {
        public DynamicPressureSingleChannelSetupViewModel(DynamicPressureSingleChannelPart part) : base(part)
        {

        }

        protected override void SetPreselection()
        {
            SelectedSensor = _componentDatabase.DefaultComponent.DefaultPiezoElectricPressureSensor;
        }

        /// <summary>
        /// A component passes if it is either type.
        /// </summary>
        protected override Func<SensorComponent, bool> SensorFilter { get => x => (x is PiezoElectricICPSensor) || (x is VoltageInputComponent); }
    }
}
