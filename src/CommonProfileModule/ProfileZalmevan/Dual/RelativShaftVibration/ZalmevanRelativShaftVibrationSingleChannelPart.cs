/*
 * Builds the relative shaft vibration part for one channel by extending the shared vibration
 * single-channel part and filling in the pieces it asks for. The overrides supply a sensor input
 * that accepts eddy-current sensors and is set up with database defaults, a Zalmevan measurement
 * view model built over an ISensorInput, and a wizard setup page. The constants give the name and
 * version the part reports, and MeasurementKey gives its label key.
 */
using DravaRia.AtgCommunication;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterface.Profile;
using CommonProfileModule.Profile;
using CommonProfileModule.Profile.Dual;
using CommonProfileModule.ProfileZalmevan.Dual.RelativeShaftVibration;
using CommonProfileModule.ProfileZalmevan.Dual.ShaftBending;
using CommonUIInterface.Wizard;
using WendyBaseInterface.WendyProfil;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using static WendyProfileModule.ProfileHelper;

namespace CommonProfileModule.ProfileZalmevan.Dual.RelativShaftVibration
{
    public class ZalmevanRelativShaftVibrationSingleChannelPart : AbstractVibrationSingleChannelPart
    {
        public ZalmevanRelativShaftVibrationSingleChannelPart(byte channelNo, AbstractDigitalInViewModel _feederDi)
            : base(channelNo, _feederDi)
        {
        }

        #region Profile

        /// <summary>
        /// The factory passes this same text as its part name literal, so the two must change
        /// together.
        /// </summary>
        public const string PROFILE_PART_NAME = "ZalmevanRelativShaftVibration";

        protected override string ProfilePartName
        {
            get { return PROFILE_PART_NAME; }
        }

        /// <summary>
        /// The factory takes its version from this constant, so changing it here changes what both
        /// report.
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
            // ChannelNo is cast both to int and to ChannelEnum for the same input. The filter
            // admits any AbstractEddyCurrentSensor, subclasses included.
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
            return new ZalmevanRelativeShaftVibrationMeasurementViewModel(this, sensorInput, ChannelNo);
        }

        protected override IWizardSubPage CreateSetupSubPage()
        {
            return new ZalmevanRelativShaftVibrationSingleChannelSetupViewModel(this);
        }

        /// <summary>
        /// Same key the factory passes to its base as the label key.
        /// </summary>
        public override string MeasurementKey
        {
            get { return "lblRelativShaftVibration"; }
        }

        #endregion
    }
}
