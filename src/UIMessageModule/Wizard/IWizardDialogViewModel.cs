/*
 * Defines what the wizard window binds to and calls: the current page, the navigation and end
 * commands, and CloseAction. The window assigns CloseAction so the view model can close it, and
 * reads WasFinishedFine on closing to tell a finished run from a cancelled one.
 */
using System;
using CommonUIInterface.Wizard;
using Prism.Commands;

namespace UIMessageModule.Wizard
{
    public interface IWizardDialogViewModel
    {
        Action CloseAction
        {
            get;
            set;
        }

        bool WasFinishedFine
        {
            get;
        }

        IWizardPage CurrentPage
        {
            get;
        }

        DelegateCommand NextCmd
        {
            get;
            set;
        }

        DelegateCommand BackCmd
        {
            get;
            set;
        }

        DelegateCommand FinishCmd
        {
            get;
        }

        DelegateCommand CancelCmd
        {
            get;
        }
    }
}
