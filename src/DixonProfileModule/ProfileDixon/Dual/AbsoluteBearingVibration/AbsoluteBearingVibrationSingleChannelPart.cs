/*
 * Defines the absolute bearing vibration profile part for one channel of a Dixon monitor card,
 * plus the MEF-exported factory that recognises it in a stored configuration and creates it. The
 * part writes version 0.2 but accepts 0.0, 0.1 and 0.2 on reading. Before loading, it checks the
 * stored part name and version unless the profile helper reports inactive. Its sensor input is
 * restricted to piezoelectric, seismic and custom voltage input components. The factory publishes
 * a translated, comma-separated list of the twelve supported evaluations and rebuilds it on each
 * culture change.
 */
using CommonDeviceInterface.Profile;
using CommonUIInterface.Wizard;
using DixonProfileModule.Common;
using DixonProfileModule.ProfileDixon.DigitalOutputMapping;
using System.ComponentModel.Composition;
using WendyBaseInterface;
using WendyBaseInterface.WendyProfil;
using WendyProfileModule;
using ACI = DravaRia.AtgCommunication;
using System.Collections.Generic;
using Prism.Events;
using DixonBaseInterface;

namespace DixonProfileModule.ProfileDixon.Dual.AbsoluteBearingVibration
{
    /// <summary>
    /// Its overrides supply the name, version, metadata check, sensor input, measurement and setup
    /// page that the base vibration part works with.
    /// </summary>
    public class AbsoluteBearingVibrationSingleChannelPart : AbstractVibrationOpModeSingleChannelPart
    {
        public const string PROFILE_PART_NAME = "DixonAbsoluteBearingVibration";
        public const string PROFILE_PART_VERSION = "0.0";
        public const string PROFILE_PART_VERSION_0_1 = "0.1";
        public const string PROFILE_PART_VERSION_0_2 = "0.2";
        public AbsoluteBearingVibrationSingleChannelPart(
            byte channelNo,
            AbstractDigitalInViewModel _feederDi,
            Interfaces.IBasicOperationModeSettings _basicFeeder) : base(channelNo, _feederDi, _basicFeeder)
        {
            InitSubviewmodels(_feederDI, _basicFeeder);
        }

        protected override string ProfilePartName
        {
            get => PROFILE_PART_NAME;
        }

        protected override string ProfilePartVersion
        {
            get => PROFILE_PART_VERSION_0_2;
        }

        /// <summary>
        /// True only for the three listed version strings; any other value, including null, yields
        /// false.
        /// </summary>
        public static bool IsValidProfileVersion(string version)
        {
            if (version == PROFILE_PART_VERSION || version == PROFILE_PART_VERSION_0_1 || version == PROFILE_PART_VERSION_0_2)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        protected override void ReadPartMetaDataFromContainer(ACI.AtgContainer configContainer)
        {
            var BasisInfo = configContainer.GetBlock<ACI.BasisInfo>(_ba_BasisInfo);

            var ProfileName = WendyBaseInterface.WendyProfil.AbstractSingleChannelPartFactory.GetProfilePartNamePath(ChannelNo);
            var ProfilePartVersion = WendyBaseInterface.WendyProfil.AbstractSingleChannelPartFactory.GetProfilePartVersionPath(ChannelNo);

            // Both checks are skipped when checkInactive returns true. Otherwise a stored name
            // other than this part's, or a version outside 0.0 to 0.2, throws
            // ProfileConstandException carrying the name of the failed path variable.
            if (!ProfileHelper.checkInactive() && BasisInfo.GetValue<string>(ProfileName) != ProfilePartName)
            {
                throw new WendyBaseInterface.WendyProfile.ProfileConstandException(
                    nameof(ProfileName));
            }
            if (!ProfileHelper.checkInactive() && !IsValidProfileVersion(BasisInfo.GetValue<string>(ProfilePartVersion)))
            {
                throw new WendyBaseInterface.WendyProfile.ProfileConstandException(
                    nameof(ProfilePartVersion));
            }
        }

        protected override SensorInputViewModel CreateSensorInput()
        {
            var sensorMonitoringEnabledStateDependentImpact = new BypassAffectsCokViewModel(ChannelNo, false);
            // The predicate allows voltage-driven piezoelectric, piezoelectric and seismic
            // sensors, and voltage input components only when they are custom.
            var si = new SensorInputViewModel(
                ChannelNo,
                (ChannelEnum)ChannelNo,
                sensorMonitoringEnabledStateDependentImpact,
                x => x is CommonDeviceInterfaces.ComponentsDatabase.VoltageDrivenPiezoElectricSensor || x is CommonDeviceInterfaces.ComponentsDatabase.PiezoElectricSensor || x is CommonDeviceInterfaces.ComponentsDatabase.SeismicSensor || (x.IsCustomComponent && x is CommonDeviceInterface.ComponentsDatabase.VoltageInputComponent)
    );
            // Defaults are applied only when a component database is available. SetOriginals runs
            // after both defaults are assigned, so it sees them.
            if (_componentDatabase != null)
            {
                si.SelectedSensor = _componentDatabase.DefaultComponent.DefaultPiezoElectricSensor;
                si.SelectedExProtection = _componentDatabase.DefaultComponent.DefaultExProtection;
                si.SetOriginals();
            }
            return si;
        }

        protected override AbstractVibrationMeasurementViewModel CreateMeasurement(Interfaces.ISensorInputExt sensorInput) => new AbsoluteBearingVibrationMeasurementViewModel(this, sensorInput, ChannelNo);

        protected override IWizardSubPage CreateSetupSubPage() => new AbsoluteBearingVibrationSingleChannelSetupViewModel(this);
        /// <summary>
        /// Same key string the factory passes to its base constructor.
        /// </summary>
        public override string MeasurementKey => "lblAbsoluteBearingVibration";
    }

