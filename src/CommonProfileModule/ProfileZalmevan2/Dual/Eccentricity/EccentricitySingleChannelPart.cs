using System;
using System.Collections.Generic;
using System.Linq;
using DravaRia.AtgCommunication;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonDeviceInterfaces.Device;
using CommonServiceLocator;
using CommonProfileModule.ProfileZalmevan2.DigitalOutputSubparts;
using WendyProfileModule;
using WendyProfileModule.Output;
using CommonProfileModule.Profile;
using CommonProfileModule.Profile.DigitalOutputSubparts;
using CommonProfileModule.Profile.Dual;
using CommonProfileModule.Profile.Linearization;
using log4net;
using System.ComponentModel.Composition;
using ZalmevanBaseInterface;
using WendyProfileModule.Interfaces;
using WendyBaseInterface;
using WendyBaseInterface.WendyProfil;
using WendyBaseInterface.WendyProfile;
using CommonDeviceInterface.ComponentsDatabase;
using CommonUIInterfaces.I18n;
using System.ComponentModel;
using System.Windows;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonUIInterface.Wizard;
using Prism.Commands;
using Prism.Mvvm;
using CommonProfileModule.Profile.Dual.Eccentricity;
using System.Reflection;

namespace CommonProfileModule.ProfileZalmevan2.Dual.Eccentricity
{
    /// <summary>
    /// Profilteil der Exzentrizitätsmessung
    /// </summary>
    [I18N("CommonProfileModule")]
    public class EccentricitySingleChannelPart : AbstractCommonOpModeSingleChannelPart
    {
        /// <summary>
        /// Der Name dieses ProfileParts
        /// </summary>
        public const string PROFILE_PART_NAME = "Zalmevan2Eccentricity";
        /// <summary>
        /// Die Version dieses ProfileParts
        /// </summary>
        public const string PROFILE_PART_VERSION = "0.0";

        /// <summary>
        /// Das Logging
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private SensorInputStaticViewModel _sensorInputViewModel;
        private LinearizationViewModel _linearizationInputViewModel;

        private EccentricityMeasurementViewModel _eccentricityMeasurementViewModel;
        private DigitalOutputViewModel _digitalOutputViewModel;
        private AbstractConfigProfile _profile; // This Part needs its own profile reference because DigitalOutputSubparts are not properly initialized otherwise

        public LinearizationViewModel Linearization { get { return _linearizationInputViewModel; } }

        public DigitalOutputViewModel DigitalOutput { get { return _digitalOutputViewModel; } }

        public EccentricitySingleChannelPart() : base(1)
        {
        }

        public EccentricitySingleChannelPart(byte channelNo, AbstractDigitalInViewModel _feederDI = null) : base(channelNo, _feederDI)
        {
            try
            {
                _componentDatabase = ServiceLocator.Current.GetInstance<IDatabase>();
            }
            catch (Exception ex)
            {
                if (Log.IsErrorEnabled)
                {
                    Log.Error("Unable to get component database", ex);
                }
            }

            InitSubviewmodels();
            InitBlockAddress();

            _digitalOutputViewModel?.SetDefaultLimits();
        }

        protected override void InitSubviewmodels()
        {
            if(_feederDI != null)
            {
                _sensorInputViewModel = new SensorInputStaticViewModel(ChannelNo, ChannelEnum.Channel1, x => x is AbstractEddyCurrentSensor);
                if (_componentDatabase != null)
                {
                    _sensorInputViewModel.SelectedSensor = _componentDatabase.DefaultComponent.DefaultEddyCurrentSensorDynamic;
                    _sensorInputViewModel.SelectedConverter = _componentDatabase.DefaultComponent.DefaultConverter;
                    _sensorInputViewModel.SelectedExProtection = _componentDatabase.DefaultComponent.DefaultExProtection;
                    _sensorInputViewModel.SetOriginals();
                }

                _linearizationInputViewModel = new LinearizationViewModel(ChannelNo, (ChannelEnum)ChannelNo, _sensorInputViewModel);
                _eccentricityMeasurementViewModel = new EccentricityMeasurementViewModel(this, _sensorInputViewModel, ChannelNo, _linearizationInputViewModel);
                _analogOutputViewModel = new AnalogOutputViewModel(ChannelNo, _eccentricityMeasurementViewModel);
                _analogOutputViewModel.UseFixRangeLimits = false;
                _analogOutputViewModel.FixMinimum = -1000;
                _analogOutputViewModel.FixMaximum = 1000;
                
                _digitalOutputViewModel = CreateMeasurementDigitalOutput(_eccentricityMeasurementViewModel);
                foreach (var digitalOutput in _digitalOutputViewModel.DigitalOutputSubparts.OfType<SimpleThresholdDigitalOutputSubpartViewModel>())
                {
                    digitalOutput.ShowMultiplierValue = false;
                }

                foreach (var digitalOutput in _digitalOutputViewModel.DigitalOutputSubparts.OfType<MultiThresholdDigitalOutputSubpartViewModel>())
                {
                    digitalOutput.ShowMultiplierValue = false;
                }

                _analogOutputViewModel.PropertyChanged += HasChanges_PropertyChanged;
                _sensorInputViewModel.PropertyChanged += HasChanges_PropertyChanged;
                _eccentricityMeasurementViewModel.PropertyChanged += HasChanges_PropertyChanged;
                _digitalOutputViewModel.PropertyChanged += HasChanges_PropertyChanged;
                _linearizationInputViewModel.PropertyChanged += HasChanges_PropertyChanged;
            }
        }

