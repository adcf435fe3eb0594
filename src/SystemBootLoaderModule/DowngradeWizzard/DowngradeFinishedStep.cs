/*
 * Final page of the downgrade wizard: it holds whether the downgrade succeeded and shows this in a
 * view bound to the page itself, leaving Finish as the only way out.
 */
using System.Windows;
using CommonUIInterface.Wizard;

namespace SystemBootLoaderModule.DowngradeWizzard
{
    public class DowngradeFinishedStep : AbstractWizardPage, IWizardPageWithResult<bool>
    {
        public DowngradeFinishedStep(bool downgradeSuccessful) : base(nameof(SystemBootLoaderModule), "lblDowngradeFinished")
        {
            this.DowngradeSuccessful = downgradeSuccessful;

            // Next, Back and Cancel are all switched off, so the user can only finish.
            this.HasNext = false;
            this.BackIsActive = false;
            this.CancelIsActive = false;
        }

        #region Public Properties

        public bool FinishIsActice => true;

        public bool DowngradeSuccessful { get; }

        #endregion Public Properties

        #region Public Methods
        public bool Finish()
        {
            return true;
        }

        public override IWizardPage NextPage()
        {
            return null;
        }

        protected override object CreateContent()
        {
            // The view binds to this page, so DowngradeSuccessful drives what it shows.
            return new DowngradeFinishedStepView() { DataContext = this };
        }
        #endregion Public Methods
    }
}
