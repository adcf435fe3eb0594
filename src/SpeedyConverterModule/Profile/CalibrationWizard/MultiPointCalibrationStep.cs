/*
 * Wizard page that runs a multi-point calibration and mirrors the progress state of its view model
 * onto the page, so a view bound to the page sees Progress, ProgressMsg, ShowProgress and
 * ResultOK. Changes from the view model are relayed by property name, and the navigation flags are
 * recomputed when progress visibility or the result changes. Next leads to a send-config step for
 * the same profile.
 */
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonUIInterface.Wizard;
using SpeedyConverterModule.Profile.CalibrationWizard.SendConfigSteps;
using System;
using System.ComponentModel;

namespace SpeedyConverterModule.Profile.CalibrationWizard
{
    public class MultiPointCalibrationStep : AbstractWizardPage, IWizardPageWithSubsequentPage
    {
        private readonly AbstractConfigProfile _profile;
        private readonly Profile.CalibrationMethods.AbstractMultiPointCalibrationMethod _multiPointCalibrationMethod;

        public MultiPointCalibrationStep(AbstractConfigProfile profile, Profile.CalibrationMethods.AbstractMultiPointCalibrationMethod multiPointCalibrationMethod, bool resetPointsToDefault) : base("SpeedyConverterModule", "lblMultiPointCalibration")
        {
            _profile = profile;
            _multiPointCalibrationMethod = multiPointCalibrationMethod;
            // UpdateDefaultPoints(true) runs only when the caller asks for a reset, and before the
            // page subscribes or builds its view.
            if (resetPointsToDefault)
            {
                _multiPointCalibrationMethod.UpdateDefaultPoints(true);
            }
            // An empty property name subscribes to every property change of the view model, and
            // the handler below then filters the changes by name.
            PropertyChangedEventManager.AddHandler(MultiPointCalibrationViewModel, MultiPointCalibrationViewModel_PropertyChanged, "");
            HasNext = true;
            NextIsActive = true;
            BackIsActive = true;
            CancelIsActive = true;
        }

        /// <summary>
        /// Raises the page's own notifications for its same-named pass-through properties, because
        /// the view is bound to the page rather than to the view model.
        /// </summary>
        private void MultiPointCalibrationViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("Progress"))
            {
                RaisePropertyChanged("Progress");
            }
            else if (e.PropertyName.Equals("ProgressMsg"))
            {
                RaisePropertyChanged("ProgressMsg");
            }
            else if (e.PropertyName.Equals("ShowProgress"))
            {
                RaisePropertyChanged("ShowProgress");
                // While progress is shown, every navigation button is locked so the calibration
                // cannot be left mid-run; they come back when it ends, Next only if the result is ok.
                HasNext = !ShowProgress;
                // For example, when progress disappears with ResultOK false, Back and Cancel come
                // back while Next stays disabled.
                NextIsActive = !ShowProgress && ResultOK;
                BackIsActive = !ShowProgress;
                CancelIsActive = !ShowProgress;
            }
            else if (e.PropertyName.Equals("ResultOK"))
            {
                // A result change only touches Next and Cancel: with ShowProgress false, a
                // ResultOK that turns true enables Next, and while progress is shown both stay
                // off.
                NextIsActive = !ShowProgress && ResultOK;
                CancelIsActive = !ShowProgress;
            }
        }

        /// <summary>
        /// This property and the ones below read the view model live on each access, so the page
        /// keeps no copy of the calibration state.
        /// </summary>
        public MultipointCalibrationViewModel MultiPointCalibrationViewModel
        {
            get
            {
                return _multiPointCalibrationMethod.MultiPointCalibrationViewModel;
            }
        }

        public int Progress
        {
            get
            {
                return MultiPointCalibrationViewModel.Progress;
            }
        }

        public string ProgressMsg
        {
            get
            {
                return MultiPointCalibrationViewModel.ProgressMsg;
            }
        }

        public bool ShowProgress
        {
            get
            {
                return MultiPointCalibrationViewModel.ShowProgress;
            }
        }

        public bool ResultOK
        {
            get
            {
                return MultiPointCalibrationViewModel.ResultOK;
            }
        }

        /// <summary>
        /// Always reports no subsequent page and discards any value assigned.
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

        public Func<IDeviceConfig, bool> OverwriteConfigPart { get; set; }

        protected override object CreateContent()
        {
            // The view is bound to the page itself, unlike in the manual step, so the
            // notifications relayed above reach it.
            return new MultiPointCalibrationStepView() { DataContext = this };
        }
        public override IWizardPage NextPage()
        {
            // SubsequentPage always returns null, so the send-config step receives null here,
            // while the overwrite delegate is passed through unchanged.
            return new SendConfigStep(_profile)
            {
                SubsequentPage = SubsequentPage,
                OverwriteConfigPart = OverwriteConfigPart
            };
        }
    }
}
