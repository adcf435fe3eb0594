/*
 * Builds the redundant variant of the HW8 speed monitor, where both sensor inputs feed one
 * RedundantScalarMeasurement on the combined channel instead of separate speed sources. It derives
 * from MonitorSpeedHW8Profile and replaces its inputs' bypass handling, data sources, current
 * outputs, container data, version rules and change tracking. A single DeltaRPMRedundantViewModel
 * takes the place of the two per-channel delta RPM models. Its factory follows the HW8 factory but
 * matches the redundant profile name and version list.
 */
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using BsonParser;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterface.LogEvent;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonDeviceInterfaces.Device;
using CommonServiceLocator;
using CommonUIInterface.Extensions;
using CommonUIInterfaces.I18n;
using DixonBaseInterface;
using DixonProfileModule.Common;
using DixonProfileModule.ProfileDixon.Speed;
using DixonProfileModule.SwFunctions;
using System.ComponentModel.Composition;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using WendyProfileModule.Interfaces;
using WendyBaseInterface.Config;

namespace DixonProfileModule.ProfileDixon.SpeedHW8
{
    public class MonitorSpeedHW8ProfileRedundant : MonitorSpeedHW8Profile
    {

        /* note: When changing profile version, add the value to IsValidProfileVersion(version) ! */
        public const string PROFILE_NAME_REDUNDANT = "VelneriaMonitorSpeedHW8ProfileRedundant";
        public const string PROFILE_VERSION_REDUNDANT = "0.0"; // used with GCH 080 installation image of 666198-3
        public const string PROFILE_VERSION_REDUNDANT_0_1 = "0.1"; // ACV2489: Removal of redundant RPM signal on alarm output at speed/acceleration monitor

        /// <summary>
        /// Assigned in AddDataSources. The container read and write methods and DeltaRPMRedundant
        /// all use it, so it must be set before they run.
        /// </summary>
        private RedundantScalarMeasurement redundancy;

        /// <summary>
        /// Relies on the base constructor chain having created Input1 and Input2. Input 2's bypass
        /// setting is locked and follows input 1's whenever input 1 raises BypassAffectsChanged. It
        /// is not copied here, so the two agree only after the first change or if they started
        /// equal.
        /// </summary>
        public MonitorSpeedHW8ProfileRedundant() : base()
        {
            this.Input1.NeedsLoadResistor = true;
            this.Input2.NeedsLoadResistor = true;

            this.Input2.BypassAffectsCokViewModel.IsEditable = false;
            this.Input1.BypassAffectsCokViewModel.BypassAffectsChanged += () => { this.Input2.BypassAffectsCokViewModel.BypassAffectsCok = this.Input1.BypassAffectsCokViewModel.BypassAffectsCok; };
        }

        /// <summary>
        /// Same as the HW8 version except that the bypass model gets true as its second argument.
        /// </summary>
        protected override SensorInputViewModel CreateSensorInputViewModel(int channelNumber, ChannelEnum measureChannel, Func<SensorComponent, bool> sensorFilter, Func<SensorComponent, bool> checkLowerSensorLimitEnabled = null, Func<SensorComponent, bool> checkUpperSensorLimitEnabled = null)
        {
            BypassAffectsCokViewModel bypassAffectsCokViewModel = new BypassAffectsCokViewModel(channelNumber, true);
            return new HW8SensorInputViewModel(channelNumber, measureChannel, bypassAffectsCokViewModel, sensorFilter, checkLowerSensorLimitEnabled, checkUpperSensorLimitEnabled);
        }

        /// <summary>
        /// Unlike the base, each output is offered the whole DataSources list as a snapshot taken
        /// by ToArray. AddDataSources must have run first, and sources added afterwards do not
        /// reach the outputs.
        /// </summary>
        protected override void CreateCurrentOutput()
        {
            CurrentOut1 = new SpeedAnalogOutputViewModel(1, DataSources.ToArray());
            CurrentOut1.InputRangeMax = this.Measurement1.Maximumspeed;
            CurrentOut1.SetOriginals();

            CurrentOut2 = new SpeedAnalogOutputViewModel(2, DataSources.ToArray());
            CurrentOut2.InputRangeMax = this.Measurement2.Maximumspeed;
            CurrentOut2.SetOriginals();
        }

        /// <summary>
        /// Replaces rather than extends the base list: no individual speeds, difference or off
        /// entry, only the redundancy measurement built from both inputs and both measurements.
        /// </summary>
        protected override void AddDataSources()
        {
            redundancy = new RedundantScalarMeasurement(Input1, Measurement1, Input2, Measurement2);
            DataSources.Add(redundancy);
        }

