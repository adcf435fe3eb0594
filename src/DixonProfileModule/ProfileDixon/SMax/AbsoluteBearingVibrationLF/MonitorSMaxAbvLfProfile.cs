/*
 * Defines the low-frequency absolute-bearing-vibration SMax profile. It creates a two-input
 * measurement, builds both sensor inputs with the default piezoelectric sensor and Ex protection,
 * and limits which sensors each input offers. A stored configuration is recognized by the profile
 * name together with version 0.0 or 0.1, while the profile itself reports 0.1. When either input's
 * selected sensor changes to a seismic sensor, that input's mounting angle is reset from the
 * sensor's preferred direction. The public name constant and the static version check let the
 * factory match a configuration before any profile instance exists.
 */
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterfaces.ComponentsDatabase;
using DixonProfileModule.ProfileDixon.SensorHandling;

namespace DixonProfileModule.ProfileDixon.SMax.AbsoluteBearingVibrationLF
{
    [CommonDAVFramework.Attributes.I18NAttribute("TorvoZo")]
    public class MonitorSMaxAbvLfProfile : AbstractDixonSMaxProfile
    {
        public const string PROFILE_NAME = "VelneriaAbsoluteBearingVibrationSmaxLf";

        public const string PROFILE_VERSION = "0.0";

        public const string PROFILE_VERSION_0_1 = "0.1";

        protected override AbstractSMaxMeasurementViewModel CreateMeasurement(Interfaces.ISensorInputExt input1, Interfaces.ISensorInputExt input2)
        {
            return new SmaxAbvLfMeasurementViewModel(input1, input2);
        }

        public override string ProfileName { get { return PROFILE_NAME; } }

        public override string ProfileVersion
        {
            get
            {
                // Reports 0.1 even though 0.0 is also accepted as valid by
                // IsValidProfileVersionStatic.
                return PROFILE_VERSION_0_1;
            }
        }

        protected override bool IsValidProfileVersion(string version)
        {
            return IsValidProfileVersionStatic(version);
        }

        /// <summary>
        /// Exact, case-sensitive string comparison: "0.1" passes, while "0.10" or null returns
        /// false. Being static, it can check a config's version before a profile is created.
        /// </summary>
        public static bool IsValidProfileVersionStatic(string version)
        {
            return version == PROFILE_VERSION || version == PROFILE_VERSION_0_1;
        }

        /// <summary>
        /// Sensors offered on the lower (first) and the upper (second) input; a card that accepts
        /// more sensors overrides them.
        /// </summary>
        protected virtual System.Func<SensorComponent, bool> LowerInputLimitationsOverride =>
                x => x is VoltageDrivenPiezoElectricSensor || x is PiezoElectricSensor || (x is SeismicSensor && ((SeismicSensor)x).PreferredMountingDirection == MountingDirection.Vertical) || x is LowFreqSeismicSensor
                    || (x is LowFreqElectrodynamicSensor && ((LowFreqElectrodynamicSensor)x).PreferredMountingDirection == MountingDirection.Vertical) || (x.IsCustomComponent && x is CommonDeviceInterface.ComponentsDatabase.VoltageInputComponent);

        /// <summary>
        /// Holds the same predicate as the lower input: piezoelectric types, low-frequency seismic
        /// sensors, seismic and low-frequency electrodynamic sensors with a vertical preferred
        /// direction, and custom voltage-input components.
        /// </summary>
        protected virtual System.Func<SensorComponent, bool> UpperInputLimitationsOverride =>
                x => x is VoltageDrivenPiezoElectricSensor || x is PiezoElectricSensor || (x is SeismicSensor && ((SeismicSensor)x).PreferredMountingDirection == MountingDirection.Vertical) || x is LowFreqSeismicSensor
                    || (x is LowFreqElectrodynamicSensor && ((LowFreqElectrodynamicSensor)x).PreferredMountingDirection == MountingDirection.Vertical) || (x.IsCustomComponent && x is CommonDeviceInterface.ComponentsDatabase.VoltageInputComponent);

