using CommonProfileModule.Profile;
using CommonProfileModule.ProfileZalmevan2.Dual.Eccentricity;

namespace CommonProfileModule.ProfileZalmevan2.Dual
{
    /// <summary>
    /// Channel part of the Zalmevan2 card that builds its own sub view models, with digital outputs
    /// that hold operating modes switched by the digital inputs.
    /// </summary>
    public abstract class AbstractCommonOpModeSingleChannelPart : AbstractCommonSingleChannelPart
    {
        protected AbstractDigitalInViewModel _feederDI;

        public AbstractCommonOpModeSingleChannelPart(byte channelNo, AbstractDigitalInViewModel feederDI)
            : base(channelNo)
        {
            _feederDI = feederDI;
        }

        /// <summary>
        /// Leaves the digital input feeder null; no sub view models are built then.
        /// </summary>
        public AbstractCommonOpModeSingleChannelPart(byte channelNo) : base(channelNo)
        {
        }

        protected abstract void InitSubviewmodels();

        protected virtual DigitalOutputViewModel CreateMeasurementDigitalOutput(EccentricityMeasurementViewModel measurement)
        {
            return new Zalmevan2DigitalOutputViewModel(ChannelNo, measurement, _feederDI, measurement);
        }
    }
}
