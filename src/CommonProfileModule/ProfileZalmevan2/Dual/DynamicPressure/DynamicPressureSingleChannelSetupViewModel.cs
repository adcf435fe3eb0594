/*
 * Setup wizard page for the dynamic-pressure part: it preselects the component database's default
 * piezoelectric pressure sensor and limits the sensor choice to ICP, static pressure and mbar
 * voltage inputs.
 */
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
            // Like the part's own filter, the filter below accepts voltage inputs only where
            // either unit is mbar.
            SelectedSensor = _componentDatabase.DefaultComponent.DefaultPiezoElectricPressureSensor;
        }

        /// <summary>
        /// Keep this filter in step with DynamicPressureSingleChannelPart.CreateSensorInput, which
        /// applies the same three conditions.
        /// </summary>
        protected override Func<SensorComponent, bool> SensorFilter => x => x is PiezoElectricICPSensor || (x is VoltageInputComponent && (x.UnitId == "unit_mBar" || x.MeasuringUnitId == "unit_mBar")) || x is StaticPressureSensor;
    }
}
