/*
 * Builds one vibration channel from four sub-view-models and drives them together: sensor input,
 * measurement, analog output and digital output. They are created in dependency order during
 * construction. Writing and reading first handle the part metadata, which is the profile name and
 * version in BasisInfo plus a profile-ID flag, and then pass the container to each sub-view-model
 * in a fixed order. Reading throws when the stored name or version differs. HasChanges is
 * aggregated from all four, and Profile and the editor device context are forwarded to them. The
 * factory accepts a configuration whose BasisInfo holds this part's name and version for the
 * channel.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using CommonDeviceInterface.Device;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using GenericUIModule.WidgetDescription;
using log4net;
using Prism.Mvvm;
using WendyBaseInterface.WendyProfil;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using WendyProfileModule.Common;
using WendyProfileModule.Interfaces;
using WendyProfileModule.Output;

namespace CommonProfileModule.Profile.Dual
{
    [SuppressMessage("ReSharper", "VirtualMemberCallInConstructor")]
    public abstract class AbstractVibrationSingleChannelPart : AbstractCommonSingleChannelPart
    {
        private SensorInputViewModel _sensorInputViewModel;
        private AbstractVibrationMeasurementViewModel _measurementViewModel;
        protected DigitalOutputViewModel _digitalOutputViewModel;
        private AbstractConfigProfile _profile;

        protected abstract SensorInputViewModel CreateSensorInput();

        protected abstract AbstractVibrationMeasurementViewModel CreateMeasurement(ISensorInput sensorInput);

        public SensorInputViewModel SensorInput => _sensorInputViewModel;

        public AbstractVibrationMeasurementViewModel MeasurementViewModel => _measurementViewModel;

        public DigitalOutputViewModel DigitalOutputViewModel => _digitalOutputViewModel;

        protected virtual AnalogOutputViewModel CreateSensorAnalogOutput(IScalarMeasurement measurement)
        {
            return new AnalogOutputViewModel((int)ChannelNo, new[] { measurement });
        }

        protected virtual DigitalOutputViewModel CreateMeasurementDigitalOutput(
            AbstractVibrationMeasurementViewModel measurement, AbstractDigitalInViewModel _feederDI)
        {
            return new DigitalOutputViewModel((int)ChannelNo, measurement, _feederDI, new[] { measurement });
        }

        /// <summary>
        /// Creation order is required. The measurement takes the sensor input as its feeder. The
        /// analog output wraps the measurement as its single scalar measurement, and the digital
        /// output takes the measurement together with feederDI. Each sub-view-model is subscribed
        /// to HasChanges as soon as it exists. The range then starts at MRangeMax, and the digital
        /// default limits are applied after that.
        /// </summary>
        protected virtual void InitSubviewmodels(AbstractDigitalInViewModel _feederDI)
        {
            _sensorInputViewModel = CreateSensorInput();
            _sensorInputViewModel.PropertyChanged += HasChanges_PropertyChanged;
            _measurementViewModel = CreateMeasurement(_sensorInputViewModel);
            _measurementViewModel.PropertyChanged += HasChanges_PropertyChanged;
            _analogOutputViewModel = CreateSensorAnalogOutput(_measurementViewModel);
            _analogOutputViewModel.PropertyChanged += HasChanges_PropertyChanged;
            _digitalOutputViewModel = CreateMeasurementDigitalOutput(_measurementViewModel, _feederDI);
            _digitalOutputViewModel.PropertyChanged += HasChanges_PropertyChanged;
            _measurementViewModel.MeasuringRange = _measurementViewModel.MRangeMax;
            _digitalOutputViewModel.SetDefaultLimits();
        }

        /// <summary>
        /// Only HasChanges notifications matter; any of them recomputes the part's flag as the OR
        /// of all four sub-view-models.
        /// </summary>
        private void HasChanges_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "HasChanges")
            {
                HasChanges = _analogOutputViewModel.HasChanges || _sensorInputViewModel.HasChanges ||
                             _measurementViewModel.HasChanges || _digitalOutputViewModel.HasChanges;
            }
        }


        /// <summary>
        /// These virtual calls run in the base constructor, so a derived class's overrides execute
        /// before that derived constructor's body has run.
        /// </summary>
        public AbstractVibrationSingleChannelPart(byte channelNo, AbstractDigitalInViewModel feederDI)
            : base(channelNo)
        {
            InitDependencies();
            InitSubviewmodels(feederDI);
            InitBlockAddress();
        }

        /// <summary>
        /// Writes the name and version under the channel's paths. The ProfileId flag is set to 1
        /// only for channel 1 or 2, so other channel numbers get name and version only.
        /// </summary>
        protected override void WritePartMetaDataToContainer(DravaRia.AtgCommunication.AtgContainer configContainer)
        {
            var basisinfo = configContainer.GetBlock<BasisInfo>(this._ba_BasisInfo);
            var profileNamePath = AbstractSingleChannelPartFactory.GetProfilePartNamePath(ChannelNo);
            var profileVersionPath = AbstractSingleChannelPartFactory.GetProfilePartVersionPath(ChannelNo);

            basisinfo.SetValue(profileNamePath, ProfilePartName);
            basisinfo.SetValue(profileVersionPath, ProfilePartVersion);
            var bson = ProfileHelper.GetStatusMetaData(configContainer);

            if (ChannelNo == 1)
                bson.SetElement("Data" + ".General.ProfileId1" + ".C", (ushort)1);
            else if (ChannelNo == 2)
                bson.SetElement("Data" + ".General.ProfileId2" + ".C", (ushort)1);

            ProfileHelper.SetStatusMetaData(configContainer, bson);
        }
        protected override void ReadPartMetaDataFromContainer(DravaRia.AtgCommunication.AtgContainer configContainer)
        {
            var basisinfo = configContainer.GetBlock<BasisInfo>(this._ba_BasisInfo);
            var profileNamePath = AbstractSingleChannelPartFactory.GetProfilePartNamePath(ChannelNo);
            var profileVersionPath = AbstractSingleChannelPartFactory.GetProfilePartVersionPath(ChannelNo);

            // The name is checked before the version, so the exception names the first field that
            // differs and nothing further is read.
            if (basisinfo.GetValue<string>(profileNamePath) != ProfilePartName)
                throw new ProfileConstandException("ProfileName");

            if (basisinfo.GetValue<string>(profileVersionPath) != ProfilePartVersion)
                throw new ProfileConstandException("ProfileVersion");
        }

        /// <summary>
        /// Part metadata comes first, then sensor, measurement, digital output and analog output;
        /// ReadFromContainer follows the same order.
        /// </summary>
        public override void WriteToContainer(AtgContainer configContainer)
        {
            WritePartMetaDataToContainer(configContainer);

            _sensorInputViewModel.WriteToContainer(configContainer);
            _measurementViewModel.WriteToContainer(configContainer);
            _digitalOutputViewModel.WriteToContainer(configContainer);
            _analogOutputViewModel.WriteToContainer(configContainer);
        }

        public override void ReadFromContainer(AtgContainer configContainer)
        {
            ReadPartMetaDataFromContainer(configContainer);

            _sensorInputViewModel.ReadFromContainer(configContainer);
            _measurementViewModel.ReadFromContainer(configContainer);
            _digitalOutputViewModel.ReadFromContainer(configContainer);
            _analogOutputViewModel.ReadFromContainer(configContainer);
        }

        /// <summary>
        /// Concatenates the groups in a fixed order: sensor, measurement, analog output, then
        /// digital output.
        /// </summary>
        protected override IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            var list = new List<ProfileConfigGroup>();
            list.AddRange(_sensorInputViewModel.ConfigGroups);
            list.AddRange(_measurementViewModel.ConfigGroups);
            list.AddRange(_analogOutputViewModel.ConfigGroups);
            list.AddRange(_digitalOutputViewModel.ConfigGroups);
            return list;
        }

        /// <summary>
        /// Gets or sets the editor device.
        /// </summary>
        /// <value>The editor device.</value>
        public override IConfigurableDevice EditorDeviceContext
        {
            get => base.EditorDeviceContext;
            set
            {
                // The digital output receives the device context before the base property is set.
                _digitalOutputViewModel.EditorDeviceContext = value;
                base.EditorDeviceContext = value;
            }
        }

        public override AbstractConfigProfile Profile
        {
            // Stores the profile and pushes it to all four sub-view-models; the getter returns
            // only the stored value.
            set
            {
                _profile = value;
                _sensorInputViewModel.Profile = value;
                _measurementViewModel.Profile = value;
                _digitalOutputViewModel.Profile = value;
                _analogOutputViewModel.Profile = value;
            }
            get => _profile;
        }
    }



    public abstract class AbstractVibrationSingleChannelPartFactory : AbstractCommonSingleChannelPartFactory
    {
        public AbstractVibrationSingleChannelPartFactory(string moduleKey, string displayNameId, string profilePartName, string profilePartVersion) 
            : base(moduleKey, displayNameId, profilePartName, profilePartVersion)
        {
        }

        /// <summary>
        /// Looks up BasisInfo at the fixed block address (10, 1). It returns true only when that
        /// block exists and both the name and the version stored under this channel's paths equal
        /// the factory's. A missing block or any mismatch returns false.
        /// </summary>
        public override bool FitsToConfig(byte channelNo, AtgContainer configContainer)
        {
            var basisinfo = configContainer.GetBlock<BasisInfo>((byte)10, (byte)1);
            if (basisinfo != null &&
                basisinfo.GetValue<string>(AbstractSingleChannelPartFactory.GetProfilePartNamePath(channelNo)) == ProfilePartName &&
                basisinfo.GetValue<string>(AbstractSingleChannelPartFactory.GetProfilePartVersionPath(channelNo)) == ProfilePartVersion)
                return true;
            return false;
        }
    }
}
