/*
 * Provides the setup page for the absolute bearing vibration channel part. It preselects the
 * database's default piezoelectric sensor and limits the selectable sensors to three types.
 */
namespace CommonProfileModule.ProfileZalmevan.Dual.AbsoluteBearingVibration
{
    using System;

    using CommonDeviceInterfaces.ComponentsDatabase;

    using global::CommonProfileModule.Profile.Dual;

    /// <summary>
    ///     ViewModel von ZalmevanAbsoluteBearingVibrationSingleChannelPart
    /// </summary>
    public class ZalmevanAbsoluteBearingVibrationSingleChannelSetupViewModel :
        AbstractVibrationSingleChannelSetupViewModel
    {
        public ZalmevanAbsoluteBearingVibrationSingleChannelSetupViewModel(AbstractVibrationSingleChannelPart part)
            : base(part)
        {
        }

        /// <summary>
        /// Assigns the same default sensor that the part's CreateSensorInput sets when a component
        /// database exists.
        /// </summary>
        protected override void SetPreselection()
        {
            //Profilepart hat richtigen Sensor noch nicht gesetzt
            SelectedSensor = _componentDatabase.DefaultComponent.DefaultPiezoElectricSensor;
        }

        /// <summary>
        /// A new delegate is returned on each get; it admits voltage-driven piezoelectric,
        /// piezoelectric and seismic sensors.
        /// </summary>
        protected override Func<SensorComponent, bool> SensorFilter
        {
            // Must match the filter in
            // ZalmevanAbsoluteBearingVibrationSingleChannelPart.CreateSensorInput.
            get { return (x => x is VoltageDrivenPiezoElectricSensor || x is PiezoElectricSensor || x is SeismicSensor); }
        }
    }
}
