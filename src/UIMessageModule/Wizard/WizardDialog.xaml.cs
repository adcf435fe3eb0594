/*
 * Hosts the wizard and binds to its view model, handing the view model a CloseAction that closes
 * this window. On Closing it may veto the close, depending on the current page's finish and cancel
 * flags. If the close goes ahead, it tells the page it was canceled, unless the run ended with a
 * non-default result.
 */
namespace UIMessageModule.Wizard
{
    /// <summary>
    /// Interaction logic for WizardDialog.xaml
    /// </summary>
    public partial class WizardDialog
    {
        public WizardDialog(IWizardDialogViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;

            Closing += WizardDialog_Closing;

          
            // Lets the view model close the window from Finish or Cancel without knowing the
            // window type.
            viewModel.CloseAction = () => Close();
        }

        private void WizardDialog_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            var vm = DataContext as IWizardDialogViewModel;
            if (vm != null)
            {
                CommonUIInterface.Wizard.IWizardPage page = vm.CurrentPage;
                var pageWithResult = vm.CurrentPage as CommonUIInterface.Wizard.IWizardPageWithResult;

                if (pageWithResult != null)
                {
                    // A result page that can finish may always close; otherwise closing depends on
                    // CancelIsActive. For example, FinishIsActice false and CancelIsActive false
                    // set e.Cancel to true and keep the window open.
                    if (!pageWithResult.FinishIsActice)
                    {
                        if (!page.CancelIsActive)
                            e.Cancel = true;
                    }

                    // Canceled is called only when the close is not vetoed and no non-default
                    // result was set, so a normal finish does not report a cancel.
                    if (!e.Cancel && !vm.WasFinishedFine)
                    {
                        pageWithResult.Canceled();
                    }
                }
                else if (page != null)
                {
                    // Pages without a result can only be closed while cancelling is allowed.
                    if (!page.CancelIsActive)
                        e.Cancel = true;


                    if (!e.Cancel && !vm.WasFinishedFine)
                    {
                        page.Canceled();
                    }
                }

            }

        }
    }
}
