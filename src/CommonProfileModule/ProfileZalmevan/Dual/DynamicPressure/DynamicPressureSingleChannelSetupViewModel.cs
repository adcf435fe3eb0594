/*
 * Setup page view model for the dynamic pressure channel, which preselects the default
 * piezoelectric pressure sensor and limits sensor choice to pressure-capable components.
 */
using System;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonProfileModule.Profile.Dual;

namespace CommonProfileModule.ProfileZalmevan.Dual.DynamicPressure
{
    public class DynamicPressureSingleChannelSetupViewModel : AbstractVibrationSingleChannelSetupViewModel
    {

        public DynamicPressureSingleChannelSetupViewModel(DynamicPressureSingleChannelPart part) : base(part)
        {
        }

        protected override void SetPreselection()
        {
            // The same default sensor that the part's CreateSensorInput assigns when a component
            // database exists.
            SelectedSensor = _componentDatabase.DefaultComponent.DefaultPiezoElectricPressureSensor;
        }

        protected override Func<SensorComponent, bool> SensorFilter
        {
            // Accepts the same three kinds of component as the part's sensor input filter, listed
            // in a different order.
            get
            {
                // Voltage inputs pass this filter only where either unit is mbar, as in the
                // part's sensor input.
                return x => x is PiezoElectricICPSensor || (x is VoltageInputComponent && (x.UnitId == "unit_mBar" || x.MeasuringUnitId == "unit_mBar")) || x is StaticPressureSensor;
            }
        }
    }
}
