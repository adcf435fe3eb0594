using System.Windows.Media;
using CommonDeviceInterface.Profile;
using CommonServiceLocator;
using CommonUIInterface.GlobalResources;
using CommonUIInterface.Wizard;
using Prism.Commands;
using SpeedyConverterModule.Profile.CalibrationWizard;

namespace SpeedyConverterModule.Profile.CalibrationMethods
{
    /// <summary>
    /// The calibration offered by the calibration view: it starts the calibration wizard
    /// (SelectCalibrationStep) for the profile; it reads and writes nothing itself.
    /// </summary>
    public class WizzardCalibrationMethod : AbstractCalibrationMethod
    {
        private readonly GlobalResourceDictionary grd = new GlobalResourceDictionary();
        private readonly AbstractSpeedyInputViewModel _feederInput;
        private readonly AbstractSpeedyMeasurementViewModel _feederMeasurement;
        private readonly AbstractSpeedyCalibrationViewModel _feederCalibration;
        private readonly AbstractConfigProfile _profile;

        public WizzardCalibrationMethod(AbstractSpeedyInputViewModel feederInput, AbstractSpeedyMeasurementViewModel feederMeasurement,
            AbstractSpeedyCalibrationViewModel feederCalibration, AbstractConfigProfile profile)
        {
            _feederInput = feederInput;
            _feederMeasurement = feederMeasurement;
            _feederCalibration = feederCalibration;
            _profile = profile;
            StartWizardCmd = new DelegateCommand(() => StartWizard(), () => _profile?.EditorDeviceContext is SpeedyDevice);
        }

        public override string CalibrationDisplayNameId => "lblCalibration";

        public override bool HasChanges
        {
            get { return false; }
            protected set { }
        }

        public DelegateCommand StartWizardCmd { get; }

        /// <summary>
        /// Shows the calibration wizard; true when it ended with a successful calibration.
        /// </summary>
        public bool StartWizard()
        {
            return ServiceLocator.Current.GetInstance<IWizardProvider>().ShowWizard<bool>(
                new SelectCalibrationStep(_feederInput, _feederMeasurement, _feederCalibration, _profile),
                i18nManager.GetResourceDictionary("SpeedyConverterModule")["lblCalibration"] as string,
                grd["ico_speedy"] as ImageSource);
        }

        public override void ReadFromContainer(AbstractSpeedyConfig config)
        {
        }

        public override void WriteToContainer(AbstractSpeedyConfig config)
        {
        }
    }
}
