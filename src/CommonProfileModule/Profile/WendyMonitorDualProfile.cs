/*
 * Two-channel monitor configuration profile. It composes an overview model, a basic-settings
 * model, a digital-input model and two single-channel parts, and mirrors them into and out of an
 * AtgContainer. The constructor builds the digital-input model first, because both channel
 * factories receive it when creating their parts, and then subscribes to HasChanges from four
 * sub-models. WriteToContainer fills fixed blocks and status metadata, lets each sub-model write,
 * and finally patches the channel status metadata. ReadFromContainer checks fixed constants,
 * throwing ProfileConstandException on a mismatch, around the sub-model reads. Config groups for
 * the wizard are gathered from all five models in a fixed order.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using CommonDeviceInterface.Profile;
using CommonProfileModule.Profile.Dual;
using CommonUIInterface.Wizard;
using GenericUIModule.WidgetDescription;
using WendyBaseInterface;
using WendyBaseInterface.Config;
using WendyBaseInterface.WendyProfile;
using WendyBaseInterface.WendyProfil;
using WendyProfil = WendyBaseInterface.WendyProfil;
using log4net;
using WendyProfileModule;
using WendyProfileModule.BasicMetaData;
using WendyProfileModule.Common;
using CommonUIInterface.I18n;
using System.Linq;
using BsonParser;
using System;
using CommonDeviceInterfaces.Device;
using CommonProfileModule.Common;

namespace CommonProfileModule.Profile
{
    public class WendyMonitorDualProfile : AbstractWendyConfigProfile
    {
        /**************************************************************************/
        #region Constants

        public const string PROFILE_NAME = "WendyMonitorDualProfile";
        /// <summary>
        /// ReadMetaDataFromContainer compares this value with plain string equality, so a container
        /// written with any other version string is rejected.
        /// </summary>
        public const string PROFILE_VERSION = "0.0";
        #endregion Constants




        /// <summary>
        /// Channel 1 and channel 2 parts, created by InitSingleChannelParts from the factories
        /// passed to the constructor. The constructor dereferences both, so they are non-null once
        /// it returns.
        /// </summary>
        protected WendyBaseInterface.WendyProfil.AbstractSingleChannelPart _inputMeasure1;
        protected WendyBaseInterface.WendyProfil.AbstractSingleChannelPart _inputMeasure2;

        /**************************************************************************/

        #region Properties

        public AbstractSingleChannelPart Input1
        {
            get { return _inputMeasure1; }
        }
        public AbstractSingleChannelPart Input2
        {
            get { return _inputMeasure2; }
        }
        

        // fields

        private AbstractDigitalInViewModel _digitalIn;
        private WendyProfileModule.WendyOverviewModel _overviewModel;
        private WendyProfileModule.WendyMonitorBasicViewModel _basicModel;

        public AbstractDigitalInViewModel DigitalIn
        {
            get { return _digitalIn; }
            // The protected setter lets derived profiles replace the model. The constructor
            // dereferences _digitalIn right after InitDigitalInViewModel, so any replacement must
            // already be in place by then.
            protected set { _digitalIn = value; }
        }

        #endregion Properties
        /**************************************************************************/

        #region Properties

        public WendyProfileModule.WendyMonitorBasicViewModel BasicSetting
        {
            get { return _basicModel; }
        }


        /**************************************************************************/
        #region SetupSubpages

        public override IWizardSubPage SetupSubPage1
        {
            // Wizard setup pages come straight from the channel parts: page 1 belongs to channel 1
            // and page 2 to channel 2.
            get { return _inputMeasure1.SetupSubPage; }
        }

        public override IWizardSubPage SetupSubPage2
        {
            get { return _inputMeasure2.SetupSubPage; }
        }
       
        #endregion SetupSubpages
        /**************************************************************************/

        #endregion Properties
        /**************************************************************************/

        #region BlockAddresses
        
        public static BlockAddress BA_TemperaturAlarm =
            new BlockAddress(4, 1, 32);

        /// <summary>
        /// System-state block address passed to StatusHelper when status metadata is written.
        /// </summary>
        private readonly BlockAddress _ba_systemState = new BlockAddress(25, 1, 0);

        private readonly BlockAddress _ba_Info = new BlockAddress(20, 1, 0);

        #endregion BlockAddresses
        /**************************************************************************/

        #region Construction

        public WendyMonitorDualProfile(AbstractCommonSingleChannelPartFactory inputMeasure1, AbstractCommonSingleChannelPartFactory inputMeasure2)
        {
            _overviewModel = new WendyProfileModule.WendyOverviewModel(this);
            _overviewModel.Profile = this;

        

            // The display name comes from a fresh WendyMonitorDeviceType, and the second argument
            // is a fixed description string.
            _basicModel = new WendyProfileModule.WendyMonitorBasicViewModel(new WendyMonitorDeviceType().DisplayName, "ATG-System for A6500-CC");
            _basicModel.Profile = this;

            // Create digitalIn before single channels
            InitDigitalInViewModel(inputMeasure1, inputMeasure2);
           
            // Both _inputMeasure fields are used directly after this call, so an override of
            // InitSingleChannelParts must assign them.
            InitSingleChannelParts( inputMeasure1, inputMeasure2);

            // The limit-level multiplier stays visible on the digital-input page when at least one
            // channel shows it. It is hidden only when neither channel does.
            if (!_inputMeasure1.ShowLimitLevelMultiplier && !_inputMeasure2.ShowLimitLevelMultiplier)
                _digitalIn.HideLimitLevelMultiplier();

            // Subscriptions come last, once every sub-model exists. The overview model is not
            // subscribed, so it raises no HasChanges for this profile.
            _basicModel.PropertyChanged += HasChanges_PropertyChanged;
            _digitalIn.PropertyChanged +=  HasChanges_PropertyChanged;
            _inputMeasure1.PropertyChanged += HasChanges_PropertyChanged;
            _inputMeasure2.PropertyChanged += HasChanges_PropertyChanged;
        }

    
        /// <summary>
        /// Re-raises only HasChanges, from any subscribed sub-model, as this profile's own
        /// HasChanges. Other property names are ignored, and the sender is not checked.
        /// </summary>
        private void HasChanges_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            
       
            // Delegate HasChanges to all parts
            if (e.PropertyName == "HasChanges")
                base.RaisePropertyChanged("HasChanges");
           
        }
        #endregion Construction
        /**************************************************************************/

        #region WriteToContainer

        public override void WriteToContainer(IDeviceConfig config)
        {
            // container is null when config is not an AbstractWendyConfig or carries no
            // ConfigContainer. It is passed on to every writer as is.
            var wendyConfig = config as AbstractWendyConfig;
            var container = wendyConfig?.ConfigContainer;

            // The fixed profile blocks and metadata go first, then the sub-models, then the
            // software functions. The channel-status patch that follows reads the metadata those
            // steps left in the container.
            WriteStatusManagerToContainer(container);
            WriteMetaDataToContainer(container);
            WriteStatusMetaDataToContainer(container, wendyConfig);
            WriteHeaderToContainer(container);
            _basicModel.WriteToContainer(container);
            _digitalIn.WriteToContainer(container);
            _inputMeasure1.WriteToContainer(container);
            _inputMeasure2.WriteToContainer(container);
            WriteSwFunctionsToMetaData(container);

            // Runs after every writer, so the status metadata fetched next already includes what
            // the sub-models wrote. Channels 1 and 2 are marked through
            // UpdataChannelInfoChannelOk, and the document is stored back.
            ProfileHelper.UpdateDataMetaDataUid(container);
            BsonDocument metaDataDoc = ProfileHelper.GetStatusMetaData( container );


            GenericUIModule.WidgetDescription.CapturableChannelsMetaDataPaths.UpdataChannelInfoChannelOk( metaDataDoc, 1 );
            GenericUIModule.WidgetDescription.CapturableChannelsMetaDataPaths.UpdataChannelInfoChannelOk( metaDataDoc, 2 );

            ProfileHelper.SetStatusMetaData( container, metaDataDoc );
        }

        /// <summary>
        /// Every helper here edits one BsonDocument fetched at the start, and the document is
        /// stored back only at the end. Any step added to this method must come before
        /// SetStatusMetaData.
        /// </summary>
        void WriteStatusMetaDataToContainer( AtgContainer configContainer, IDeviceConfig config )
        {
            BsonDocument statusMetaDataDoc = ProfileHelper.GetStatusMetaData( configContainer );
            StatusHelper.WriteStatusMetaDataToContainer( statusMetaDataDoc, _ba_systemState, null );
            CardInfoMetaData.WriteUserInfoToContainer( statusMetaDataDoc, config );

            OPCData.HardwareState.AddCardInfo( statusMetaDataDoc, "Data" );
            OPCData.HardwareState.AddHWStateFields( statusMetaDataDoc, "Data" );
            WriteConfigurationVersion( statusMetaDataDoc );
            // Both channels must be parts that GetSensorInput recognizes, because UnitId is read
            // from its result directly. Only channel 1's Id passes through the byte cast, which
            // keeps its low 8 bits; for example, 300 becomes 44.
            this.WritePhysicalQuantity( statusMetaDataDoc, "Channel", ( ushort ) ( byte ) CommonUIInterface.I18n.Units.GetPhysicalQuantity( this.GetSensorInput( this.Input1 ).UnitId ).Id, ( ushort ) CommonUIInterface.I18n.Units.GetPhysicalQuantity( this.GetSensorInput( this.Input2 ).UnitId ).Id );
            ProfileHelper.SetStatusMetaData( configContainer, statusMetaDataDoc );
        }

        /// <summary>
        /// Tries the three known part types in turn and returns the SensorInput of the first match.
        /// Any other type, and a null argument, yields null.
        /// </summary>
        protected virtual ISensorInput GetSensorInput( AbstractSingleChannelPart singleChannel )
        {
            AbstractVibrationSingleChannelPart vibr = singleChannel as AbstractVibrationSingleChannelPart;
            if( null != vibr )
                return vibr.SensorInput;

            Dual.DistStat.DistStatSingleChannelPart dist = singleChannel as Dual.DistStat.DistStatSingleChannelPart;
            if( null != dist )
                return dist.SensorInput;

            Dual.Eccentricity.EccentricitySingleChannelPart ecc = singleChannel as Dual.Eccentricity.EccentricitySingleChannelPart;
            if( null != ecc )
                return ecc.SensorInput;

            return null;

        }

        /// <summary>
        /// Profile name and version are stored in block (10, 1) so ReadMetaDataFromContainer can
        /// compare them later. The channel labels and measurement keys are then written both as
        /// card-info fields and under GUI.Channels.N.Measurement.
        /// </summary>
        protected virtual void WriteMetaDataToContainer(AtgContainer configContainer)
        {
            BasisInfo basisInfo = configContainer.GetBlock<BasisInfo>(10, 1);
            basisInfo.SetValue("Profile.Name", ProfileName);
            basisInfo.SetValue("Profile.Version", ProfileVersion);


            BsonDocument statusMetaDataDoc = ProfileHelper.GetStatusMetaData(configContainer);
            statusMetaDataDoc.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_GROUP_NAME("C1") + ".TT", "lblChannel1");
            statusMetaDataDoc.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_NAME("C1", "MM1") + ".TT", "lblMeasurement");
            statusMetaDataDoc.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_VALUE("C1", "MM1") + ".TT", Input1.MeasurementKey);

            statusMetaDataDoc.SetElement("GUI.Channels.1.Measurement.TT", Input1.MeasurementKey);

            statusMetaDataDoc.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_GROUP_NAME("C2") + ".TT", "lblChannel2");
            statusMetaDataDoc.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_NAME("C2", "MM2") + ".TT", "lblMeasurement");
            statusMetaDataDoc.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_VALUE("C2", "MM2") + ".TT", Input2.MeasurementKey);
            statusMetaDataDoc.SetElement("GUI.Channels.2.Measurement.TT", Input2.MeasurementKey);

            ProfileHelper.SetStatusMetaData(configContainer, statusMetaDataDoc);
        }

        void WriteStatusManagerToContainer(AtgContainer configContainer)
        {
            var stateConst = new SystemStateConst();
            // The temperature alarm and shutdown thresholds are fixed constants. Internalstate
            // slot 15 is bound to the temperature-alarm mask with an expected value of 0.
            var statusManager = configContainer.GetBlock<StatusManager>(4, 1);

            statusManager.Temperaturealarm = 70;
            statusManager.Temperatureshutdown = 85;

            statusManager.Internalstate[15].Internalstatusmask = (int)stateConst.TEMP_ALARM;
            statusManager.Internalstate[15].Expectationvalue = 0;
        }

        void WriteHeaderToContainer(AtgContainer configContainer)
        {
            // These are the same constants ReadHeaderFromContainer insists on, so the two methods
            // must change together.
            var header = configContainer.GetBlock<Header>(17, 1);
            header.Selectedapplicationtype = 1;
            header.Outputvalidtime_Sec = 12;
        }

        #endregion WriteToContainer
        /**************************************************************************/

        #region ConstantsCheck

        public override void ReadFromContainer(IDeviceConfig config)
        {
            // The name and version checks run before any sub-model reads, so a container from
            // another profile fails early. The header check runs only after the basic and
            // digital-in models have already read.
            var wendyConfig = config as AbstractWendyConfig;
            var container = wendyConfig?.ConfigContainer;

            ReadStatusManagerFromContainer(container);
            ReadMetaDataFromContainer(container);
            _basicModel.ReadFromContainer(container);
            _digitalIn.ReadFromContainer(container);
            ReadHeaderFromContainer(container);

            _inputMeasure1.ReadFromContainer(container);
            _inputMeasure2.ReadFromContainer(container);
        }


        void ReadMetaDataFromContainer(AtgContainer configContainer)
        {
            // A name or version mismatch throws ProfileConstandException carrying the name of the
            // failing field. The version is checked only once the name matches.
            BasisInfo basisInfo = configContainer.GetBlock<BasisInfo>(10, 1);

            string profileName = basisInfo.GetValue<string>("Profile.Name");

            if (profileName != ProfileName)
                throw new ProfileConstandException("Profile.Name");

            string profileVersion = basisInfo.GetValue<string>("Profile.Version");

            if (profileVersion != ProfileVersion)
                throw new ProfileConstandException("Profile.Version");
        }

        void ReadStatusManagerFromContainer(AtgContainer configContainer)
        {
            var stateConst = new SystemStateConst();
            var statusManager = configContainer.GetBlock<StatusManager>(4, 1);

            ProfileHelper.checkInactive();
        }

        void ReadHeaderFromContainer(AtgContainer configContainer)
        {
            var header = configContainer.GetBlock<Header>(17, 1);

            if (header.Selectedapplicationtype != 1)
                throw new ProfileConstandException("Header.Applicationtype");
            if (header.Outputvalidtime_Sec != 12)
                throw new ProfileConstandException("Header.Outputvalidtime_Sec");


        }

        #endregion ConstantsCheck

        #region GroupsProvider

        /// <summary>
        /// Groups are listed in the order overview, basic, digital-in, channel 1, channel 2. The
        /// overview model contributes groups here even though HasChanges does not consult it.
        /// </summary>
        protected override IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            List<ProfileConfigGroup> result = new List<ProfileConfigGroup>();

            result.AddRange(_overviewModel.ConfigGroups);
            result.AddRange(_basicModel.ConfigGroups);
            result.AddRange(_digitalIn.ConfigGroups);
            result.AddRange(_inputMeasure1.ConfigGroups);
            result.AddRange(_inputMeasure2.ConfigGroups);

            _digitalIn.ConfigGroups.First();

            return result;
        }

        #endregion GroupsProvider

        #region Factory methods

        /// <summary>
        /// Only Index is set on the new container. The profile's own blocks and metadata are filled
        /// when WriteToContainer runs.
        /// </summary>
        public override IDeviceConfig CreateNewDefaultConfig()
        {
            var config = new WendyConfig();
            config.ConfigContainer = new AtgContainer()
            {
                Index = 1,
            };

            return config;
        }

        public override bool HasChanges
        {
            get
            {
                // Computed on each read from four sub-models and stops at the first true. The
                // overview model is not part of it.
                return _basicModel.HasChanges ||
                       _digitalIn.HasChanges ||
                       _inputMeasure1.HasChanges ||
                       _inputMeasure2.HasChanges;
            }

           
        }

        public override IConfigurableDevice EditorDeviceContext
        {
            get
            {
                return base.EditorDeviceContext;
            }

            set
            {
               
                // Both channel parts receive the new context before the base stores it.
                _inputMeasure1.EditorDeviceContext = value;
                _inputMeasure2.EditorDeviceContext = value;
                   
             
                base.EditorDeviceContext = value;
            }
        }
        #endregion Factory methods

        #region Overrides

        public override string ProfileName
        {
            get { return PROFILE_NAME; }
        }

        public override string ProfileVersion
        {
            get { return PROFILE_VERSION; }
        }

        public override void SetHasChanges()
        {
            // This method itself only stamps the basic model's LastChange with the current display
            // time.
            _basicModel.LastChange = CommonUIInterface.DateAndTime.DateAndTimeFormater.CurrentDisplayDateTime();
        }

        protected override string GetReportProfileNames()
        {
            // Each channel's MeasurementKey is looked up in the shared dictionary. A non-string
            // entry becomes null through as, which string.Format writes as empty; for example,
            // entries A and B give "A / B".
            string position1 = i18nManager.GetResourceDictionary("SharedDictionaries_Gobal")[_inputMeasure1.MeasurementKey] as string;
            string position2 = i18nManager.GetResourceDictionary("SharedDictionaries_Gobal")[_inputMeasure2.MeasurementKey] as string;
            return string.Format("{0} / {1}",position1,position2);
        }

        protected override string GetReportProfileId()
        {
            return "lblRptProfiles";
        }

        #endregion Overrides

        /**************************************************************************/
        #region Init Functions

        protected virtual void InitDigitalInViewModel(WendyBaseInterface.WendyProfil.AbstractSingleChannelPartFactory inputMeasure1, WendyBaseInterface.WendyProfil.AbstractSingleChannelPartFactory inputMeasure2)
        {
            // Overrides must assign _digitalIn, since InitSingleChannelParts and the constructor
            // use it right after this call.
            _digitalIn = new WendyDigitalInViewModel();
            _digitalIn.Profile = this;
        }

        protected virtual void InitSingleChannelParts(AbstractCommonSingleChannelPartFactory inputMeasure1, AbstractCommonSingleChannelPartFactory inputMeasure2)
        {
            // Create receives channel number 1 or 2 together with the same digital-input model, so
            // both parts share one instance.
            _inputMeasure1 = inputMeasure1.Create(1, _digitalIn);
            _inputMeasure1.Profile = this;

            _inputMeasure2 =  inputMeasure2.Create(2, _digitalIn);
            _inputMeasure2.Profile = this;
        }

        #endregion
    }
}
