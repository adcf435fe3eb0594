using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonProfileModule.Profile.Dual;
using System;

namespace CommonProfileModule.ProfileZalmevan2.Dual.DynamicPressure
{
    public class DynamicPressureSingleChannelSetupViewModel : AbstractVibrationSingleChannelSetupViewModel
    {
        public DynamicPressureSingleChannelSetupViewModel(DynamicPressureSingleChannelPart part)
            : base(part)
        {
        }

        protected override void SetPreselection()
        {
            // Unlike the part's own filter, this filter accepts any voltage input, with no mbar
            // check.
            SelectedSensor = _componentDatabase.DefaultComponent.DefaultPiezoElectricPressureSensor;
        }

        protected override Func<SensorComponent, bool> SensorFilter => x => x is PiezoElectricICPSensor || x is VoltageInputComponent || x is StaticPressureSensor;
    }
}
