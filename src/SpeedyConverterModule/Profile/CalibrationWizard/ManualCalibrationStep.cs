/*
 * Wizard page for manual calibration. It shows a view bound to the manual calibration method and
 * enables Next only while the sensor and cable view models of that method both report an Ok check
 * level. Going forward builds a send-config step for the same profile and hands it the overwrite
 * delegate.
 */
using CommonDeviceInterfaces.Device;
using CommonUIInterface.Wizard;
using CommonDeviceInterface.Profile;
using System;
using System.ComponentModel;
using CommonDAVFramework.Attributes;
using SpeedyConverterModule.Profile.CalibrationWizard.SendConfigSteps;

namespace SpeedyConverterModule.Profile.CalibrationWizard
{
    [I18NAttribute("SpeedyConverterModule")]
    public class ManualCalibrationStep : AbstractWizardPage, IWizardPageWithSubsequentPage
    {
        /// <summary>
        /// Always reports no subsequent page and discards any value assigned, so this page never
        /// chains a further page itself.
        /// </summary>
        public AbstractWizardPage SubsequentPage
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        /// <summary>
        /// This page never calls the delegate; NextPage passes it unchanged to the send-config step
        /// it creates.
        /// </summary>
        public Func<IDeviceConfig, bool> OverwriteConfigPart { get; set; }

        private readonly AbstractConfigProfile Profile;
        private readonly Profile.CalibrationMethods.ManualCalibrationMethod ManualCalibrationMethod;

        public ManualCalibrationStep(AbstractConfigProfile profile, Profile.CalibrationMethods.ManualCalibrationMethod _manualCalibrationMethod):base("SpeedyConverterModule","lblManualCalibration")
        {
            Profile = profile;
            ManualCalibrationMethod = _manualCalibrationMethod;
            // The weak event manager listens only for CheckLevel changes, so the view models do
            // not keep this page alive through their event.
            PropertyChangedEventManager.AddHandler(ManualCalibrationMethod.SensorViewModel, CalibrationMethod_PropertyChanged, "CheckLevel");
            PropertyChangedEventManager.AddHandler(ManualCalibrationMethod.CableViewModel, CalibrationMethod_PropertyChanged, "CheckLevel");
            HasNext = true;
            BackIsActive = true;
            NextIsActive = true;
            CancelIsActive = true;
            // Runs the check once by hand so Next starts disabled unless both levels are already
            // Ok, overriding the true set just above; the handler ignores its arguments, so nulls
            // are fine.
            CalibrationMethod_PropertyChanged(null,null);
        }

        private void CalibrationMethod_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Both levels must be Ok: a sensor at Ok with a cable not at Ok leaves Next disabled.
            NextIsActive = ManualCalibrationMethod.SensorViewModel.CheckLevel == CommonDAVFramework.Helper.CheckLevel.Ok &&
                ManualCalibrationMethod.CableViewModel.CheckLevel == CommonDAVFramework.Helper.CheckLevel.Ok;
        }

        public override IWizardPage NextPage()
        {
            // Each call builds a new send-config step from the stored profile.
            var next = new SendConfigStep(Profile)
            {
                OverwriteConfigPart = OverwriteConfigPart
            };

            return next;
        }

        protected override object CreateContent()
        {
            return new ManualCalibrationStepView() { DataContext = ManualCalibrationMethod };
        }
    }
}
