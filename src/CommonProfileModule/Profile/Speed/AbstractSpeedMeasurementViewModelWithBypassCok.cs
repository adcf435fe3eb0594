/*
 * Adds to AbstractSpeedMeasurementViewModel only a path format constant, whose {0} placeholder
 * takes a channel number, and passes its constructor arguments to the base unchanged.
 */
using CommonDeviceInterface.Profile;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule.Interfaces;

namespace CommonProfileModule.Profile.Speed
{
    public abstract class AbstractSpeedMeasurementViewModelWithBypassCok:AbstractSpeedMeasurementViewModel
    {
        protected const string PATH_BYPASS_AFFECTS_CHANNEL_OK = "Data.Channel{0}.BypassAffectsCOk.C";

        public AbstractSpeedMeasurementViewModelWithBypassCok(byte channelNo, AbstractConfigProfile parent, ISensorInput feeder = null)
            : base(channelNo, parent, feeder)
        {
        }
    }
}