    /// <summary>
    /// Exported under the common single-channel factory type so MEF composition can discover it
    /// alongside other part factories.
    /// </summary>
    [Export(typeof(AbstractCommonSingleChannelPartFactory))]
    public class AbsoluteBearingVibrationSingleChannelPartFactory : AbstractVibrationSingleChannelPartFactory
    {
        [ImportingConstructor]
        public AbsoluteBearingVibrationSingleChannelPartFactory(IEventAggregator eventAggregator) : base(
            nameof(DixonProfileModule),
            "lblAbsoluteBearingVibration",
            AbsoluteBearingVibrationSingleChannelPart.PROFILE_PART_NAME,
            AbsoluteBearingVibrationSingleChannelPart.PROFILE_PART_VERSION_0_2)
        {
            // The handler runs on the UI thread, so the evaluation text is rebuilt there on every
            // culture change.
            eventAggregator.GetEvent<CommonUIInterface.I18n.CurrentCultureChangedEvent>().Subscribe(OnCurrentCultureChanged, ThreadOption.UIThread);

            // Fills SupportedEvaluations at once, so it is set before any culture change arrives.
            SetSupportedEvaluations();
        }

        void OnCurrentCultureChanged(string culture)
        {
            SetSupportedEvaluations();
        }

        /// <summary>
        /// Claims a channel only when the stored BasisInfo block exists, its part name equals this
        /// factory's ProfilePartName, and its version is one the part accepts. A missing block or
        /// any mismatch gives false.
        /// </summary>
        public override bool FitsToConfig(byte channelNo, ACI.AtgContainer configContainer)
        {
            // is it the same profile part as ours?
            var BasisInfo = configContainer.GetBlock<ACI.BasisInfo>(10, 1);


            if (BasisInfo != null)
            {
                var ProfilePartVersion = BasisInfo.GetValue<string>(WendyBaseInterface.WendyProfil.AbstractSingleChannelPartFactory.GetProfilePartVersionPath(channelNo));

                if (BasisInfo.GetValue<string>(WendyBaseInterface.WendyProfil.AbstractSingleChannelPartFactory.GetProfilePartNamePath(channelNo)) == ProfilePartName
                    && AbsoluteBearingVibrationSingleChannelPart.IsValidProfileVersion(ProfilePartVersion))
                {
                    return true;
                }
            }

            return false;
        }

        public override AbstractCommonSingleChannelPart Create(byte channelNo, AbstractDigitalInViewModel _feederDI, Interfaces.IBasicOperationModeSettings _basicFeeder) => new AbsoluteBearingVibrationSingleChannelPart(channelNo, _feederDI, _basicFeeder);

        public override bool SupportsDevice(IWendyDevice device)
        {
            // Accepts either Dixon monitor card device type; a null device passes a null
            // DeviceType to the comparison.
            return new DixonMonitorCardDeviceType().DeviceTypeEqual(device?.DeviceType) || new DixonMonitorCardHW8DeviceType().DeviceTypeEqual(device?.DeviceType);
        }
        public void SetSupportedEvaluations()
        {
            var resourceDictionary = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommonUIInterfaces.I18n.Ii18nManager>().GetResourceDictionary(nameof(DixonProfileModule));
            var evaluationNames = new List<string>();

            // A key with no string translation adds null, which the concatenation below turns into
            // an empty entry.
            evaluationNames.Add(resourceDictionary["lblAcceleration0P"] as string);
            evaluationNames.Add(resourceDictionary["lblAccelerationPP"] as string);
            evaluationNames.Add(resourceDictionary["lblAccelerationRMS"] as string);
            evaluationNames.Add(resourceDictionary["lblVelocity0P"] as string);
            evaluationNames.Add(resourceDictionary["lblVelocityPP"] as string);
            evaluationNames.Add(resourceDictionary["lblVelocityRMS"] as string);
            evaluationNames.Add(resourceDictionary["lblDisplacement0P"] as string);
            evaluationNames.Add(resourceDictionary["lblDisplacementPP"] as string);
            evaluationNames.Add(resourceDictionary["lblDisplacementRMS"] as string);
            evaluationNames.Add(resourceDictionary["lblVoltageInput0P"] as string);
            evaluationNames.Add(resourceDictionary["lblVoltageInputPP"] as string);
            evaluationNames.Add(resourceDictionary["lblVoltageInputRMS"] as string);

            var evaluationsString = "";
            foreach (var n in evaluationNames)
            {
                evaluationsString += n + ", ";
            }
            // Every name is followed by ", ", so dropping the last two characters removes the
            // trailing separator; "A, B, " becomes "A, B". The list always holds twelve entries,
            // so the string is never too short to trim.
            evaluationsString = evaluationsString.Substring(0, evaluationsString.Length - 2); //Remove last comma and space
            SupportedEvaluations = evaluationsString;
        }

    }
}
