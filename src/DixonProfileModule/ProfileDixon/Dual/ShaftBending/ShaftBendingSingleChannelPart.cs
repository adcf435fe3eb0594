/*
 * Implements shaft-bending measurement for one channel as a profile part, a MEF-exported factory
 * and a setup view model. The part uses the same container protocol as the dynamic-pressure part,
 * with its own part name and an input filter for eddy-current sensors or custom voltage-input
 * components. The factory creates parts and accepts either of two monitor card device types. It
 * also recognises a config container whose stored name and version match this part. It keeps a
 * localized list of supported evaluations and rebuilds it whenever the UI culture changes. The
 * setup view model preselects a static eddy-current sensor with the default converter.
 */
using CommonDeviceInterface.Profile;
using Prism.Events;
using System.Collections.Generic;
using System;
using DravaRia.AtgCommunication;
using WendyProfileModule.Interfaces;
using CommonDeviceInterfaces.ComponentsDatabase;
using System.Linq;
using CommonDeviceInterface.ComponentsDatabase;
using WendyMonitorModule;
using DixonProfileModule.Common;
using CommonDeviceInterfaces;
using CommonUIInterface.Wizard;
using WendyProfileModule;
using WendyBaseInterface.WendyProfil;
using DixonProfileModule.ProfileDixon.AcquisitionSetting;
using DixonBaseInterface;
using CommonDeviceInterfaces.Device;
using WendyBaseInterface;
using DixonProfileModule.Interfaces;
using BsonParser;
using WendyBaseInterface.WendyProfile;
using System.ComponentModel.Composition;
using System.Windows;
using CommonUIInterface.I18n;
using CommonUIInterfaces.I18n;
using CommonServiceLocator;
using System.Security.Cryptography.X509Certificates;

namespace DixonProfileModule.ProfileDixon.Dual.ShaftBending
{
    public class ShaftBendingSingleChannelPart : AbstractVibrationOpModeSingleChannelPart
    {
        public const string PROFILE_PART_NAME = "DixonShaftBending";
        public const string PROFILE_PART_VERSION = "0.0";
        public const string PROFILE_PART_VERSION_0_1 = "0.1";

        private AbstractConfigProfile _profile;

        public ShaftBendingSingleChannelPart(byte channelNo, AbstractDigitalInViewModel _feederDI, IBasicOperationModeSettings _basicFeeder)
           : base(channelNo, _feederDI, _basicFeeder)
        {
            // Sub view models are created from the two feeders once the base constructor has
            // finished.
            InitSubviewmodels(_feederDI, _basicFeeder);
        }

        protected override string ProfilePartName
        {
            get { return PROFILE_PART_NAME; }
        }

