/*
 * Defines the static tandem/cone profile for two combined channels. It reports one fixed profile
 * name and writes version "0.1", but it also accepts "0.0" when a stored version is checked. The
 * base class supplies two sensor inputs and their linearizations, and this profile turns them into
 * a TandemConeMeasurementViewModel. Each channel's static sensor input gets a sensor-type filter
 * and two limit checks. Those checks read MeasurementViewModel when they are evaluated, so the
 * measurement must already exist by then.
 */
using System.ComponentModel.Composition;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;

using DixonProfileModule.ProfileDixon.Linearization;
using WendyBaseInterface.WendyProfile;
using BsonParser;
using log4net;
using CommonDeviceInterface;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.ComponentsDatabase;
using DixonProfileModule.Interfaces;
using WendyProfileModule.Interfaces;

namespace DixonProfileModule.ProfileDixon.DistStatCombined.Cone
{
    [I18N("TorvoZo")]
    public class MonitorTandemConeProfile : AbstractStatCombinedProfile
    {
        /// <summary>
        /// The factory compares this name with the "Profile.Name" entry stored in a device config
        /// before it accepts that config as this profile.
        /// </summary>
        public const string PROFILE_NAME = "VelneriaTandemConeStatic";
        public const string PROFILE_VERSION = "0.0";
        public const string PROFILE_VERSION_0_1 = "0.1";

        protected override AbstractStatCombinedMeasurementViewModel CreateMeasurement(ISensorInputExt input1, ISensorInputExt input2, LinearizationViewModel linViewModel1, LinearizationViewModel linViewModel2)
        {
            return new TandemConeMeasurementViewModel(input1, input2, linViewModel1, linViewModel2);
        }

        public override string ProfileName
        {
            get { return PROFILE_NAME; }
        }

        public override string ProfileVersion
        {
            // New profiles always report "0.1". Older "0.0" configs stay readable because
            // IsValidProfileVersion also accepts that string.
            get { return PROFILE_VERSION_0_1; }
        }

        /// <summary>
        /// Uses exact string equality, so "0.1" passes while "0.10", " 0.1" or null return false.
        /// </summary>
        public static bool IsValidProfileVersion(string version)
        {
            return version == PROFILE_VERSION || version == PROFILE_VERSION_0_1;
        }

        /// <summary>
        /// Implementation of abstract methods
        /// </summary>
        protected override SensorInputViewModel CreateSensorInput(int channelNo)
        {
            // The static input is built with the combined channel. Its filter accepts only
            // eddy-current, inductive, LVDT and voltage-input components, and the two limit checks
            // are passed as lambdas that run later rather than here.
            BypassAffectsCokViewModel bypassAffectsCok = new BypassAffectsCokViewModel(channelNo, true);
            SensorInputStaticViewModel sensorInput = new SensorInputStaticViewModel(channelNo, ChannelEnum.ChannelComb, bypassAffectsCok, 
                x => x is AbstractEddyCurrentSensor || x is InductiveSensor || x is LVDTSensor || x is VoltageInputComponent,
                x => CheckLowerSensorLimit(x),
                x => CheckUpperSensorLimit(x))
            {
                SelectedConverter = _componentDatabase.DefaultComponent.DefaultConverter,
                SelectedExProtection = _componentDatabase.DefaultComponent.DefaultExProtection,
                SelectedSensor = _componentDatabase.DefaultComponent.DefaultEddyCurrentSensorDynamic
            };
            // Runs after the object initializer, so it sees the default converter, Ex protection
            // and sensor already assigned.
            sensorInput.SetOriginals();
            return sensorInput;
        }

        /// <summary>
        /// Returns false only when tandem measuring is active and the sensor is an
        /// EddyCurrentSensor. For example, an eddy-current sensor with tandem active gives false,
        /// and the same sensor with tandem inactive gives true.
        /// </summary>
        public bool CheckLowerSensorLimit(SensorComponent sensor)
        {
            if(MeasurementViewModel.IsTandemMeasuringActive)
            {
                if(sensor is EddyCurrentSensor)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Mirrors the lower check: with tandem measuring active, an inductive or LVDT sensor gives
        /// false. Any other sensor type, or any sensor when tandem is inactive, gives true.
        /// </summary>
        public bool CheckUpperSensorLimit(SensorComponent sensor)
        {
            if (MeasurementViewModel.IsTandemMeasuringActive)
            {
                if (sensor is InductiveSensor)
                {
                    return false;
                }
                if (sensor is LVDTSensor)
                {
                    return false;
                }
            }
            return true;
        }

        protected override string GetReportProfileNames()
        {
            // Read from the shared dictionary, not the "TorvoZo" one, so the report name follows
            // that dictionary's "lblTandemCone" entry.
            return i18nManager.GetResourceDictionary("SharedDictionaries_Gobal")["lblTandemCone"] as string;
        }

        /// <summary>
        /// Returns a fixed resource key rather than a localized text.
        /// </summary>
        protected override string GetReportProfileId()
        {
            return "lblRptProfile";
        }
    }
}
