/*
 * Builds and coordinates one channel of a static distance profile part from five sub-view-models:
 * sensor input, linearization, measurement, analog output and digital output. The constructor
 * creates them in dependency order, because each one takes the ones built before it. One shared
 * handler folds each child's HasChanges into this part's HasChanges. ReadFromContainer checks the
 * stored part name and version and then lets each child read its own data. WriteToContainer stamps
 * name, version and a profile id into the container before the children write. Assigning Profile
 * or EditorDeviceContext passes the value on to the children.
 */
using DravaRia.AtgCommunication;
using BsonParser;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterface.Profile;
using DixonProfileModule.Interfaces;
using DixonProfileModule.Output;
using DixonProfileModule.ProfileDixon.DigitalOutputMapping;
using DixonProfileModule.ProfileDixon.DigitalOutputSubparts;
using DixonProfileModule.ProfileDixon.Linearization;
using log4net;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using WendyBaseInterface.WendyProfil;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using WendyProfileModule.Interfaces;

namespace DixonProfileModule.ProfileDixon.Dual.DistStat
{
    [CommonDAVFramework.Attributes.I18N("DixonProfileModule")]
    public class DistStatSingleChannelPart : AbstractCommonSingleChannelPart
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Written into the basis info block for this channel and compared on read; the factory
        /// also matches against it in FitsToConfig.
        /// </summary>
        public const string PROFILE_PART_NAME = "DixonDistanceStatic";
        /// <summary>
        /// All three version strings are accepted on read through IsValidProfileVersion, but
        /// ProfilePartVersion always writes 0.2.
        /// </summary>
        public const string PROFILE_PART_VERSION = "0.0";
        public const string PROFILE_PART_VERSION_0_1 = "0.1";
        public const string PROFILE_PART_VERSION_0_2 = "0.2";
        /// <summary>
        /// Built from the sensor input and handed to the measurement view model, so it must exist
        /// before CreateMeasurementViewModel runs.
        /// </summary>
        public Linearization.LinearizationViewModel Linearization { get; private set; }
        private DigitalOutputViewModel _digitalOutputViewModel;
        public override DigitalOutputViewModel DigitalOutputViewModel
        {
            get
            {
                return _digitalOutputViewModel;
            }
            // Assigning here also publishes the same object as DigOutImpactSource, so the two
            // properties stay in step whenever this setter is used.
            protected set
            {
                _digitalOutputViewModel = value;
                DigOutImpactSource = value;
            }
        }

        public override IDigitalOutputImpactingSourcesSource DigOutImpactSource { get; protected set; }

        #region Konstruktor, Initialisierung
        public DistStatSingleChannelPart(byte channelNo, AbstractDigitalInViewModel feederDi, IBasicOperationModeSettings basicFeeder)
            : base(channelNo)
        {
            InitSubViewModels(feederDi, basicFeeder);
        }

        /// <summary>
        /// The order matters: the sensor input feeds the linearization, both feed the measurement,
        /// and the measurement feeds both outputs. Subscriptions are added only after all five
        /// children exist.
        /// </summary>
        private void InitSubViewModels(AbstractDigitalInViewModel feederDi, IBasicOperationModeSettings basicFeeder)
        {
            // Runs before GetSensorInputViewModel, which reads _componentDatabase to preselect
            // default components.
            InitDependencies();
            SensorInput = GetSensorInputViewModel();
            Linearization = new LinearizationViewModel(ChannelNo, (CommonDeviceInterface.Profile.ChannelEnum)ChannelNo, (WendyBaseInterface.WendyProfile.ISensorInput)SensorInput);
            MeasurementViewModel = CreateMeasurementViewModel();
            _analogOutputViewModel = new AnalogOutputViewModel(ChannelNo, new IScalarMeasurement[]{MeasurementViewModel});
            // Goes through the property setter rather than the field, so DigOutImpactSource is set
            // as well.
            DigitalOutputViewModel = CreateDigitalOutputViewModel(MeasurementViewModel, SensorInput, feederDi, basicFeeder);
            SensorInput.PropertyChanged += HasChanges_PropertyChanged;
            Linearization.PropertyChanged += HasChanges_PropertyChanged;
            MeasurementViewModel.PropertyChanged += HasChanges_PropertyChanged;
            _analogOutputViewModel.PropertyChanged += HasChanges_PropertyChanged;
            _digitalOutputViewModel.PropertyChanged += HasChanges_PropertyChanged;
            // Block addresses are set up only after every child exists, and default digital limits
            // are applied last, once the measurement they depend on is in place.
            InitBlockAddress();
            _digitalOutputViewModel.SetDefaultLimits();
        }