        protected override string ProfilePartVersion
        {
            // The written version is always 0.1; reading also accepts 0.0.
            get { return PROFILE_PART_VERSION_0_1; }
        }
        public static bool IsValidProfileVersion(string version)
        {
            // Exact match against the two version strings; null or anything else returns false.
            // The factory's FitsToConfig relies on this same check.
            if (version == PROFILE_PART_VERSION || version == PROFILE_PART_VERSION_0_1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        protected override SensorInputViewModel CreateSensorInput()
        {
            BypassAffectsCokViewModel bypassAffectsCok = new BypassAffectsCokViewModel(ChannelNo);
            // Eddy-current sensors pass unconditionally; voltage-input components pass only when
            // they are custom components.
            SensorInputViewModel sensorInput = new SensorInputViewModel(ChannelNo, (ChannelEnum) ChannelNo, bypassAffectsCok, x => x is AbstractEddyCurrentSensor || (x.IsCustomComponent && x is VoltageInputComponent));

            // Set Defaults
            if (_componentDatabase != null)
            {
                // Defaults apply only when a component database is available, and here a converter
                // is preselected as well. SetOriginals runs after all three assignments, so it
                // captures them.
                sensorInput.SelectedSensor = _componentDatabase.DefaultComponent.DefaultEddyCurrentSensorStatic;
                sensorInput.SelectedConverter = _componentDatabase.DefaultComponent.DefaultConverter;
                sensorInput.SelectedExProtection = _componentDatabase.DefaultComponent.DefaultExProtection;
                sensorInput.SetOriginals();
            }

            return sensorInput;
        }



        protected override AbstractVibrationMeasurementViewModel CreateMeasurement(ISensorInputExt sensorInput)
        {
            return new ShaftBendingMeasurementViewModel(this, sensorInput, ChannelNo);
        }

        protected override IWizardSubPage CreateSetupSubPage()
        {
            return new ShaftBendingSingleChannelSetupViewModel(this);
        }

        // Write Basic Information to Config-Container (BasisInfo := Localization, Name, Version)
        protected override void WritePartMetaDataToContainer(AtgContainer configContainer)
        {
            BasisInfo baseInfo = configContainer.GetBlock<BasisInfo>(_ba_BasisInfo);
            String profileNamePath = AbstractSingleChannelPartFactory.GetProfilePartNamePath(ChannelNo);
            String profileVersionPath = AbstractSingleChannelPartFactory.GetProfilePartVersionPath(ChannelNo);
            baseInfo.SetValue(profileNamePath, ProfilePartName);
            baseInfo.SetValue(profileVersionPath, ProfilePartVersion);

            // write status meta data
            var statusMetaData = ProfileHelper.GetStatusMetaData(configContainer);
            
            // Channels 1 and 2 each mark their own profile id entry with 1. Other channel numbers
            // set nothing, but the metadata is still written back.
            if (ChannelNo == 1)
            {     
                statusMetaData.SetElement("Data.General.ProfileId1.C", (ushort)1);
            }
            else if (ChannelNo == 2)
            {
                statusMetaData.SetElement("Data.General.ProfileId2.C", (ushort)1);
            }

            ProfileHelper.SetStatusMetaData(configContainer, statusMetaData);
        }
        // Read Basic Information from Config-Container (BasisInfo := Localization, Name, Version)
        protected override void ReadPartMetaDataFromContainer(AtgContainer configContainer)
        {
            BasisInfo baseInfo = configContainer.GetBlock<BasisInfo>(_ba_BasisInfo);
            String profileNamePath = AbstractSingleChannelPartFactory.GetProfilePartNamePath(ChannelNo);
            String profileVersionPath = AbstractSingleChannelPartFactory.GetProfilePartVersionPath(ChannelNo);

            // When ProfileHelper reports inactive, the method returns before the name and version
            // are checked, so it throws nothing in that case.
            if(ProfileHelper.checkInactive()) return;

            // A mismatched name or an unaccepted version throws ProfileConstandException, which
            // stops ReadFromContainer before any sub view model reads.
            if (baseInfo.GetValue<String>(profileNamePath) != ProfilePartName) throw new ProfileConstandException("ProfileName");
            if (!IsValidProfileVersion(baseInfo.GetValue<String>(profileVersionPath))) throw new ProfileConstandException("ProfileVersion");
        }

        public override void WriteToContainer(AtgContainer configContainer)
        {
            WritePartMetaDataToContainer(configContainer);
            SensorInput.WriteToContainer(configContainer);

            List<AbstractScalarSource> scalarSources = new List<AbstractScalarSource>();
            scalarSources.Add(_analogOutputViewModel.SelectedSource);
            // The analog output's selected source reaches the simulation manager before the
            // measurement view model writes its data.
            MeasurementViewModel.SimManager.SetSelectedSources(scalarSources);
            MeasurementViewModel.WriteToContainer(configContainer);
            DigitalOutputViewModel.WriteToContainer(configContainer);
            AnalogOutput.WriteToContainer(configContainer);
        }

        public override void ReadFromContainer(AtgContainer configContainer)
        {
            // Reads the sub view models in the same order as WriteToContainer, after the metadata
            // has been validated.
            ReadPartMetaDataFromContainer(configContainer);
            SensorInput.ReadFromContainer(configContainer);
            MeasurementViewModel.ReadFromContainer(configContainer);
            DigitalOutputViewModel.ReadFromContainer(configContainer);
            AnalogOutput.ReadFromContainer(configContainer);
        }

        protected override IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            List<ProfileConfigGroup> configGroups = new List<ProfileConfigGroup>();

            // Config groups are ordered sensor input, measurement, analog output, then digital
            // output.
            configGroups.AddRange(SensorInput.ConfigGroups);
            configGroups.AddRange(MeasurementViewModel.ConfigGroups);
            configGroups.AddRange(AnalogOutput.ConfigGroups);
            configGroups.AddRange(DigitalOutputViewModel.ConfigGroups);

            return configGroups;
        }

        public override string MeasurementKey => "lblShaftBending";

        public override AbstractConfigProfile Profile
        {
            get { return _profile; }
            set
            {
                // The setter pushes the same profile to all four sub view models; the getter only
                // returns the stored field.
                _profile = value;
                SensorInput.Profile = value;
                MeasurementViewModel.Profile = value;
                DigitalOutputViewModel.Profile = value;
                AnalogOutput.Profile = value;
            }
        }
    }

