/*
 * Defines the relative-shaft-vibration SMax profile and the MEF-exported factory that creates it.
 * The profile's two channels accept eddy-current sensors or custom voltage inputs, and each starts
 * with the default dynamic eddy-current sensor, converter and Ex protection. Unlike the
 * bearing-vibration profile, it attaches no sensor-change handler, so selecting a sensor does not
 * change the mounting angle here. The factory rebuilds a profile from a device config only when
 * the stored name and version match, keeps a localized list of four supported evaluations and
 * rebuilds that list when the culture changes.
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

namespace DixonProfileModule.ProfileDixon.SMax.RelativeShaftVibration
{
    /// <summary>
    /// Supplies the shaft-vibration measurement view model, the eddy-current channel setup, the
    /// version check and the report labels to the SMax base class.
    /// </summary>
    [I18N("DixonProfileModule")]
    public class MonitorSMaxRsvProfile: AbstractDixonSMaxProfile
    {
        /// <summary>
        /// The factory matches this name against the "Profile.Name" entry of a stored config.
        /// </summary>
        public const string PROFILE_NAME = "DixonRelativeShaftVibrationSmax";
        public const string PROFILE_VERSION = "0.0";
        public const string PROFILE_VERSION_0_1 = "0.1";

        protected override AbstractSMaxMeasurementViewModel CreateMeasurement(ISensorInputExt input1, ISensorInputExt input2)
        {
            return new SmaxRsvMeasurementViewModel((ISensorInputExt)input1, (ISensorInputExt)input2);
        }

        public override string ProfileName => PROFILE_NAME;
        /// <summary>
        /// New profiles report 0.1, but configs stored as 0.0 are still accepted when read.
        /// </summary>
        public override string ProfileVersion => PROFILE_VERSION_0_1;

        protected override bool IsValidProfileVersion(string version)
        {
            return IsValidProfileVersionStatic(version);
        }

        /// <summary>
        /// This check is static so the factory can validate a stored version before it creates an
        /// instance. Only "0.0" and "0.1" pass; null or any other string returns false.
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
            // The filter accepts any AbstractEddyCurrentSensor subtype, or a VoltageInputComponent
            // only when it is a custom component.
            SensorInputViewModel sensorInputViewModel = new SensorInputViewModel(1, ChannelEnum.ChannelComb, bypassAffectsCokViewModel, (Func<SensorComponent, bool>)(x => x is AbstractEddyCurrentSensor || (x.IsCustomComponent && x is VoltageInputComponent)));
            sensorInputViewModel.SelectedSensor = _componentDatabase.DefaultComponent.DefaultEddyCurrentSensorDynamic;
            // A converter is assigned as well as the sensor and Ex protection; the
            // bearing-vibration channels set no converter.
            sensorInputViewModel.SelectedConverter = _componentDatabase.DefaultComponent.DefaultConverter;
            sensorInputViewModel.SelectedExProtection = _componentDatabase.DefaultComponent.DefaultExProtection;
            // SetOriginals runs after all three defaults are assigned, so what it records includes
            // them.
            sensorInputViewModel.SetOriginals();
            return sensorInputViewModel;
        }

        protected override SensorInputViewModel CreateSensorInput2(SensorInputViewModel firstChannel)
        {
            BypassAffectsCokViewModel bypassAffectsCokViewModel = new BypassAffectsCokViewModel(2, true);
            // Same setup as channel 1, using the second-sensor view model, which also receives the
            // first channel.
            SensorInputSecondSensorViewModel sensorInputViewModel = new SensorInputSecondSensorViewModel(2, ChannelEnum.ChannelComb, bypassAffectsCokViewModel, (Func<SensorComponent, bool>)(x => x is AbstractEddyCurrentSensor || (x.IsCustomComponent && x is VoltageInputComponent)), firstChannel);
            sensorInputViewModel.SelectedSensor = _componentDatabase.DefaultComponent.DefaultEddyCurrentSensorDynamic;
            sensorInputViewModel.SelectedConverter = _componentDatabase.DefaultComponent.DefaultConverter;
            sensorInputViewModel.SelectedExProtection = _componentDatabase.DefaultComponent.DefaultExProtection;
            sensorInputViewModel.SetOriginals();
            return sensorInputViewModel;
        }

        protected override string GetReportProfileNames()
        {
            // The label is read from the shared dictionary. If the entry is missing or not a
            // string, the result is null.
            return (i18nManager.GetResourceDictionary("SharedDictionaries_Gobal")["lblSMaxRelativeShaftVibration"] as string);
        }

        protected override string GetReportProfileId()
        {
            return "lblRptProfile";
        }
    }

    /// <summary>
    /// Exported under both factory types, so imports of either one find it.
    /// </summary>
    [Export(typeof(AbstractConfigProfileFactory))]
    [Export(typeof(AbstractCombinedConfigProfileFactory))]
    public class MonitorSMaxRsvProfileFactory : AbstractCombinedConfigProfileFactory
    {
        [ImportingConstructor]
        public MonitorSMaxRsvProfileFactory(IEventAggregator eventAggregator) : base("DixonProfileModule", "lblSMaxRelativeShaftVibration")
        {
            // Rebuilds SupportedEvaluations on the UI thread after each culture change, so the
            // text follows the current language.
            eventAggregator.GetEvent<CurrentCultureChangedEvent>().Subscribe(OnCurrentCultureChanged, ThreadOption.UIThread);
            SetSupportedEvaluations();
        }

        private void OnCurrentCultureChanged(string culture)
        {
            SetSupportedEvaluations();
        }

        public override string ProfileName4Remoting => "Relative Shaft Vibration";

        public override uint ProfileVersionPriority => 4;

        /// <summary>
        /// Returns null unless the config is an AbstractWendyConfig with a BasisInfo block that
        /// contains both paths, names PROFILE_NAME and carries version "0.0" or "0.1". Because
        /// &amp;&amp; stops at the first failed condition, GetValue is only called once both paths
        /// are known to exist.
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
                    profileInfoBlock.GetValue<string>("Profile.Name") == MonitorSMaxRsvProfile.PROFILE_NAME &&
                    MonitorSMaxRsvProfile.IsValidProfileVersionStatic(profileInfoBlock.GetValue<string>("Profile.Version")))
                {
                    MonitorSMaxRsvProfile monitorSMaxRsvProfile = new MonitorSMaxRsvProfile();
                    // The new profile reads its settings from the whole config container.
                    monitorSMaxRsvProfile.ReadFromContainer(wendyConfig);
                    return monitorSMaxRsvProfile;
                }
            }
            return null;
        }

        /// <summary>
        /// Joins four localized labels (displacement and voltage input, each in 0P and PP form)
        /// with ", ". For example, "A", "B", "C" and "D" give "A, B, C, D, ", which the cut below
        /// turns into "A, B, C, D". A missing label concatenates as an empty string.
        /// </summary>
        public void SetSupportedEvaluations()
        {
            ResourceDictionary resourceDictionary = ServiceLocator.Current.GetInstance<Ii18nManager>().GetResourceDictionary(typeof(MonitorSMaxRsvProfile).Assembly.GetName().Name);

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
            // Drops the final ", ". The list always has four entries, so the string is long enough
            // to cut.
            eval = eval.Substring(0, eval.Length - 2);

            SupportedEvaluations = eval;
        }

        public override bool SupportsDevice(IDevice device)
        {
            // Accepts a device whose type matches either monitor card type. A null device passes a
            // null type on to the comparison.
            return (new DixonMonitorCardDeviceType()).DeviceTypeEqual(device?.DeviceType) || (new DixonMonitorCardHW8DeviceType()).DeviceTypeEqual(device?.DeviceType);
        }

        public override AbstractConfigProfile CreateNew()
        {
            var profile = new MonitorSMaxRsvProfile();
            return profile;
        }
    }
}
