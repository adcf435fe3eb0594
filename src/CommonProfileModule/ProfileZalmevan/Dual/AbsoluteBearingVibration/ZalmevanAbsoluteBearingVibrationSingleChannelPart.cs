/*
 * Defines the profile part for one vibration channel that measures absolute bearing vibration
 * without a machine element. It plugs its own pieces into AbstractVibrationSingleChannelPart: the
 * sensor input, the measurement view model, the setup wizard page, and the name, version and
 * resource key that identify it. The factory reads PROFILE_PART_VERSION from here.
 */
namespace CommonProfileModule.ProfileZalmevan.Dual.AbsoluteBearingVibration
{
    using System.Windows;

    using CommonDeviceInterface.Profile;

    using CommonDeviceInterfaces.ComponentsDatabase;

    using global::CommonProfileModule.Profile;
    using global::CommonProfileModule.Profile.Dual;

    using CommonUIInterfaces.I18n;

    using CommonUIInterface.Wizard;

    using CommonServiceLocator;

    using Prism.Events;

    using WendyBaseInterface.WendyProfile;
    using WendyBaseInterface.WendyProfil;
    
    /// <summary>
    ///     ProfilePart für einen Vibrationskanal einer Schwingungsüberwachung ohne Zuordnung zu einem Maschinenelement.
    ///     Absolut Lagerschwingung.
    /// </summary>
    public class ZalmevanAbsoluteBearingVibrationSingleChannelPart : AbstractVibrationSingleChannelPart
    {
        /// <summary>
        /// The factory passes the same literal to its base instead of this constant, so a rename
        /// has to be made in both places.
        /// </summary>
        public const string PROFILE_PART_NAME = "ZalmevanAbsoluteBearingVibration";
        public const string PROFILE_PART_VERSION = "0.0";

        public ZalmevanAbsoluteBearingVibrationSingleChannelPart(byte channelNo, AbstractDigitalInViewModel _feederDi) : base(channelNo, _feederDi)
        {
        }

        protected override string ProfilePartName
        {
            get { return PROFILE_PART_NAME; }
        }

        protected override string ProfilePartVersion
        {
            get { return PROFILE_PART_VERSION; }
        }

        protected override SensorInputViewModel CreateSensorInput()
        {
            // Only voltage-driven piezoelectric, piezoelectric and seismic sensors pass this
            // filter. The same byte channel number is passed both as an int and cast to
            // ChannelEnum.
            SensorInputViewModel input = new SensorInputViewModel((int)ChannelNo, (ChannelEnum)ChannelNo, x => x is VoltageDrivenPiezoElectricSensor || x is PiezoElectricSensor || x is SeismicSensor);
            // Without a component database, the input keeps no default sensor or Ex protection,
            // and SetOriginals is not called.
            if (_componentDatabase != null)
            {
                input.SelectedSensor = _componentDatabase.DefaultComponent.DefaultPiezoElectricSensor;
                input.SelectedExProtection = _componentDatabase.DefaultComponent.DefaultExProtection;
                input.SetOriginals();
            }
            return input;
        }

        protected override AbstractVibrationMeasurementViewModel CreateMeasurement(ISensorInput sensorInput)
        {
            return new ZalmevanAbsoluteBearingVibrationMeasurementViewModel(this, sensorInput, ChannelNo);
        }

        protected override IWizardSubPage CreateSetupSubPage()
        {
            return new ZalmevanAbsoluteBearingVibrationSingleChannelSetupViewModel(this);
        }

        public override string MeasurementKey
        {
            get { return "lblAbsoluteBearingVibration"; }
        }
    }
}
