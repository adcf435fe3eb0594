/*
 * Defines the low-frequency relative-shaft-vibration SMax profile and its MEF-exported factory.
 * Its sensor setup, version rules, evaluation list and device check match the standard
 * shaft-vibration profile. It differs in its stored profile name, its report and factory label,
 * and the low-frequency measurement view model it creates. The factory turns a device config into
 * this profile only when the stored name is PROFILE_NAME and the version is accepted. It rebuilds
 * its localized evaluation list whenever the culture changes.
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
using DixonBaseInterface;
using Prism.Events;
using CommonUIInterface.I18n;
using System.ComponentModel.Composition;
using System.Reflection;
using WendyMonitorModule;

namespace DixonProfileModule.ProfileDixon.SMax.RelativeShaftVibrationLF
{
    /// <summary>
    /// Uses the eddy-current channel setup and plugs in the low-frequency measurement view model
    /// and labels.
    /// </summary>
    [I18N("DixonProfileModule")]
    public class MonitorSMaxRsvLfProfile : AbstractDixonSMaxProfile
    {
        /// <summary>
        /// This name differs from the standard shaft-vibration profile only by its suffix. That
        /// suffix lets a stored config be matched to exactly one of the two factories.
        /// </summary>
        public const string PROFILE_NAME = "DixonRelativeShaftVibrationSmaxLf";
        public const string PROFILE_VERSION = "0.0";
        public const string PROFILE_VERSION_0_1 = "0.1";

        protected override AbstractSMaxMeasurementViewModel CreateMeasurement(ISensorInputExt input1, ISensorInputExt input2)
        {
            // The measurement view model is what makes this profile low frequency, through its
            // flag, time windows and speed limits.
            return new SmaxRsvLfMeasurementViewModel((ISensorInputExt)input1, (ISensorInputExt)input2);
        }
        protected override bool IsValidProfileVersion(string version)
        {
            return IsValidProfileVersionStatic(version);
        }

        /// <summary>
        /// Static so the factory can check a stored version before it creates any instance. Only
        /// "0.0" and "0.1" return true.
        /// </summary>
        public static bool IsValidProfileVersionStatic(string version)
        {
            if (version == PROFILE_VERSION || version == PROFILE_VERSION_0_1)
                return true;

            return false;
        }

        protected override SensorInputViewModel CreateSensorInput1()
        {
            BypassAffectsCokViewModel bypassAffectsCokViewModel = new BypassAffectsCokViewModel(1, true);
            // The filter accepts eddy-current sensors of any subtype, plus voltage input
            // components that are custom.
            SensorInputViewModel sensorInputViewModel = new SensorInputViewModel(1, ChannelEnum.ChannelComb, bypassAffectsCokViewModel, (Func<SensorComponent, bool>)(x => x is AbstractEddyCurrentSensor || (x.IsCustomComponent && x is VoltageInputComponent)));
            sensorInputViewModel.SelectedSensor = _componentDatabase.DefaultComponent.DefaultEddyCurrentSensorDynamic;
            sensorInputViewModel.SelectedConverter = _componentDatabase.DefaultComponent.DefaultConverter;
            sensorInputViewModel.SelectedExProtection = _componentDatabase.DefaultComponent.DefaultExProtection;
            // SetOriginals runs after the sensor, converter and Ex protection defaults are set, so
            // it captures all three.
            sensorInputViewModel.SetOriginals();
            return sensorInputViewModel;
        }

        protected override SensorInputViewModel CreateSensorInput2(SensorInputViewModel firstChannel)
        {
            BypassAffectsCokViewModel bypassAffectsCokViewModel = new BypassAffectsCokViewModel(2, true);
            // Same setup as channel 1, but it uses the second-sensor view model, which is linked
            // to the first channel.
            SensorInputSecondSensorViewModel sensorInputViewModel = new SensorInputSecondSensorViewModel(2, ChannelEnum.ChannelComb, bypassAffectsCokViewModel, (Func<SensorComponent, bool>)(x => x is AbstractEddyCurrentSensor || (x.IsCustomComponent && x is VoltageInputComponent)), firstChannel);
            sensorInputViewModel.SelectedSensor = _componentDatabase.DefaultComponent.DefaultEddyCurrentSensorDynamic;
            sensorInputViewModel.SelectedConverter = _componentDatabase.DefaultComponent.DefaultConverter;
            sensorInputViewModel.SelectedExProtection = _componentDatabase.DefaultComponent.DefaultExProtection;
            sensorInputViewModel.SetOriginals();
            return sensorInputViewModel;
        }

        protected override string GetReportProfileNames()
        {
            // This is the low-frequency label from the shared dictionary; if the entry is missing
            // or not a string, the result is null.
            return (i18nManager.GetResourceDictionary("SharedDictionaries_Gobal")["lblSMaxRelativeShaftVibrationLf"] as string);
        }

        protected override string GetReportProfileId()
        {
            return "lblRptProfile";
        }
        public override string ProfileName => PROFILE_NAME;

        /// <summary>
        /// Reports 0.1 for new profiles, while version 0.0 configs are still accepted when read.
        /// </summary>
        public override string ProfileVersion => PROFILE_VERSION_0_1;
    }

    /// <summary>
    /// Exported under both factory types so that imports of either one find it.
    /// </summary>
    [Export(typeof(AbstractConfigProfileFactory))]
    [Export(typeof(AbstractCombinedConfigProfileFactory))]
    public class MonitorSMaxRsvLfProfileFactory : AbstractCombinedConfigProfileFactory
    {
        [ImportingConstructor]
        public MonitorSMaxRsvLfProfileFactory(IEventAggregator eventAggregator) : base("DixonProfileModule", "lblSMaxRelativeShaftVibrationLf")
        {
            // Subscribes so that the supported-evaluations text is rebuilt on the UI thread
            // whenever the culture changes.
            eventAggregator.GetEvent<CurrentCultureChangedEvent>().Subscribe(OnCurrentCultureChanged, ThreadOption.UIThread);
            SetSupportedEvaluations();
        }

        private void OnCurrentCultureChanged(string culture)
        {
            SetSupportedEvaluations();
        }

        public override string ProfileName4Remoting => "Relative Shaft Vibration - low frequency";

        public override uint ProfileVersionPriority => 4;

        /// <summary>
        /// Returns null unless the config is an AbstractWendyConfig whose BasisInfo block has both
        /// paths, carries exactly this profile's name and holds an accepted version. A config saved
        /// by the standard shaft-vibration profile fails the name check here.
        /// </summary>
        public override AbstractConfigProfile CreateFromConfig(IDeviceConfig config)
        {
            AbstractWendyConfig wendyConfig = config as AbstractWendyConfig;
            if (wendyConfig != null)
            {
                BasisInfo profileInfoBlock = wendyConfig.ConfigContainer.GetBlock<BasisInfo>(10, 1);
                if (profileInfoBlock != null &&
                    profileInfoBlock.PathExist("Profile.Name") &&
                    profileInfoBlock.PathExist("Profile.Version") &&
                    profileInfoBlock.GetValue<string>("Profile.Name") == MonitorSMaxRsvLfProfile.PROFILE_NAME &&
                    MonitorSMaxRsvLfProfile.IsValidProfileVersionStatic(profileInfoBlock.GetValue<string>("Profile.Version")))
                {
                    MonitorSMaxRsvLfProfile monitorSMaxRsvProfile = new MonitorSMaxRsvLfProfile();
                    // The profile is filled from the whole config container after construction.
                    monitorSMaxRsvProfile.ReadFromContainer(wendyConfig);
                    return monitorSMaxRsvProfile;
                }
            }
            return null;
        }

        /// <summary>
        /// Builds the same four-label list as the standard shaft-vibration factory, joined with ",
        /// ". For example, labels "A", "B", "C" and "D" become "A, B, C, D" once the trailing
        /// separator is cut.
        /// </summary>
        public void SetSupportedEvaluations()
        {
            ResourceDictionary resourceDictionary = ServiceLocator.Current.GetInstance<Ii18nManager>().GetResourceDictionary(typeof(MonitorSMaxRsvLfProfile).Assembly.GetName().Name);

            List<string> evaluations = new List<string>();

            evaluations.Add(resourceDictionary["lblSmaxDisplacement0P"] as string);
            evaluations.Add(resourceDictionary["lblSmaxDisplacementPP"] as string);
            evaluations.Add(resourceDictionary["lblSmaxVoltageInput0P"] as string);
            evaluations.Add(resourceDictionary["lblSmaxVoltageInputPP"] as string);

            string eval = "";
            foreach (string e in evaluations)
            {
                eval += e + ", ";
            }
            // Removes the ", " left after the last label. With four entries, the string is always
            // long enough.
            eval = eval.Substring(0, eval.Length - 2);

            SupportedEvaluations = eval;
        }

        public override bool SupportsDevice(IDevice device)
        {
            // The device is accepted if its type equals either monitor card type; a null device
            // passes a null type on.
            return (new DixonMonitorCardDeviceType()).DeviceTypeEqual(device?.DeviceType) || (new DixonMonitorCardHW8DeviceType()).DeviceTypeEqual(device?.DeviceType);
        }

        /// <summary>
        /// Creates a profile with default channels and reads no config.
        /// </summary>
        public override AbstractConfigProfile CreateNew()
        {
            var profile = new MonitorSMaxRsvLfProfile();
            return profile;
        }

    }
}
