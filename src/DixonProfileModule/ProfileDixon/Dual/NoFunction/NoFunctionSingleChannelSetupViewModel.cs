/*
 * Wizard page with nothing to set: Next is always enabled, Apply is empty, and every Content read
 * creates a new view.
 */
using CommonUIInterface.Wizard;
using Prism.Mvvm;

namespace DixonProfileModule.ProfileDixon.Dual.NoFunction
{
    public class NoFunctionSingleChannelSetupViewModel : BindableBase, IWizardSubPage
    {
        public bool NextIsActive => true;

        public void Apply()
        {
        }

        public object Content => new NoFunctionSingleChannelSetupView();
    }

}
