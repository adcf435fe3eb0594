using CommonDAVFramework.Attributes;
using CommonDeviceInterface.Profile;
using CommonUIInterface.Wizard;
using System.ComponentModel;
using SpeedyConverterModule.Profile.CalibrationMethods;

namespace SpeedyConverterModule.Profile.CalibrationWizard
{
    /// <summary>
    /// Asks for the temperature of the sensor before a multipoint calibration of a sensor with
    /// temperature compensation; the multipoint calibration step follows.
    /// </summary>
    [I18NAttribute("SpeedyConverterModule")]
    public class EnterTemperatureStep : AbstractWizardPage
    {
        private readonly AbstractConfigProfile _profile;
        private readonly AbstractMultiPointCalibrationMethod _multiPointCalibrationMethod;
        private readonly bool _resetPointsToDefault;

        public EnterTemperatureStep(AbstractSpeedyDAVViewModel feederInput, AbstractSpeedyDAVViewModel feederMeasurement, AbstractConfigProfile profile,
            AbstractMultiPointCalibrationMethod multiPointCalibrationMethod, bool resetPointsToDefault)
            : base("SpeedyConverterModule", "lblEnterTemperature")
        {
            _profile = profile;
            _multiPointCalibrationMethod = multiPointCalibrationMethod;
            _resetPointsToDefault = resetPointsToDefault;

            HasNext = true;
            NextIsActive = true;
            BackIsActive = false;
            CancelIsActive = true;
        }

        /// <summary>
        /// The sensor temperature in °C, kept as the multipoint method's desired temperature.
        /// </summary>
        [DisplayName("lblTemperature")]
        [Description("lblTemperature")]
        [Group("EnterTemperature")]
        [Order(10)]
        public float Temperature
        {
            get { return _multiPointCalibrationMethod.DesiredTemperature; }
            set
            {
                _multiPointCalibrationMethod.DesiredTemperature = value;
                RaisePropertyChanged(nameof(Temperature));
            }
        }

        public override IWizardPage NextPage()
        {
            return new MultiPointCalibrationStep(_profile, _multiPointCalibrationMethod, _resetPointsToDefault);
        }

        protected override object CreateContent()
        {
            return new EnterTemperatureStepView() { DataContext = this };
        }
    }
}
