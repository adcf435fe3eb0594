/*
 * Defines the absolute-bearing-vibration SMax profile and the MEF-exported factory that creates
 * it. The profile builds two sensor input channels that accept piezoelectric sensors, 45° seismic
 * sensors and custom voltage inputs. Whenever a channel's selected sensor changes, it sets that
 * channel's mounting angle from the seismic sensor's preferred direction. The factory either
 * creates a blank profile or rebuilds one from a device config, but only when the config's profile
 * block names this profile with an accepted version. It also keeps a localized, comma-separated
 * list of supported evaluations and rebuilds it whenever the UI culture changes.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using DixonProfileModule.Common;
using DixonProfileModule.ProfileDixon.AcquisitionSetting;
using DixonProfileModule.Interfaces;
using CommonDAVFramework.Attributes;
using WendyBaseInterface.WendyProfile;
using DravaRia.AtgCommunication;
using WendyBaseInterface.Config;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonUIInterfaces.I18n;
using CommonServiceLocator;
using Prism.Events;
using CommonUIInterface.I18n;
using System.ComponentModel.Composition;
using DixonBaseInterface;
using System.ComponentModel;
using WendyMonitorModule;

namespace DixonProfileModule.ProfileDixon.SMax.AbsoluteBearingVibration
{
    /// <summary>
    /// Supplies the profile-specific parts to the SMax base class: the measurement view model, the
    /// two sensor channels, the version check and the report labels.
    /// </summary>
    [I18N("DixonProfileModule")]
    public class MonitorSMaxAbvProfile: AbstractDixonSMaxProfile
    {
        /// <summary>
        /// The factory compares this name with the "Profile.Name" entry of a stored config before
        /// it rebuilds a profile from it.
        /// </summary>
        public const string PROFILE_NAME = "DixonAbsoluteBearingVibrationSmax";
        public const string PROFILE_VERSION = "0.0";
        public const string PROFILE_VERSION_0_1 = "0.1";

        /// <summary>
        /// The base class passes in both channel inputs, and they go unchanged into the
        /// bearing-vibration measurement view model.
        /// </summary>
        protected override AbstractSMaxMeasurementViewModel CreateMeasurement(ISensorInputExt input1, ISensorInputExt input2)
        {
            return new SmaxAbvMeasurementViewModel((ISensorInputExt)input1, (ISensorInputExt)input2);
        }

        public override string ProfileName => PROFILE_NAME;

        /// <summary>
        /// New profiles report version 0.1, while IsValidProfileVersion still accepts 0.0 when an
        /// existing config is read.
        /// </summary>
        public override string ProfileVersion => PROFILE_VERSION_0_1;

        protected override bool IsValidProfileVersion(string version)
        {
            return IsValidProfileVersionStatic(version);
        }

        /// <summary>
        /// This check is static so the factory can validate a stored version string before it
        /// creates any profile instance. Only the exact strings "0.0" and "0.1" pass; null, an
        /// empty string or "0.2" all return false.
        /// </summary>
        public static bool IsValidProfileVersionStatic(string version)
        {
            if (version == PROFILE_VERSION || version == PROFILE_VERSION_0_1)
                return true;

            return false;
        }

        protected override SensorInputViewModel CreateSensorInput1()
        {
            // Both channels use the same sensor filter. It accepts any piezoelectric or
            // voltage-driven piezoelectric sensor, a seismic sensor only when its preferred
            // mounting direction is Angle45Dec, and a voltage input component only if it is
            // custom.
            BypassAffectsCokViewModel bypassAffectsCokViewModel = new BypassAffectsCokViewModel(1, true);
            SensorInputViewModel sensorInputViewModel = new SensorInputViewModel(1, ChannelEnum.ChannelComb, bypassAffectsCokViewModel,
                (Func<SensorComponent, bool>)(x => x is VoltageDrivenPiezoElectricSensor || x is PiezoElectricSensor ||
                (x is SeismicSensor && ((SeismicSensor)x).PreferredMountingDirection == MountingDirection.Angle45Dec) || (x.IsCustomComponent && x is VoltageInputComponent)));
            // Defaults are assigned before SetOriginals, so whatever SetOriginals records already
            // includes them.
            sensorInputViewModel.SelectedSensor = _componentDatabase.DefaultComponent.DefaultPiezoElectricSensor;
            sensorInputViewModel.SelectedExProtection = _componentDatabase.DefaultComponent.DefaultExProtection;
            sensorInputViewModel.SetOriginals();
            // The handler is attached after the default sensor is assigned, so that first
            // assignment does not trigger a mounting-angle update through this handler.
            sensorInputViewModel.PropertyChanged += SensorInput_PropertyChanged;
            return sensorInputViewModel;
        }

        protected override SensorInputViewModel CreateSensorInput2(SensorInputViewModel firstChannel)
        {
            // This is the same setup as channel 1, but it uses the second-sensor view model, which
            // also receives the first channel.
            BypassAffectsCokViewModel bypassAffectsCokViewModel = new BypassAffectsCokViewModel(2, true);
            SensorInputSecondSensorViewModel sensorInputViewModel = new SensorInputSecondSensorViewModel(2, ChannelEnum.ChannelComb, bypassAffectsCokViewModel,
                (Func<SensorComponent, bool>)(x => x is VoltageDrivenPiezoElectricSensor || x is PiezoElectricSensor ||
                (x is SeismicSensor && ((SeismicSensor)x).PreferredMountingDirection == MountingDirection.Angle45Dec) ||
                (x.IsCustomComponent && x is VoltageInputComponent)), firstChannel);
            sensorInputViewModel.SelectedSensor = _componentDatabase.DefaultComponent.DefaultPiezoElectricSensor;
            sensorInputViewModel.SelectedExProtection = _componentDatabase.DefaultComponent.DefaultExProtection;
            sensorInputViewModel.SetOriginals();
            sensorInputViewModel.PropertyChanged += SensorInput_PropertyChanged;
            return sensorInputViewModel;
        }
        /// <summary>
        /// Shared by both channels. It reacts only to the "SelectedSensor" property, and the sender
        /// tells it which channel to update. If the sender is not a SensorInputViewModel, or the
        /// new sensor is null or not seismic, the mounting angle is left as it was.
        /// </summary>
        protected void SensorInput_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedSensor")
            {
                var sensorInput = sender as SensorInputViewModel;
                if (sensorInput == null)
                    return;

                if (sensorInput.SelectedSensor != null 
                    && sensorInput.SelectedSensor is SeismicSensor)
                {
                    // Mapping from direction to angle: Horizontal gives 90, Angle45Dec and
                    // Omnidirectional both give 45, and Vertical or any other value gives 0. For
                    // example, picking a seismic sensor whose preferred direction is Horizontal
                    // sets MountingAngle to 90.
                    switch ((sensorInput.SelectedSensor as SeismicSensor).PreferredMountingDirection)
                    {
                        case MountingDirection.Horizontal:
                            sensorInput.MountingAngle = 90;
                            break;
                        case MountingDirection.Angle45Dec:
                            sensorInput.MountingAngle = 45;
                            break;
                        case MountingDirection.Omnidirectional:
                            sensorInput.MountingAngle = 45;
                            break;
                        case MountingDirection.Vertical:
                            sensorInput.MountingAngle = 0;
                            break;
                        default:
                            sensorInput.MountingAngle = 0;
                            break;
                    }
                }
            }
        }

        protected override string GetReportProfileNames()
        {
            // The report name comes from the shared dictionary rather than from the module's own.
            // If the entry is missing or is not a string, the "as" cast yields null.
            return (i18nManager.GetResourceDictionary("SharedDictionaries_Gobal")["lblSMaxAbsoluteBearingVibration"] as string);
        }

        protected override string GetReportProfileId()
        {
            return "lblRptProfile";
        }
    }

    /// <summary>
    /// The factory is exported under both the plain and the combined factory type, so imports of
    /// either type can discover it.
    /// </summary>
    [Export(typeof(AbstractConfigProfileFactory))]
    [Export(typeof(AbstractCombinedConfigProfileFactory))]
    public class MonitorSMaxAbvProfileFactory : AbstractCombinedConfigProfileFactory
    {
        [ImportingConstructor]
        public MonitorSMaxAbvProfileFactory(IEventAggregator eventAggregator) : base("DixonProfileModule", "lblSMaxAbsoluteBearingVibration")
        {
            // The handler runs on the UI thread, so the supported-evaluations text is rebuilt in
            // the new language after each culture change.
            eventAggregator.GetEvent<CurrentCultureChangedEvent>().Subscribe(OnCurrentCultureChanged, ThreadOption.UIThread);
            // Fills SupportedEvaluations once at construction, so the list is available before any
            // culture change happens.
            SetSupportedEvaluations();
        }

        private void OnCurrentCultureChanged(string culture)
        {
            SetSupportedEvaluations();
        }

        public override string ProfileName4Remoting => "Absolute Bearing Vibration";

        public override uint ProfileVersionPriority => 4;

        /// <summary>
        /// Returns null unless the config is an AbstractWendyConfig whose BasisInfo block contains
        /// both "Profile.Name" and "Profile.Version", the name equals PROFILE_NAME and the version
        /// is accepted. A null result tells the caller this factory does not handle the config.
        /// </summary>
        public override AbstractConfigProfile CreateFromConfig(IDeviceConfig config)
        {
            AbstractWendyConfig wendyConfig = config as AbstractWendyConfig;
            if (wendyConfig!=null)
            {
                BasisInfo profileInfoBlock = wendyConfig.ConfigContainer.GetBlock<BasisInfo>(10, 1);
                // The PathExist checks run before the GetValue reads, and && stops at the first
                // failed condition.
                if (profileInfoBlock != null &&
                    profileInfoBlock.PathExist("Profile.Name") &&
                    profileInfoBlock.PathExist("Profile.Version") &&
                    profileInfoBlock.GetValue<string>("Profile.Name") == MonitorSMaxAbvProfile.PROFILE_NAME &&
                    MonitorSMaxAbvProfile.IsValidProfileVersionStatic(profileInfoBlock.GetValue<string>("Profile.Version")))
                {
                    MonitorSMaxAbvProfile monitorSMaxAbvProfile = new MonitorSMaxAbvProfile();
                    // The new instance is filled from the whole config container, not only from
                    // the profile block.
                    monitorSMaxAbvProfile.ReadFromContainer(wendyConfig);
                    return monitorSMaxAbvProfile;
                }
            }
            return null;
        }

        /// <summary>
        /// Looks up eight localized labels from this assembly's resource dictionary and joins them
        /// with ", ". For example, labels "A" and "B" first become "A, B, " and then, after the
        /// last two characters are cut, "A, B". A missing label turns into null, which concatenates
        /// as an empty string and so leaves a bare ", " segment.
        /// </summary>
        public void SetSupportedEvaluations()
        {
            ResourceDictionary resourceDictionary = ServiceLocator.Current.GetInstance<Ii18nManager>().GetResourceDictionary(typeof(MonitorSMaxAbvProfile).Assembly.GetName().Name);

            List<string> evaluations = new List<string>();

            evaluations.Add(resourceDictionary["lblSmaxAcceleration0P"] as string);
            evaluations.Add(resourceDictionary["lblSmaxAccelerationPP"] as string);
            evaluations.Add(resourceDictionary["lblSmaxVelocity0P"] as string);
            evaluations.Add(resourceDictionary["lblSmaxVelocityPP"] as string);
            evaluations.Add(resourceDictionary["lblSmaxDisplacement0P"] as string);
            evaluations.Add(resourceDictionary["lblSmaxDisplacementPP"] as string);
            evaluations.Add(resourceDictionary["lblSmaxVoltageInput0P"] as string);
            evaluations.Add(resourceDictionary["lblSmaxVoltageInputPP"] as string);

            string eval = "";
            foreach (string e in evaluations)
            {
                eval += e + ", ";
            }
            // Removes the trailing ", " added after the last label. The list is never empty, so
            // the string always has at least those two characters.
            eval = eval.Substring(0, eval.Length - 2);

            SupportedEvaluations = eval;
        }

        public override bool SupportsDevice(IDevice device)
        {
            // The device is accepted if its type matches either monitor card type. When the device
            // itself is null, null is passed on as the type to compare.
            return (new DixonMonitorCardDeviceType()).DeviceTypeEqual(device?.DeviceType) || (new DixonMonitorCardHW8DeviceType()).DeviceTypeEqual(device?.DeviceType);
        }

        /// <summary>
        /// Creates a profile with only the defaults set up by its construction. No config is read.
        /// </summary>
        public override AbstractConfigProfile CreateNew()
        {
            var profile = new MonitorSMaxAbvProfile();
            return profile;
        }
    }
}
