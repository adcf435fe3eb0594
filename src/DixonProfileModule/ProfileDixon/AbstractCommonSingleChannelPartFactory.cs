using CommonDAVFramework.Helper;
using CommonDeviceInterface.Profile;
using DixonProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon.Dual;

namespace DixonProfileModule.ProfileDixon {
    /// <summary>
    /// Adds a profile part version to the base factory; subclasses override Create, since the base
    /// always returns null.
    /// </summary>
    public abstract class AbstractCommonSingleChannelPartFactory : WendyBaseInterface.WendyProfil.AbstractSingleChannelPartFactory {
        public string ProfilePartVersion { get; }

        public AbstractCommonSingleChannelPartFactory(string moduleKey, string displayNameId,
            string profilePartName, string profilePartVersion) : base(moduleKey, displayNameId, profilePartName) {
            ProfilePartVersion = profilePartVersion;
        }

        public virtual AbstractCommonSingleChannelPart Create(byte channelNo,
            AbstractDigitalInViewModel _feederDi, IBasicOperationModeSettings _basicFeeder) {
            return null;
        }
    }

    /// <summary>
    /// Single channel part whose sub view models depend on a digital input feeder.
    /// </summary>
    public abstract class AbstractVibrationOpModeSingleChannelPart : AbstractVibrationSingleChannelPart {
        protected AbstractDigitalInViewModel _feederDI;

        public AbstractVibrationOpModeSingleChannelPart(byte channelNo, AbstractDigitalInViewModel feederDI,
            IBasicOperationModeSettings _basicFeeder) : base(channelNo, feederDI, _basicFeeder) {
            _feederDI = feederDI;
        }

        protected override void InitSubviewmodels(AbstractDigitalInViewModel _feederDI,
            IBasicOperationModeSettings _basicFeeder) {
            // Sub view models are only built once the digital input feeder field has been set;
            // while it is still null the base initialisation is skipped.
            if (this._feederDI != null) {
                base.InitSubviewmodels(_feederDI, _basicFeeder);
            }
        }
    }
}
