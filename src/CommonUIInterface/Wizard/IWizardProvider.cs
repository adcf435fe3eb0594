/*
 * Runs a wizard from a start page with a title and icon and returns a Tresult; confirmCloseAction
 * is optional.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace CommonUIInterface.Wizard
{
    public interface IWizardProvider
    {
        Tresult ShowWizard<Tresult>(IWizardPage startPage, string title, ImageSource icon, Func<bool> confirmCloseAction = null);
    }
}