        /// <summary>
        /// Overridable hook that builds the static sensor input with a bypass flag of false. It
        /// preselects the database's default converter, Ex protection and static eddy current
        /// sensor, then calls SetOriginals so these defaults become the starting values.
        /// </summary>
        protected virtual SensorInputViewModel GetSensorInputViewModel()
        {
            BypassAffectsCokViewModel bypass = new BypassAffectsCokViewModel(ChannelNo, false);
            // Because && binds tighter than ||, the filter accepts any eddy current, inductive or
            // LVDT sensor, but a voltage input component only when it is a custom component.
            SensorInputStaticViewModel staticSensorInput = new SensorInputStaticViewModel(ChannelNo, (CommonDeviceInterface.Profile.ChannelEnum)ChannelNo, bypass, (System.Func<CommonDeviceInterfaces.ComponentsDatabase.SensorComponent, bool>)((x) => (object)x is CommonDeviceInterface.ComponentsDatabase.AbstractEddyCurrentSensor || (object)x is CommonDeviceInterfaces.ComponentsDatabase.InductiveSensor || (object)x is CommonDeviceInterface.ComponentsDatabase.LVDTSensor || ((CommonDeviceInterfaces.ComponentsDatabase.BaseComponent)x).IsCustomComponent && (object)x is CommonDeviceInterface.ComponentsDatabase.VoltageInputComponent), null, null);
            // With no component database, the sensor input is returned without any preselected
            // components.
            if ((object)_componentDatabase != null)
            {
                staticSensorInput.SelectedConverter = _componentDatabase.DefaultComponent.DefaultConverter;
                staticSensorInput.SelectedExProtection = _componentDatabase.DefaultComponent.DefaultExProtection;
                staticSensorInput.SelectedSensor = _componentDatabase.DefaultComponent.DefaultEddyCurrentSensorStatic;
                staticSensorInput.SetOriginals();
            }
            return staticSensorInput;
        }

        /// <summary>
        /// Relies on SensorInput and Linearization already being assigned; the measurement receives
        /// this part as its owner.
        /// </summary>
        protected virtual DistStatMeasurementViewModel CreateMeasurementViewModel()
        {
            return new DistStatMeasurementViewModel(this, (ISensorInputExt)SensorInput, ChannelNo, Linearization);
        }

        /// <summary>
        /// One OutputSettings entry is passed, which enables only the gap voltage and
        /// multi-threshold digital outputs. The measurement view model is handed over both as the
        /// measurement and as the single-element measurement list.
        /// </summary>
        protected virtual DigitalOutputViewModel CreateDigitalOutputViewModel(DistStatMeasurementViewModel measurement, SensorInputViewModel sensorInput, AbstractDigitalInViewModel feederDi, IBasicOperationModeSettings basicFeeder)
        {
            OutputSettings outputSettings = new OutputSettings
            {
                EnableBandLimitsDigitalOutput = false,
                EnableEnergyInBandLimitsDigitalOutput = false,
                EnableGapVoltageDigitalOutput = true,
                EnableMultiThresholdDigitalOutput = true,
                EnablePeakPhaseDigitalOutput = false,
                EnablePeakVueDigitalOutput = false,
                ShowMultipleThresholds = false,
                EnableNotFirstOrderDigitalOutput = false,
                EnableEnergyInBandByOrdersLimitsDigitalOutput = false
            };
            OutputSettings[] outputSettingsCollection = new OutputSettings[] {outputSettings};
            return new DigitalOutputViewModel(ChannelNo, outputSettingsCollection, MeasurementViewModel, SensorInput, feederDi, basicFeeder, new IMeasurement[] {MeasurementViewModel});
        }
        #endregion

        #region Events

