/*
 * Wizard pages that can finish: a flag enables finishing, and the generic form returns a typed
 * result.
 */
namespace CommonUIInterface.Wizard
{
    public interface IWizardPageWithResult : IWizardPage
    {
        bool FinishIsActice { get; }
    }

    public interface IWizardPageWithResult<Tresult> : IWizardPageWithResult
    {
        Tresult Finish();
    }
}
