/*
 * Builds the low-frequency relative shaft vibration part for one channel on top of the shared
 * vibration single-channel part. The overrides supply a sensor input that accepts eddy-current
 * sensors and is set up with database defaults, the LF measurement view model built over an
 * ISensorInput, and the LF wizard setup page. The constants give the name and version the part
 * reports, and MeasurementKey gives its label key.
 */
using DravaRia.AtgCommunication;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterface.Profile;
using CommonProfileModule.Profile;
using CommonProfileModule.Profile.Dual;
using CommonProfileModule.ProfileZalmevan.Dual.RelativeShaftVibrationLF;
using CommonUIInterface.Wizard;
using WendyBaseInterface.WendyProfil;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using static WendyProfileModule.ProfileHelper;

namespace CommonProfileModule.ProfileZalmevan.Dual.RelativShaftVibrationLF
{
    public class ZalmevanRelativShaftVibrationLFSingleChannelPart : AbstractVibrationSingleChannelPart
    {
        public ZalmevanRelativShaftVibrationLFSingleChannelPart(byte channelNo, AbstractDigitalInViewModel _feederDi)
            : base(channelNo, _feederDi)
        {
        }

        #region Profile

        /// <summary>
        /// The LF factory passes this same text as its part name literal, so the two must change
        /// together.
        /// </summary>
        public const string PROFILE_PART_NAME = "ZalmevanRelativShaftVibrationLF";

        protected override string ProfilePartName
        {
            get { return PROFILE_PART_NAME; }
        }

        /// <summary>
        /// The factory takes its version from this constant, so both always report the same value.
        /// </summary>
        public const string PROFILE_PART_VERSION = "0.0";

        protected override string ProfilePartVersion
        {
            get { return PROFILE_PART_VERSION; }
        }

        #endregion

        #region Profile-Part Interface

        protected override SensorInputViewModel CreateSensorInput()
        {
            // The filter admits any AbstractEddyCurrentSensor, subclasses included.
            var sensorInput = new SensorInputViewModel((int)ChannelNo, (ChannelEnum)ChannelNo, x => x is AbstractEddyCurrentSensor, null, null);

            // set default component
            if (_componentDatabase != null)
            {
                sensorInput.SelectedSensor = _componentDatabase.DefaultComponent.DefaultEddyCurrentSensorDynamic;
                sensorInput.SelectedConverter = _componentDatabase.DefaultComponent.DefaultConverter;
                sensorInput.SelectedExProtection = _componentDatabase.DefaultComponent.DefaultExProtection;

                // Runs after the three defaults are assigned, so it sees them.
                sensorInput.SetOriginals();
            }

            return sensorInput;
        }
        protected override AbstractVibrationMeasurementViewModel CreateMeasurement(ISensorInput sensorInput)
        {
            // This is the only step that makes the part low-frequency: it swaps in the LF
            // measurement view model.
            return new ZalmevanRelativeShaftVibrationLFMeasurementViewModel(this, sensorInput, ChannelNo);
        }

        protected override IWizardSubPage CreateSetupSubPage()
        {
            return new ZalmevanRelativShaftVibrationLFSingleChannelSetupViewModel(this);
        }

        public override string MeasurementKey
        {
            // Same key the LF factory passes to its base as the label key.
            get { return "lblRelativShaftVibrationLF"; }
        }

        #endregion
    }
}
