/*
 * Shows the sensor-handling view and always advances to a CalibratingStep for the same profile.
 * Next is always active, while Back and Cancel follow the constructor flag, which defaults to off.
 * The automatic path of the selection page passes true only when it skips sending the
 * configuration.
 */
using CommonDeviceInterface.Profile;
using CommonUIInterface.Wizard;
using SpeedyConverterModule.Profile.CalibrationWizard.SendConfigSteps;

namespace SpeedyConverterModule.Profile.CalibrationWizard
{
    public class ShowSensorHandlingStep : AbstractWizardPage
    {
        #region Fields

        private AbstractConfigProfile _profile;

        #endregion

        #region Constructors

        public ShowSensorHandlingStep(AbstractConfigProfile profile, bool cancelEnabled = false) 
            : base("SpeedyConverterModule", "lblHandleSensor")
        {
            _profile = profile;

            HasNext = true;
            NextIsActive = true;
            BackIsActive = cancelEnabled;
            CancelIsActive = cancelEnabled;
        }

        #endregion

        #region AbstractWizardPage methods

        public override IWizardPage NextPage()
        {
            return new CalibratingStep(_profile);
        }

        #endregion

        #region UserControl methods

        protected override object CreateContent()
        {
            return new ShowSensorHandlingStepView() { DataContext = this };
        }

        #endregion
    }
}
