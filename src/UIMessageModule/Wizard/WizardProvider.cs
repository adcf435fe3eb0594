/*
 * Shows a wizard as a modal window and returns its result, which is the view model's Result and
 * stays default when cancelled. It builds the view model and window for a start page and applies
 * the title, an icon (a global resource if none is given) and the theme. The main view is disabled
 * while the dialog runs. An optional confirmation callback can veto closing the window.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using CommonUIInterface.GlobalResources;
using CommonUIInterface.Wizard;
using System.ComponentModel.Composition;
using CommonUIInterfaces.UiMessages;
using Prism.Regions;

namespace UIMessageModule.Wizard
{
    [Export(typeof(IWizardProvider))]
    public class WizardProvider : IWizardProvider
    {
        [Import]
        private IGlobalResourceManager grm;
        [Import]
        private IMsgProvider msgProvider;

        private Func<bool> ConfirmCloseAction;

        private readonly GlobalResourceDictionary _GlobalResources = new GlobalResourceDictionary();

        [ImportingConstructor]
        public WizardProvider(IRegionManager regionMgr)
        {

        }

        public Tresult ShowWizard<Tresult>(IWizardPage startPage, string title, ImageSource icon, Func<bool> confirmCloseAction = null)
        {

            WizardDialogViewModel<Tresult> vm = new WizardDialogViewModel<Tresult>(startPage);
            var v = new WizardDialog(vm);

            if (confirmCloseAction != null)
            {
                v.Closing += Dialog_Closing;
                // The callback is kept on the provider instance, so a later ShowWizard call with a
                // callback replaces the stored one.
                this.ConfirmCloseAction = confirmCloseAction;
            }


            v.Title = title;
            v.Icon = icon;
            if (v.Icon == null)
                v.Icon = _GlobalResources["ico_device_utility_128"] as ImageSource;

            v.ShowIcon = true;

            grm.SetTheme(v);

            msgProvider.DisableMainView();

            v.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            WindowManager.AddWindow(v);
            // ShowDialog blocks until the window closes, so the main view is re-enabled and the
            // result read only afterwards.
            v.ShowDialog();

            msgProvider.EnableMainView();

            return vm.Result;
        }

        private void Dialog_Closing(object sender, CancelEventArgs e)
        {
            // Returning false from the callback keeps the wizard window open.
            e.Cancel = !ConfirmCloseAction();
        }



    }
}