        /// <summary>
        /// Does not call the base, so DeltaRPM1 and DeltaRPM2 are neither written nor needed. When
        /// both current outputs use the same source, the SrcInfo of both is set to an empty string.
        /// </summary>
        public override void WriteProfileSpecificsToContainer(AtgContainer configContainer)
        {
            redundancy.WriteToContainer(configContainer);
            if (CurrentOut1.SelectedSource == CurrentOut2.SelectedSource)
            {
                CurrentOut1.SrcInfo = "";
                CurrentOut2.SrcInfo = "";
            }

            DeltaRPMRedundant.WriteToContainer(configContainer);
        }

        protected override void WriteSwFunctionResetRotationalDirection(BsonDocument bson)
        {
            SwFunctionsDescriptions.AddResetRotationDirection(bson, "GUI.EnhancedCardCommmands");
        }

        /// <summary>
        /// A single rotational direction measurement covers both speed measurements.
        /// </summary>
        protected override void AddRotationalDirectionDataSources()
        {
            rotdir = new RotationalDirectionBinaryMeasurement(new IScalarMeasurement[] { Measurement1, Measurement2 });
            DataSources.Add(rotdir);
        }

        /// <summary>
        /// Mirrors WriteProfileSpecificsToContainer, reading redundancy and then DeltaRPMRedundant,
        /// and skips the per-channel delta RPM models.
        /// </summary>
        public override void ReadProfileSpecificsFromContainer(AtgContainer configContainer)
        {
            redundancy.ReadFromContainer(configContainer);
            DeltaRPMRedundant.ReadFromContainer(configContainer);
        }

        protected override SpeedDigitalInViewModel GetDigitalInViewModel()
        {
            return new SpeedDigitalInViewModel(true);
        }

        /// <summary>
        /// Every channel number, including 1 and 2, maps to the combined channel.
        /// </summary>
        protected override ChannelEnum GetChannelEnumValue(int chNo)
        {
            return ChannelEnum.ChannelComb;
        }

        public override string ProfileName => PROFILE_NAME_REDUNDANT;
        public override string ProfileVersion => PROFILE_VERSION_REDUNDANT_0_1; // at least DRAVARIA_3_3_0 needed because of ACV2229

        protected override bool IsValidProfileVersion(string version)
        {
            return IsValidProfileVersionStatic(version);
        }

        /// <summary>
        /// Hides the base static method of the same name. Only "0.0" and "0.1" are accepted, so a
        /// redundant config stored as "0.2" is rejected even though the non-redundant profile
        /// accepts that version.
        /// </summary>
        public static bool IsValidProfileVersionStatic(string version)
        {
            if (version == PROFILE_VERSION_REDUNDANT_0_1 ||
                version == PROFILE_VERSION_REDUNDANT)
            {
                return true;
            }
            return false;
        }

        public override bool HasChanges
        {
            get
            {
                // base.HasChanges is safe here because the HW8 getter skips DeltaRPM1 and
                // DeltaRPM2 when null. They stay null because CreateAdditionalViewModels below
                // does not call the base.
                return base.HasChanges || DeltaRPMRedundant.HasChanges;
            }
        }

        protected override string GetReportProfileNames()
        {
            return this.i18nManager.GetResourceDictionary("SharedDictionaries_Gobal")["lblSpeedProfileRedundant"] as string;
        }

        protected override string GetReportProfileId()
        {
            return "lblRptProfile";
        }

        public DeltaRPMRedundantViewModel DeltaRPMRedundant { get; protected set; }

        /// <summary>
        /// Does not call the base, so the per-channel delta RPM models are never created. The
        /// redundant model is built from both measurements and redundancy, and any of its property
        /// changes raise HasChanges_PropertyChanged.
        /// </summary>
        protected override void CreateAdditionalViewModels()
        {
            DeltaRPMRedundant = new DeltaRPMRedundantViewModel(Measurement1, Measurement2, redundancy);
            PropertyChangedEventManager.AddHandler(this.DeltaRPMRedundant, this.HasChanges_PropertyChanged, "");
        }

        /// <summary>
        /// The base groups leave out the null per-channel models, so only the redundant model's
        /// groups are appended.
        /// </summary>
        protected override IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            var configGroups = base.CreateConfigGroups().ToList();
            configGroups.AddRange(DeltaRPMRedundant.ConfigGroups);
            return configGroups;
        }