        private void HasChanges_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "HasChanges")
            {
                // All the sub-profile-parts flags are used only for the OK button settings
                // so it is enough to set the HasChanges flag of this profile - here.
                HasChanges = _analogOutputViewModel.HasChanges || _sensorInputViewModel.HasChanges
                                || _eccentricityMeasurementViewModel.HasChanges
                                || _digitalOutputViewModel.HasChanges;
            }
        }

        public SensorInputStaticViewModel SensorInput
        {
            get { return _sensorInputViewModel; }
        }

        public DigitalOutputViewModel DigitalOutputViewModel
        {
            get { return _digitalOutputViewModel; }
        }

        public EccentricityMeasurementViewModel MeasurementViewModel
        {
            get { return _eccentricityMeasurementViewModel; }
        }

        protected override IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            var key = new List<ProfileConfigGroup>();

            key.AddRange(_sensorInputViewModel.ConfigGroups);
            if (ProfileHelper.DeveloperModeActive())
            {
                key.AddRange(_linearizationInputViewModel.ConfigGroups);
            }
            key.AddRange(_eccentricityMeasurementViewModel.ConfigGroups);
            key.AddRange(_analogOutputViewModel.ConfigGroups);
            key.AddRange(_digitalOutputViewModel.ConfigGroups);
            return key;
        }

        public override void ReadFromContainer(AtgContainer configContainer)
        {
            ReadBasisInfoFromContainer(configContainer);
            _sensorInputViewModel.ReadFromContainer(configContainer);
            _eccentricityMeasurementViewModel.ReadFromContainer(configContainer);
            _linearizationInputViewModel.ReadFromContainer(configContainer);
            _digitalOutputViewModel.ReadFromContainer(configContainer);
            _analogOutputViewModel.ReadFromContainer(configContainer);
        }

        private void ReadBasisInfoFromContainer(AtgContainer configContainer)
        {
            BasisInfo blockByLid = configContainer.GetBlock<BasisInfo>(_ba_BasisInfo);
            string profilePartNamePath = AbstractSingleChannelPartFactory.GetProfilePartNamePath(ChannelNo);
            string profilePartVersionPath = AbstractSingleChannelPartFactory.GetProfilePartVersionPath(ChannelNo);
            if (blockByLid.PathExist(profilePartNamePath))
            {
                if (blockByLid.GetValue<string>(profilePartNamePath) != ProfilePartName && blockByLid.GetValue<string>(profilePartNamePath) != "EccentricitySingleChannelPart")
                {
                    throw new ProfileConstandException("ProfileName");
                }
            }
            else
            {
                throw new ProfileLoadException("Profile name missing: Zalmevan2Eccentricity");
            }
            if (blockByLid.PathExist(profilePartVersionPath))
            {
                if (blockByLid.GetValue<string>(profilePartVersionPath) != PROFILE_PART_VERSION)
                {
                    throw new ProfileConstandException("ProfileVersion");
                }
            }
            else
            {
                throw new ProfileLoadException("Profile version missing: 0.0");
            }
        }

        public override void WriteToContainer(AtgContainer configContainer)
        {
            BasisInfo blockByLid = configContainer.GetBlock<BasisInfo>(_ba_BasisInfo);
            blockByLid.SetValue(AbstractSingleChannelPartFactory.GetProfilePartNamePath(ChannelNo), ProfilePartName);
            blockByLid.SetValue(AbstractSingleChannelPartFactory.GetProfilePartVersionPath(ChannelNo), ProfilePartVersion);
            var bsonDocument = ProfileHelper.GetStatusMetaData(configContainer);
            if (ChannelNo == 1)
            {
                bsonDocument.SetElement("Data.General.ProfileId1.C", (ushort)3);
            }
            else if (ChannelNo == 2)
            {
                bsonDocument.SetElement("Data.General.ProfileId2.C", (ushort)3);
            }
            ProfileHelper.SetStatusMetaData(configContainer, bsonDocument);
            _sensorInputViewModel.WriteToContainer(configContainer);
            _linearizationInputViewModel.WriteToContainer(configContainer);
            _eccentricityMeasurementViewModel.WriteToContainer(configContainer);
            _digitalOutputViewModel.WriteToContainer(configContainer);
            _analogOutputViewModel.WriteToContainer(configContainer);
        }

        public override string MeasurementKey
        {
            get { return "lblEccentricity"; }
        }

        public override IConfigurableDevice EditorDeviceContext
        {
            get
            {
                return base.EditorDeviceContext;
            }

            set
            {
                // Propagate the DAV context to all subparts which need it.
                _linearizationInputViewModel.EditorDeviceContext = value;
                _eccentricityMeasurementViewModel.EditorDeviceContext = value;
                base.EditorDeviceContext = value;
            }
        }

        protected override IWizardSubPage CreateSetupSubPage()
        {
            return new EccentricitySingleChannelSetupViewModel(this);
        }

        protected override string ProfilePartName
        {
            get { return PROFILE_PART_NAME; }
        }

        protected override string ProfilePartVersion
        {
            get { return PROFILE_PART_VERSION; }
        }

        public override bool ShowLimitLevelMultiplier
        {
            get { return false; }
        }

        public override AbstractConfigProfile Profile
        {
            get { return _profile; }
            set
            {
                _profile = value;
                _sensorInputViewModel.Profile = value;
                _eccentricityMeasurementViewModel.Profile = value;
                _digitalOutputViewModel.Profile = value;
                _analogOutputViewModel.Profile = value;
            }
        }
    }
}