    /// <summary>
    /// Exported under the common factory base type so that MEF composition can discover it.
    /// </summary>
    [Export(typeof(AbstractCommonSingleChannelPartFactory))]
    public class ShaftBendingSingleChannelPartFactory : AbstractVibrationSingleChannelPartFactory
    {
        [ImportingConstructor]
        public ShaftBendingSingleChannelPartFactory(IEventAggregator eventAggregator)
            : base("DixonProfileModule", "lblShaftBending", ShaftBendingSingleChannelPart.PROFILE_PART_NAME,
                   ShaftBendingSingleChannelPart.PROFILE_PART_VERSION_0_1)
        {
            // The handler runs on the UI thread. The list is also built once right away, so
            // SupportedEvaluations is set before any culture change occurs.
            eventAggregator.GetEvent<CurrentCultureChangedEvent>().Subscribe(OnCurrentCultureChanged, ThreadOption.UIThread);
            SetSupportedEvaluations();
        }

        private void OnCurrentCultureChanged(string culture)
        {
            SetSupportedEvaluations();
        }

        public override AbstractCommonSingleChannelPart Create(byte channelNo, AbstractDigitalInViewModel _feederDi, IBasicOperationModeSettings _basicFeeder)
        {
            return new ShaftBendingSingleChannelPart(channelNo, _feederDi, _basicFeeder);
        }

        /// <summary>
        /// Returns true for either monitor card device type. A null device passes null to both
        /// comparisons rather than throwing here.
        /// </summary>
        public override bool SupportsDevice(IWendyDevice device)
        {
            return new DixonMonitorCardDeviceType().DeviceTypeEqual(device?.DeviceType)
                || new DixonMonitorCardHW8DeviceType().DeviceTypeEqual(device?.DeviceType);
        }

        public void SetSupportedEvaluations()
        {
            // Looks up six labels by key: displacement and voltage input, each in 0-P, P-P and
            // RMS. A missing key yields null through "as", and that null concatenates as an empty
            // entry.
            var resourceDictionary = ServiceLocator.Current.GetInstance<Ii18nManager>().GetResourceDictionary("DixonProfileModule");
            var supportedEvals = new List<string>();
            supportedEvals.Add(resourceDictionary["lblDisplacement0P"] as string);
            supportedEvals.Add(resourceDictionary["lblDisplacementPP"] as string);
            supportedEvals.Add(resourceDictionary["lblDisplacementRMS"] as string);
            supportedEvals.Add(resourceDictionary["lblVoltageInput0P"] as string);
            supportedEvals.Add(resourceDictionary["lblVoltageInputPP"] as string);
            supportedEvals.Add(resourceDictionary["lblVoltageInputRMS"] as string);

            string NewEval = "";
            foreach (var eval in supportedEvals)
                NewEval += eval + ", ";
            // Strips the trailing ", " left by the loop. With six entries the string always has at
            // least that many characters. Example: "A, B, " becomes "A, B".
            NewEval = NewEval.Substring(0, NewEval.Length - 2);

            SupportedEvaluations = NewEval;
        }

        public override bool FitsToConfig(byte channelNo, AtgContainer configContainer)
        {
            // Get name + version
            BasisInfo ba = configContainer.GetBlock<BasisInfo>(10, 1);
            // Without a basis info block, the container cannot be matched, so the method returns
            // false.
            if (ba != null)
            {
                String profileNamePath = AbstractSingleChannelPartFactory.GetProfilePartNamePath(channelNo);
                String profileVersionPath = AbstractSingleChannelPartFactory.GetProfilePartVersionPath(channelNo);
                String curPartName = ba.GetValue<String>(profileNamePath);
                String curPartVersion = ba.GetValue<String>(profileVersionPath);
                // Matches only when the channel's stored name equals this factory's part name and
                // the stored version is one the part accepts.
                if (curPartName == ProfilePartName && ShaftBendingSingleChannelPart.IsValidProfileVersion(curPartVersion)) return true;
            }
            return false;
        }

    }

    /// <summary>
    /// Wizard setup page that preselects the sensor and converter from the component database
    /// defaults.
    /// </summary>
    public class ShaftBendingSingleChannelSetupViewModel : AbstractVibrationSingleChannelSetupViewModel
    {
        public ShaftBendingSingleChannelSetupViewModel(ShaftBendingSingleChannelPart part)
            : base(part)
        {
        }

        protected override void SetPreselection()
        {
            // Uses the same static eddy-current sensor and default converter that the part itself
            // uses as defaults.
            SelectedSensor = _componentDatabase.DefaultComponent.DefaultEddyCurrentSensorStatic;
            SelectedConverter = _componentDatabase.DefaultComponent.DefaultConverter;
        }

        /// <summary>
        /// Only EddyCurrentSensor instances are offered on this setup page.
        /// </summary>
        protected override Func<SensorComponent, bool> SensorFilter => x => x is EddyCurrentSensor;
    }
}
