/*
 * Setup page view model for the low-frequency absolute bearing vibration channel. Like the
 * standard absolute bearing setup, it preselects the default piezo-electric sensor. Its filter
 * also admits low-frequency seismic, IVP and low-frequency electrodynamic sensors.
 */
namespace DixonProfileModule.ProfileDixon.Dual.AbsoluteBearingVibrationLF
{
	using System;
	using CommonDeviceInterfaces.ComponentsDatabase;
	using global::DixonProfileModule.Interfaces;
	using WendyBaseInterface.WendyProfil;



	public class AbsoluteBearingVibrationLFSingleChannelSetupViewModel : AbstractVibrationSingleChannelSetupViewModel
    {
        public AbsoluteBearingVibrationLFSingleChannelSetupViewModel(AbstractVibrationSingleChannelPart part)
            : base(part)
        {
        }
        protected override void SetPreselection()
        {
            // Assumes the component database is set; no null check is done here.
            SelectedSensor = _componentDatabase.DefaultComponent.DefaultPiezoElectricSensor;
        }

        /// <summary>
        /// Each get returns a new predicate. A sensor passes when it is one of the six listed
        /// types, and because the checks use "is", subclasses of those types pass too.
        /// </summary>
        protected override Func<SensorComponent, bool> SensorFilter
        {
            get
            {
                // Filters sensor types shown on the setup page; custom voltage-input components
                // are not included here.
                return x => x is CommonDeviceInterfaces.ComponentsDatabase.VoltageDrivenPiezoElectricSensor || x is CommonDeviceInterfaces.ComponentsDatabase.PiezoElectricSensor 
                    || x is CommonDeviceInterfaces.ComponentsDatabase.SeismicSensor  || x is CommonDeviceInterfaces.ComponentsDatabase.LowFreqSeismicSensor 
                    || x is CommonDeviceInterfaces.ComponentsDatabase.IvpSensor || x is CommonDeviceInterfaces.ComponentsDatabase.LowFreqElectrodynamicSensor;
            }
        }
    }
}