        /// <summary>
        /// Test value activated and deactivated events are logged for sources 54 and 55 on the
        /// combined channel.
        /// </summary>
        protected override void WriteTestValueEvents(BsonDocument bson)
        {
            LogEvtHelper.AddProfileIndependEvent(bson, 54, 3, LogChannelType.ChannelCombined, LogEventDefs.UM_TESTVALUE_ACTIVATED.Id, LogEvtState.ENTERED, 0);
            LogEvtHelper.AddProfileIndependEvent(bson, 54, 3, LogChannelType.ChannelCombined, LogEventDefs.UM_TESTVALUE_DEACTIVATED.Id, LogEvtState.LEFT, 0);

            LogEvtHelper.AddProfileIndependEvent(bson, 55, 3, LogChannelType.ChannelCombined, LogEventDefs.UM_TESTVALUE_ACTIVATED.Id, LogEvtState.ENTERED, 0);
            LogEvtHelper.AddProfileIndependEvent(bson, 55, 3, LogChannelType.ChannelCombined, LogEventDefs.UM_TESTVALUE_DEACTIVATED.Id, LogEvtState.LEFT, 0);
        }

        protected override void AddActivateTestValue1(BsonDocument bson, string path)
        {
            SwFunctionsDescriptions.AddActivateTestValue(bson, path);
        }

        protected override void AddDeactivateTestValue1(BsonDocument bson, string path)
        {
            SwFunctionsDescriptions.AddDeactivateTestValue(bson, path);
        }
    }

    /// <summary>
    /// Follows MonitorSpeedHW8ProfileFactory; it differs in the label key, the remoting name, the
    /// accepted profile name and the version list.
    /// </summary>
    [Export(typeof(AbstractCombinedConfigProfileFactory))]
    [Export(typeof(AbstractConfigProfileFactory))]
    public class MonitorSpeedHW8ProfileRedundantFactory : AbstractCombinedConfigProfileFactory
    {
        public override uint ProfileVersionPriority => 4; // higher than TorvoZo 2.8.1.1

        private Ii18nManager i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();

        [ImportingConstructor]
        public MonitorSpeedHW8ProfileRedundantFactory(IEventAggregator eventAggregator) : base("TorvoZo", "lblSpeedProfileRedundant")
        {
            //Current culture changed event fires when we switch cultures.
            eventAggregator.GetEvent<global::CommonUIInterface.I18n.CurrentCultureChangedEvent>().Subscribe(this.OnCurrentCultureChanged, ThreadOption.UIThread);

            SetSupportedEvaluations();
        }

        private void OnCurrentCultureChanged(string culture)
        {
            SetSupportedEvaluations();
        }
        public override string ProfileName4Remoting => "Speed Profile (redundant)";

        /// <summary>
        /// Returns null unless block 10/1 holds Profile.Name equal to PROFILE_NAME_REDUNDANT and a
        /// version that the redundant IsValidProfileVersionStatic accepts. The exact name match
        /// keeps non-redundant HW8 configs out.
        /// </summary>
        public override AbstractConfigProfile CreateFromConfig(IDeviceConfig config)
        {
            MonitorSpeedHW8ProfileRedundant profile = null;
            AbstractWendyConfig galvetoConfig = config as AbstractWendyConfig;
            if (galvetoConfig != null)
            {
                DravaRia.AtgCommunication.BasisInfo block = galvetoConfig.ConfigContainer.GetBlock<DravaRia.AtgCommunication.BasisInfo>(10, 1);
                if (block != null && block.PathExist("Profile.Name") && block.PathExist("Profile.Version") && block.GetValue<string>("Profile.Name") == MonitorSpeedHW8ProfileRedundant.PROFILE_NAME_REDUNDANT && MonitorSpeedHW8ProfileRedundant.IsValidProfileVersionStatic(block.GetValue<string>("Profile.Version")))
                {
                    profile = new MonitorSpeedHW8ProfileRedundant();
                    profile.ReadFromContainer(galvetoConfig);
                }
            }
            return profile;
        }

        /// <summary>
        /// Builds the same comma-separated text as the HW8 factory, with the trailing ", " removed
        /// by Substring.
        /// </summary>
        public void SetSupportedEvaluations()
        {
            ResourceDictionary resourceDictionary = ServiceLocator.Current.GetInstance<Ii18nManager>().GetResourceDictionary("TorvoZo");

            List<string> supportedEvaluationKeys = new List<string>();

            supportedEvaluationKeys.Add(resourceDictionary["lblSpeed"] as string);
            supportedEvaluationKeys.Add(resourceDictionary["lblAcceleration"] as string);
            string evalString = "";
            foreach (string key in supportedEvaluationKeys)
            {
                evalString += key + ", ";
            }
            evalString = evalString.Substring(0, evalString.Length - 2);
            SupportedEvaluations = evalString;
        }

        public override bool SupportsDevice(IDevice device)
        {
            // Uses the same device test as the HW8 factory, so both factories accept HW8 cards,
            // and the stored profile name decides which one reads a config.
            return (new DixonMonitorCardHW8DeviceType()).DeviceTypeEqual(device?.DeviceType);
        }

        public override AbstractConfigProfile CreateNew()
        {
            return new MonitorSpeedHW8ProfileRedundant();
        }
    }
}
