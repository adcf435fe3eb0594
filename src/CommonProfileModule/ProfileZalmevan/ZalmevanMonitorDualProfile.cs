/*
 * Specializes the dual monitor profile so it reports its own fixed name and version, both through
 * its properties and in the metadata it writes into a configuration container. Everything else is
 * inherited.
 */
using DravaRia.AtgCommunication;
using CommonDeviceInterface.Profile;
using CommonProfileModule.Profile;
using CommonProfileModule.Profile.Dual;

namespace CommonProfileModule.ProfileZalmevan
{
    public class ZalmevanMonitorDualProfile : WendyMonitorDualProfile
    {
        public const string PROFILE_NAME_ZALMEVAN = "ZalmevanMonitorDualProfile";
        public const string PROFILE_VERSION_ZALMEVAN = "0.0";

        /// <summary>
        /// Both channel factories go to the base unchanged, so channel setup is the same as the
        /// parent's.
        /// </summary>
        public ZalmevanMonitorDualProfile(AbstractCommonSingleChannelPartFactory inputMeasure1, AbstractCommonSingleChannelPartFactory inputMeasure2)
            : base(inputMeasure1, inputMeasure2)
        {
        }

        public override string ProfileName
        {
            get
            {
                return PROFILE_NAME_ZALMEVAN;
            }
        }

        public override string ProfileVersion
        {
            get
            {
                return PROFILE_VERSION_ZALMEVAN;
            }
        }

        protected override void WriteMetaDataToContainer(AtgContainer configContainer)
        {
            // The base runs first, so the two values below are written after the parent's
            // metadata.
            base.WriteMetaDataToContainer(configContainer);
            BasisInfo info = configContainer.GetBlock<BasisInfo>((byte)10, (byte)1);
            // These read the virtual properties rather than the constants, so a subclass
            // overriding ProfileName or ProfileVersion gets its own values stored.
            info.SetValue("Profile.Name", ProfileName);
            info.SetValue("Profile.Version", ProfileVersion);
        }
    }
}
