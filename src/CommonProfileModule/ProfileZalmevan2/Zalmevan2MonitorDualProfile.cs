using DravaRia.AtgCommunication;
using CommonDeviceInterface.Profile;
using CommonProfileModule.Profile;
using CommonProfileModule.Profile.Dual;
using CommonProfileModule.Profile.Dual.NoFunction;
using WendyBaseInterface.WendyProfil;
using WendyBaseInterface.WendyProfile;

namespace CommonProfileModule.ProfileZalmevan2
{
    /// <summary>
    /// Two-channel profile of the Zalmevan2 card: the Wendy dual profile with the Zalmevan2
    /// digital inputs (operation mode) and the Zalmevan2 channel parts.
    /// </summary>
    public class Zalmevan2MonitorDualProfile : WendyMonitorDualProfile
    {
        /// <summary>
        /// These constants back the overridden ProfileName and ProfileVersion, which
        /// WriteMetaDataToContainer also stores in the basis block.
        /// </summary>
        public const string PROFILE_NAME_ZALMEVAN2 = "Zalmevan2MonitorDualProfile";
        public const string PROFILE_VERSION_ZALMEVAN2 = "0.0";

        public Zalmevan2MonitorDualProfile(AbstractCommonSingleChannelPartFactory inputMeasure1, AbstractCommonSingleChannelPartFactory inputMeasure2)
            : base(inputMeasure1, inputMeasure2)
        {
        }

        public override string ProfileName
        {
            get
            {
                return PROFILE_NAME_ZALMEVAN2;
            }
        }

        public override string ProfileVersion
        {
            get
            {
                return PROFILE_VERSION_ZALMEVAN2;
            }
        }

        /// <summary>
        /// The bypass function of a channel without function is left out.
        /// </summary>
        protected override void InitDigitalInViewModel(AbstractSingleChannelPartFactory inputMeasure1, AbstractSingleChannelPartFactory inputMeasure2)
        {
            DigitalIn = new Zalmevan2DigitalInViewModel(false, inputMeasure1 is NoFunctionSingleChannelPartFactory, inputMeasure2 is NoFunctionSingleChannelPartFactory, true);
            DigitalIn.Profile = this;
        }

        /// <summary>
        /// Adds the Zalmevan2 distance-status and eccentricity parts, which are no subclasses of
        /// the Wendy parts.
        /// </summary>
        protected override ISensorInput GetSensorInput(AbstractSingleChannelPart singleChannel)
        {
            Dual.DistStat.DistStatSingleChannelPart dist = singleChannel as Dual.DistStat.DistStatSingleChannelPart;
            if (null != dist)
                return dist.SensorInput;

            Dual.Eccentricity.EccentricitySingleChannelPart ecc = singleChannel as Dual.Eccentricity.EccentricitySingleChannelPart;
            if (null != ecc)
                return ecc.SensorInput;

            return base.GetSensorInput(singleChannel);
        }
    }
}
