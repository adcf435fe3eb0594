using CommonDeviceInterface.Profile;
using CommonUIInterface.Wizard;

namespace SpeedyConverterModule.Profile.CalibrationWizard
{
    /// <summary>
    /// Last page of the calibration wizard: tells whether the calibration succeeded (no error
    /// message) and ends the wizard with that result.
    /// </summary>
    public class CalibrationFinishedStep : AbstractWizardPage, IWizardPageWithResult<bool>
    {
        public CalibrationFinishedStep(AbstractConfigProfile profile, string errorMsg)
            : base("SpeedyConverterModule", "lblCalibrationFinished")
        {
            ErrorMsg = errorMsg;
            HasNext = false;
            NextIsActive = false;
            BackIsActive = false;
            CancelIsActive = false;
        }

        public string ErrorMsg { get; }

        public bool Succeeded => string.IsNullOrEmpty(ErrorMsg);

        public bool FinishIsActice => true;

        public bool Finish()
        {
            return Succeeded;
        }

        public override IWizardPage NextPage()
        {
            return null;
        }

        protected override object CreateContent()
        {
            return new CalibrationFinishedStepView() { DataContext = this };
        }
    }
}
