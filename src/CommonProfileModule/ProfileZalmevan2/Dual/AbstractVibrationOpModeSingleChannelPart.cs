using CommonProfileModule.Profile;
using CommonProfileModule.Profile.Dual;

namespace CommonProfileModule.ProfileZalmevan2.Dual
{
    /// <summary>
    /// Vibration channel part of the Zalmevan2 card: its digital outputs hold operating modes
    /// (multiple thresholds switched by the digital inputs). The sub view models are built once the
    /// digital input feeder is known; derived parts call InitSubviewmodels in their constructor.
    /// </summary>
    public abstract class AbstractVibrationOpModeSingleChannelPart : AbstractVibrationSingleChannelPart
    {
        protected AbstractDigitalInViewModel _feederDI;

        public AbstractVibrationOpModeSingleChannelPart(byte channelNo, AbstractDigitalInViewModel feederDI)
            : base(channelNo, feederDI)
        {
            _feederDI = feederDI;
        }

        protected override void InitSubviewmodels(AbstractDigitalInViewModel _feederDI)
        {
            // The base constructor calls this before the feeder field is set; that call is
            // skipped.
            if (this._feederDI != null)
            {
                base.InitSubviewmodels(_feederDI);
            }
        }

        protected override DigitalOutputViewModel CreateMeasurementDigitalOutput(
            AbstractVibrationMeasurementViewModel measurement, AbstractDigitalInViewModel _feederDI)
        {
            return new Zalmevan2DigitalOutputViewModel((int)ChannelNo, measurement, _feederDI, measurement);
        }
    }
}
