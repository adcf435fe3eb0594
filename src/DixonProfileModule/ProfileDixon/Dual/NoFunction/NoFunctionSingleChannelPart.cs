/*
 * Defines a channel part that carries no measurement. It reports null sensor input and null
 * digital output view models, builds no config groups, and its setup page has nothing to set.
 * Writing stamps the part's name and version into the basic info block for the channel and sets
 * the channel's data-log request block. Reading only checks the stored name and version and throws
 * when they do not fit. The profile it is handed is kept and returned unchanged.
 */
using DixonProfileModule.ProfileDixon.DigitalOutputMapping;
using System.Collections.Generic;
using CommonUIInterface.Wizard;
using DravaRia.AtgCommunication;
using WendyBaseInterface.WendyProfile;
using CommonDeviceInterface.Profile;
using WendyBaseInterface.WendyProfil;
using Prism.Events;
using CommonDAVFramework.Attributes;
using DixonProfileModule.Common;
using WendyProfileModule;
using WendyProfileModule.Common;

namespace DixonProfileModule.ProfileDixon.Dual.NoFunction
{
    [I18N("TorvoZo")]
    public class NoFunctionSingleChannelPart : AbstractCommonSingleChannelPart
    {
        /// <summary>
        /// Written on save; on read the class name is also accepted as an alternative.
        /// </summary>
        public const string PROFILE_PART_NAME = "VelneriaNoFunction";
        /// <summary>
        /// The only version IsValidProfileVersion accepts, so a container holding any other version
        /// string fails to read.
        /// </summary>
        public const string PROFILE_PART_VERSION = "0.0";
        public NoFunctionMeasurementViewModel MeasurementViewModel { get; }

        public override string MeasurementKey { get { return "lblNoFunction"; } }

        private AbstractConfigProfile _profile;

        /// <summary>
        /// Both getters return null and the setters discard values, so callers must cope with this
        /// part having neither sensor input nor digital output.
        /// </summary>
        public override SensorInputViewModel SensorInput { get { return null; } protected set { } }
        public override DigitalOutputViewModel DigitalOutputViewModel { get { return null; } protected set { } }

        public NoFunctionSingleChannelPart(byte channelNo) : base(channelNo)
        {
            MeasurementViewModel = new NoFunctionMeasurementViewModel(ChannelNo);
            InitBlockAddress();
        }

        protected override IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            // An empty list, so no configuration groups are offered for this part.
            return new List<ProfileConfigGroup>();
        }

        public override void ReadFromContainer(AtgContainer configContainer)
        {
            var basicInfo = configContainer.GetBlock<BasisInfo>(_ba_BasisInfo);
            var namePath = AbstractSingleChannelPartFactory.GetProfilePartNamePath(ChannelNo);
            var versionPath = AbstractSingleChannelPartFactory.GetProfilePartVersionPath(ChannelNo);
            // When the helper reports inactive, the method returns before both checks, so
            // differing name or version raise no exception.
            if (ProfileHelper.checkInactive())
            {
                return;
            }

            // Either the part name or the literal class name passes; e.g. a container holding
            // "NoFunctionSingleChannelPart" still reads without error.
            if (basicInfo.GetValue<string>(namePath) != ProfilePartName && basicInfo.GetValue<string>(namePath) != "NoFunctionSingleChannelPart")
            {
                throw new ProfileConstandException("ProfileName");
            }

            if (!IsValidProfileVersion(basicInfo.GetValue<string>(versionPath)))
            {
                throw new ProfileConstandException("ProfileVersion");
            }
        }

        public override void WriteToContainer(AtgContainer configContainer)
        {
            var basicInfo = configContainer.GetBlock<BasisInfo>(_ba_BasisInfo);
            basicInfo.SetValue(AbstractSingleChannelPartFactory.GetProfilePartNamePath(ChannelNo), ProfilePartName);
            basicInfo.SetValue(AbstractSingleChannelPartFactory.GetProfilePartVersionPath(ChannelNo), ProfilePartVersion);

            var dataloggerAddress = new BlockAddress(0, 0, 0);
            // The data-log request block for this channel is set against a BlockAddress built from
            // three zeros.
            var dataLogReq = new BlockAddress(70, ChannelNo, 0);

            DataLogReqHelper.SetDataLogReq(configContainer.GetBlock<PelraVia.GeneratedCode.DataLogReq>(dataLogReq), dataloggerAddress);
        }

        protected override CommonUIInterface.Wizard.IWizardSubPage CreateSetupSubPage()
        {
            return new NoFunctionSingleChannelSetupViewModel();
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
                return PROFILE_PART_VERSION;
            }
        }

        public static bool IsValidProfileVersion(string version)
        {
            // Exact string match only; null or "0.1" gives false.
            if (version == PROFILE_PART_VERSION)
            {
                return true;
            }
            return false;
        }

        public override AbstractConfigProfile Profile
        {
            get
            {
                return _profile;
            }
            set
            {
                _profile = value;
            }
        }
        public override IDigitalOutputImpactingSourcesSource DigOutImpactSource { get; protected set; }

    }

}