        /// <summary>
        /// Reacts only to HasChanges notifications and recomputes the flag as the OR of all five
        /// children. For example, if the linearization clears its flag while the digital output
        /// still has changes, the part stays true.
        /// </summary>
        private void HasChanges_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "HasChanges")
            {
                HasChanges = SensorInput.HasChanges || Linearization.HasChanges || MeasurementViewModel.HasChanges || _analogOutputViewModel.HasChanges || _digitalOutputViewModel.HasChanges;
            }
        }
        #endregion

        #region ViewModel-Zugriff
        public override SensorInputViewModel SensorInput { get; protected set; }
        public DistStatMeasurementViewModel MeasurementViewModel { get; private set; }
        #endregion

        #region Konfigurationsgruppendefinition
        /// <summary>
        /// Groups are listed child by child in the same order the children are built.
        /// </summary>
        protected override IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            List<ProfileConfigGroup> profileConfigGroups = new List<ProfileConfigGroup>();
            //add config groups
            profileConfigGroups.AddRange(SensorInput.ConfigGroups);
            profileConfigGroups.AddRange(Linearization.ConfigGroups);
            profileConfigGroups.AddRange(MeasurementViewModel.ConfigGroups);
            profileConfigGroups.AddRange(_analogOutputViewModel.ConfigGroups);
            profileConfigGroups.AddRange(_digitalOutputViewModel.ConfigGroups);
            return profileConfigGroups;
        }
        #endregion

        #region ReadFromContainer
        /// <summary>
        /// The name and version checks are skipped when ProfileHelper.checkInactive() returns true;
        /// the children then read in either case.
        /// </summary>
        public override void ReadFromContainer(AtgContainer configContainer)
        {
            BasisInfo basisInfo = configContainer.GetBlock<BasisInfo>(_ba_BasisInfo);
            string profilePartNamePath = AbstractSingleChannelPartFactory.GetProfilePartNamePath(ChannelNo);
            string profilePartVersionPath = AbstractSingleChannelPartFactory.GetProfilePartVersionPath(ChannelNo);
            if (!ProfileHelper.checkInactive())
            {
                string profilePartName = basisInfo.GetValue<string>(profilePartNamePath);
                // Besides the current part name, the literal class name is also accepted as a
                // stored name.
                if (profilePartName != ProfilePartName && profilePartName != "DistStatSingleChannelPart")
                    throw new ProfileConstandException("ProfilePartName");
                if (!IsValidProfileVersion(basisInfo.GetValue<string>(profilePartVersionPath)))
                    throw new ProfileConstandException("ProfilePartVersion");
            }
            SensorInput.ReadFromContainer(configContainer);
            // The measurement view model locates the lin table in the container, and the
            // linearization reads from that table before the measurement reads its own settings.
            Linearization.ReadFromLintable(MeasurementViewModel.GetLinTable(configContainer));
            MeasurementViewModel.ReadFromContainer(configContainer);
            _analogOutputViewModel.ReadFromContainer(configContainer);
            _digitalOutputViewModel.ReadFromContainer(configContainer);
        }
        #endregion

        #region WriteToContainer

        public override void WriteToContainer(AtgContainer configContainer)
        {
            BasisInfo basisInfo = configContainer.GetBlock<BasisInfo>(_ba_BasisInfo);
            basisInfo.SetValue(AbstractSingleChannelPartFactory.GetProfilePartNamePath(ChannelNo), ProfilePartName);
            basisInfo.SetValue(AbstractSingleChannelPartFactory.GetProfilePartVersionPath(ChannelNo), ProfilePartVersion);
            var metaData = ProfileHelper.GetStatusMetaData(configContainer);
            // Only channels 1 and 2 get a profile id entry; for any other channel number the
            // metadata is written back unchanged.
            if (ChannelNo == 1)
            {
                metaData.SetElement("Data.General.ProfileId1.C", (ushort)2); //DixonId Distance static
            }
            else if (ChannelNo == 2)
            {
                metaData.SetElement("Data.General.ProfileId2.C", (ushort)2); //DixonId Distance static
            }
            ProfileHelper.SetStatusMetaData(configContainer, metaData);
            SensorInput.WriteToContainer(configContainer);
            Linearization.WriteToLintable(MeasurementViewModel.GetLinTable(configContainer));
            // The analog output's selected source is pushed into the simulation manager before the
            // measurement writes, so the written measurement reflects that selection; the cast
            // fails if the source is not an AbstractScalarSource.
            MeasurementViewModel.SimManager.SetSelectedSources(new List<AbstractScalarSource> {(AbstractScalarSource)_analogOutputViewModel.SelectedSource});
            MeasurementViewModel.WriteToContainer(configContainer);
            _digitalOutputViewModel.WriteToContainer(configContainer);
            _analogOutputViewModel.WriteToContainer(configContainer);
        }
        #endregion

        #region overwriteten methods

        /// <summary>
        /// Resource key for the measurement name; it is the same key the factory registers.
        /// </summary>
        public override string MeasurementKey { get { return "lblDistStat"; } }
        
        public override CommonDeviceInterfaces.Device.IConfigurableDevice EditorDeviceContext
        {
            get
            {
                return base.EditorDeviceContext;
            }
            // The linearization and measurement receive the context before the base class stores
            // it.
            set
            {
                Linearization.EditorDeviceContext = value;
                MeasurementViewModel.EditorDeviceContext = value;
                base.EditorDeviceContext = value;
            }
        }

        protected override CommonUIInterface.Wizard.IWizardSubPage CreateSetupSubPage()
        {
            return new DistStatSingleChannelSetupViewModel(this);
        }

        protected override string ProfilePartName
        {
            get
            {
                return PROFILE_PART_NAME;
            }
        }

        protected override string ProfilePartVersion
        {
            get
            {
                return PROFILE_PART_VERSION_0_2;
            }
        }
        /// <summary>
        /// checks if old Profile Versions are Compatible
        /// </summary>
        public static bool IsValidProfileVersion(string version)
        {
            if (version == PROFILE_PART_VERSION || version == PROFILE_PART_VERSION_0_1 || version == PROFILE_PART_VERSION_0_2) return true;
            return false;
        }

        private AbstractConfigProfile _profile;
        public override AbstractConfigProfile Profile
        {
            get
            {
                return _profile;
            }
            // The getter returns only the stored field; the setter also pushes the profile to all
            // five children, so replacing it re-targets the whole part.
            set
            {
                _profile = value;
                SensorInput.Profile = value;
                Linearization.Profile = value;
                MeasurementViewModel.Profile = value;
                _digitalOutputViewModel.Profile = value;
                _analogOutputViewModel.Profile = value;
            }
        }
        #endregion
    }
}