        protected override SensorInputViewModel CreateSensorInput1()
        {
            BypassAffectsCokViewModel bypassAffectsCokViewModel = new BypassAffectsCokViewModel(1, true);  // bypass decision is done in UI, not in profile.
            var sensorInput = new SensorInputViewModel(1, CommonDeviceInterface.Profile.ChannelEnum.ChannelComb, bypassAffectsCokViewModel,
                LowerInputLimitationsOverride)
            {
                SelectedSensor = _componentDatabase.DefaultComponent.DefaultPiezoElectricSensor,
                SelectedExProtection = _componentDatabase.DefaultComponent.DefaultExProtection
            };

            // SetOriginals is called once the defaults are assigned, and the handler is attached
            // only afterwards, so assigning the initial sensor does not pass through
            // SensorInput_PropertyChanged.
            sensorInput.SetOriginals();
            sensorInput.PropertyChanged += SensorInput_PropertyChanged;
            return sensorInput;
        }

        /// <summary>
        /// Needs the already created first input, which is handed to the second-sensor view model
        /// so the upper input is built with a reference to the lower one.
        /// </summary>
        protected override SensorInputViewModel CreateSensorInput2(SensorInputViewModel firstChannel)
        {
            BypassAffectsCokViewModel bypassAffectsCokViewModel = new BypassAffectsCokViewModel(2, true);  // bypass decision is done in UI, not in profile.
            var sensorInput = new SensorInputSecondSensorViewModel(2, CommonDeviceInterface.Profile.ChannelEnum.ChannelComb, bypassAffectsCokViewModel,
                UpperInputLimitationsOverride, firstChannel)
            {
                SelectedSensor = _componentDatabase.DefaultComponent.DefaultPiezoElectricSensor,
                SelectedExProtection = _componentDatabase.DefaultComponent.DefaultExProtection
            };

            sensorInput.SetOriginals();
            sensorInput.PropertyChanged += SensorInput_PropertyChanged;
            return sensorInput;
        }

        /// <summary>
        /// Shared handler for both inputs. It reacts only to SelectedSensor changes, and only when
        /// the new sensor is a SeismicSensor; any other sensor, or null, leaves MountingAngle
        /// unchanged. Example: selecting a seismic sensor whose preferred direction is horizontal
        /// sets the angle to 90.
        /// </summary>
        protected void SensorInput_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(SensorInputViewModel.SelectedSensor))
            {
                if (!(sender is SensorInputViewModel sensorInputViewModel)) return;
                if (sensorInputViewModel.SelectedSensor != null && sensorInputViewModel.SelectedSensor is SeismicSensor seismicSensor)
                {
                    switch (seismicSensor.PreferredMountingDirection)
                    {
                        case MountingDirection.Horizontal:
                            sensorInputViewModel.MountingAngle = 90;
                            break;
                        case MountingDirection.Vertical:
                            // Vertical and 45° mounting share the same 45 degree default.
                            sensorInputViewModel.MountingAngle = 45;
                            break;
                        case MountingDirection.Angle45Dec:
                            sensorInputViewModel.MountingAngle = 45;
                            break;
                        case MountingDirection.Omnidirectional:
                            sensorInputViewModel.MountingAngle = 0;
                            break;
                        // Any direction not listed here falls back to 0, the same as omnidirectional.
                        default:
                            sensorInputViewModel.MountingAngle = 0;
                            break;
                    }
                }
            }
        }

        protected override string GetReportProfileNames()
        {
            // The as cast yields null when the dictionary entry is not a string.
            return i18nManager.GetResourceDictionary("SharedDictionaries_Gobal")[("lblSMaxAbsoluteBearingVibrationLf")] as string;
        }

        protected override string GetReportProfileId()
        {
            return "lblRptProfile";
        }
    }
}
