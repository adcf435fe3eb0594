/*
 * Contract for a wizard page that names the page following it and holds a predicate over a device
 * configuration.
 */
using System;

namespace SpeedyConverterModule.Profile.CalibrationWizard.SendConfigSteps
{
    public interface IWizardPageWithSubsequentPage
    {
        CommonUIInterface.Wizard.AbstractWizardPage SubsequentPage { get; set; }

        Func<CommonDeviceInterfaces.Device.IDeviceConfig, bool> OverwriteConfigPart { get; set; }
    }
}
