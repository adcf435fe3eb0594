/*
 * Evaluates the measured voltage table once, in the constructor, as the wizard's final step. The
 * constructor writes DSL values back into each point of ToolInfo, fills ISFErrorPercentage and
 * sets CalibrationOutOfTolerances. The page then keeps one CaliVeriReport whose window Rw_Closing
 * only ever hides, so ShowReport can toggle it. Printing and PDF export instead build the report
 * in a temporary invisible window, then restore the original. Remarks writes through to Header and
 * clears the printed and exported flags, which PrintReport and SaveReport set again.
 */
using CommonDAVFramework.Attributes;
using CommonDAVFramework.ViewModel;
using CommonAdministrativeInterface.Reporting;
using ReportingModule.Reports;
using ReportingModule.Reports.CaliVeri;
using CommonDAVFramework.Helper;
using Prism.Commands;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using CommonUIInterface.Wizard;
using UIMessageModule;

namespace SpeedyConverterModule.CaliVeriWizard
{
    [I18N("SpeedyConverterModule")]
    public class FinishCaliVeriStep : AbstractWizardPage, IWizardPageWithResult<bool>
    {
        /// <summary>
        /// Single report object for the page's lifetime; PrintReport and SaveReport swap its
        /// reportWindow field temporarily and must restore it, because Canceled, Finish and
        /// ShowReport act on whatever window it holds.
        /// </summary>
        readonly CaliVeriReport caliVeriReport;
        private bool _calibrationOutOfTolerances;
        private bool _reportIsVisible;
        private IValueListViewModel _finishCaliViewModel;

        public CaliVeriHeaderInformation Header { get; private set; }
        
        public CaliVeriTools ToolInfo { get; private set; }

        /// <summary>
        /// One entry per pair of neighbouring measured points in distance order, so n usable points
        /// give n - 1 entries; passed unchanged to every report source.
        /// </summary>
        public List<ReportDoubleValue> ISFErrorPercentage { get; set; }

        /// <summary>
        /// Mirrors whether FinishCaliViewModel's CheckLevel is Ok;
        /// FinishCaliViewModel_CheckLevelChanged keeps it current.
        /// </summary>
        public bool ButtonsEnabled
        {
            get => _ButtonsEnabled;
            set
            {
                _ButtonsEnabled = value;
                RaisePropertyChanged("ButtonsEnabled");
            }
        }

        /// <summary>
        /// Computed once in the constructor; later edits to ToolInfo do not recompute it.
        /// </summary>
        public bool CalibrationOutOfTolerances
        {
            get => _calibrationOutOfTolerances;
            set
            {
                _calibrationOutOfTolerances = value;
                RaisePropertyChanged("CalibrationOutOfTolerances");
            }
        }

        /// <summary>
        /// Toggled by ShowReport and cleared by Rw_Closing; RemarksActive is its negation.
        /// </summary>
        public bool ReportIsVisible
        {
            get => _reportIsVisible;
            set
            {
                _reportIsVisible = value;
                RaisePropertyChanged("ReportIsVisible");
            }
        }

        private bool _ButtonsEnabled;

        /// <summary>
        /// Evaluates the measured points against the reference line through the center point
        /// (ReferenceSensitivity in V/mm, the output falls with the distance): DSL per point in um
        /// and in percent of the full scale, ISF per interval in percent of the reference
        /// sensitivity, and whether a value lies outside the tolerances.
        /// </summary>
        public FinishCaliVeriStep(CaliVeriHeaderInformation header, CaliVeriTools toolInfo)
            : base("SpeedyConverterModule", "lblCaliVeriFinishTitle")
        {
            Header = header;
            ToolInfo = toolInfo;

            // Only rows with a measured value take part, sorted by distance so that neighbouring
            // entries form the ISF intervals below.
            var points = ToolInfo.MeasuredVoltages.Where(x => x.MeasuredVoltage.HasValue).OrderBy(x => x.Distance).ToList();
            // The reference is the first non-editable row with a value, in table order; without
            // one the point with the smallest distance is used, and with no points center is null
            // and the DSL loop runs zero times.
            var center = ToolInfo.MeasuredVoltages.FirstOrDefault(x => !x.Editable && x.MeasuredVoltage.HasValue) ?? points.FirstOrDefault();
            double sensitivity = Header.ReferenceSensitivity;
            // Full-scale output in volts over the whole range, e.g. 8 V/mm times 2 mm gives 16 V.
            double fullScale = sensitivity * Header.MeasuringRange;
            foreach (var point in center == null ? points.Take(0) : points)
            {
                // Expected voltage lies on a line through the center point that falls by
                // sensitivity per mm; e.g. center -10 V at 1.0 mm, 8 V/mm, point at 1.1 mm expects
                // -10.8 V, so a reading of -10.82 V gives deviation -0.02 V.
                double deviation = point.MeasuredVoltage.Value - (center.MeasuredVoltage.Value - sensitivity * (point.Distance - center.Distance));
                // Negated deviation converted to a gap error: 0.02 / 8 * 1000 = 2.5 um; the zero
                // checks keep a zero sensitivity or range from dividing by zero.
                point.DSL_Micrometer = sensitivity == 0 ? 0 : -deviation / sensitivity * 1000;
                // Same deviation as a share of full scale: 0.02 / 16 * 100 = 0.125 %.
                point.DSL_Percentage = fullScale == 0 ? 0 : -deviation / fullScale * 100;
            }
            ISFErrorPercentage = new List<ReportDoubleValue>();
            for (int i = 1; i < points.Count; i++)
            {
                // Local slope between neighbours, positive when the voltage falls as the gap
                // grows; e.g. -10 V to -12.05 V over 0.25 mm gives 8.2 V/mm.
                double localSensitivity = (points[i - 1].MeasuredVoltage.Value - points[i].MeasuredVoltage.Value) / (points[i].Distance - points[i - 1].Distance);
                // Relative slope error in percent: 8.2 / 8 - 1 = 0.025, stored as 2.5.
                ISFErrorPercentage.Add(new ReportDoubleValue(sensitivity == 0 ? 0 : (localSensitivity / sensitivity - 1) * 100));
            }

            // Out of tolerance if any DSL percentage leaves the linearity band, if
            // MeasuredCenterPoint minus the center row's DesiredVoltage leaves the center-point
            // band, or, unless ISF validation is Off, if any ISF error exceeds IsfTolerance in
            // magnitude; the center tests need a non-null center.
            CalibrationOutOfTolerances =
                points.Any(x => x.DSL_Percentage > ToolInfo.PositiveLinearityTolerance || x.DSL_Percentage < ToolInfo.NegativeLinearityTolerance) ||
                (center != null && ToolInfo.MeasuredCenterPoint - center.DesiredVoltage > ToolInfo.PositiveCenterPointTolerance) ||
                (center != null && ToolInfo.MeasuredCenterPoint - center.DesiredVoltage < ToolInfo.NegativeCenterPointTolerance) ||
                (Header.IsfValidationMode != (byte)ISFValidationEnum.Off && ISFErrorPercentage.Any(x => System.Math.Abs(x.DoubleValue) > ToolInfo.IsfTolerance));

            caliVeriReport = new CaliVeriReport();
            caliVeriReport.reportWindow = new ReportWindow();
            WindowManager.AddWindow(caliVeriReport.reportWindow);
            // Rw_Closing turns closing into hiding, so the same window can be shown again.
            caliVeriReport.reportWindow.Closing += Rw_Closing;

            _finishCaliViewModel = CommonServiceLocator.ServiceLocator.Current.GetInstance<IValueListViewModel>();
            // Anchored pattern matching exactly the group name FinishStep, the group given to
            // Remarks.
            _finishCaliViewModel.Groupfilter = "^FinishStep$";
            _finishCaliViewModel.Model = this;
            // Weak-event subscription, so the view model does not keep this page alive; only
            // CheckLevel changes reach the handler.
            PropertyChangedEventManager.AddHandler(_finishCaliViewModel, FinishCaliViewModel_CheckLevelChanged, nameof(IValueListViewModel.CheckLevel));
            // Initial state, since the handler runs only on later changes.
            ButtonsEnabled = _finishCaliViewModel.CheckLevel == CheckLevel.Ok;

            ShowReportCmd = new DelegateCommand(ShowReport);
            SaveReportCmd = new DelegateCommand(SaveReport);
            PrintReportCmd = new DelegateCommand(PrintReport);

            this.OnPageBack += FinishCaliStep_OnPageBack;

            // Last page: NextPage returns null.
            HasNext = false;
            BackIsActive = true;
            CancelIsActive = true;
        }

        public override void Canceled()
        {
            caliVeriReport.reportWindow.Close();
        }

        void FinishCaliStep_OnPageBack(object sender, System.EventArgs e)
        {
            caliVeriReport.reportWindow.Close();
        }

        private void FinishCaliViewModel_CheckLevelChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            ButtonsEnabled = FinishCaliViewModel.CheckLevel == CheckLevel.Ok;
        }

        private void Rw_Closing(object sender, CancelEventArgs e)
        {
            // Every close request on this window becomes a hide; ReportIsVisible is cleared so
            // ShowReport's toggle stays in step.
            e.Cancel = true;
            ReportIsVisible = false;
            caliVeriReport.reportWindow.Visibility = Visibility.Hidden;
        }

        private void PrintSuccess(object sender, System.EventArgs e)
        {
            Header.CurrentVersionIsPrinted = true;
        }
		
		private void ExportSuccess(object sender, System.EventArgs e)
        {
            Header.CurrentVersionIsExported = true;
        }

        private void ShowReport()
        {
            // A visible window is hidden; otherwise a fresh report source is built, so the report
            // shows the current Remarks and values.
            if (caliVeriReport.reportWindow.IsVisible)
            {
                caliVeriReport.reportWindow.Visibility = Visibility.Hidden;
            }
            else
            {
                caliVeriReport.ShowReport(GetReportSource());
                Mouse.OverrideCursor = null;
            }
            // Flipped after either branch so it tracks the window; RemarksActive follows it.
            ReportIsVisible = !ReportIsVisible;
        }

        private void PrintReport()
        {
            // InnerShowReport and FindName act on caliVeriReport.reportWindow, so a temporary
            // window is swapped in and the current one is kept here for restoring.
            var tmpReportWindow = caliVeriReport.reportWindow;

            //DevExpress uses a power saving trick to compute page rendering to the screen, so the actual printing component postpones page creation
            //In order for the print to be done quickly, all pages needed to be rendered must be actualized
            //We use a ReportWindow that is never shown for this purpose
            caliVeriReport.reportWindow = new ReportWindow()
            {
                Height = 0,
                Width = 0,
                ShowActivated = false,
                ShowInTaskbar = false,
                WindowStyle = WindowStyle.None
            };
            WindowManager.AddWindow(caliVeriReport.reportWindow);
            caliVeriReport.InnerShowReport(GetReportSource());
            var docPreview = (DevExpress.Xpf.Printing.DocumentPreviewControl)caliVeriReport.reportWindow.FindName("documentPreviewControl1");
            docPreview.PrintCommand.Execute(null);
            Mouse.OverrideCursor = null;

            // The temporary window has no Rw_Closing handler, so Close really closes it; restoring
            // the saved window leaves the preview used by ShowReport as it was.
            caliVeriReport.reportWindow.Close();
            caliVeriReport.reportWindow = tmpReportWindow;
            // Marks the current content as printed; editing Remarks clears this again.
            Header.CurrentVersionIsPrinted = true;
        }

        private void SaveReport()
        {
            var tmpReportWindow = caliVeriReport.reportWindow;

            //DevExpress uses a power saving trick to compute page rendering to the screen, so the actual printing component postpones page creation
            //In order for the print to be done quickly, all pages needed to be rendered must be actualized
            //We use a ReportWindow that is never shown for this purpose
            caliVeriReport.reportWindow = new ReportWindow()
            {
                Height = 0,
                Width = 0,
                ShowActivated = false,
                ShowInTaskbar = false,
                WindowStyle = WindowStyle.None
            };
            WindowManager.AddWindow(caliVeriReport.reportWindow);
            // Same hidden-window sequence as PrintReport, ending in a PDF export instead of
            // printing.
            caliVeriReport.InnerShowReport(GetReportSource());
            var docPreview = (DevExpress.Xpf.Printing.DocumentPreviewControl)caliVeriReport.reportWindow.FindName("documentPreviewControl1");
            docPreview.ExportCommand.Execute(DevExpress.XtraPrinting.ExportFormat.Pdf);
            Mouse.OverrideCursor = null;

            caliVeriReport.reportWindow.Close();
            caliVeriReport.reportWindow = tmpReportWindow;
            // Cleared again by the Remarks setter.
            Header.CurrentVersionIsExported = true;
        }

        public DelegateCommand ShowReportCmd { get; set; }

        public DelegateCommand SaveReportCmd { get; set; }

        public DelegateCommand PrintReportCmd { get; }

        /// <summary>
        /// Page result for IWizardPageWithResult&lt;bool&gt;: true after calling Close on the
        /// report window.
        /// </summary>
        public bool Finish()
        {
            //Close report window
            caliVeriReport.reportWindow.Close();
            
            return true;
        }

        private CaliVeriReportSource GetReportSource()
        {
            // New source on every call, built from the current Header, ToolInfo and ISF list.
            var source = new CaliVeriReportSource (Header, ToolInfo, ISFErrorPercentage);
            return source;
        }

        public bool FinishIsActice
        {
            get { return true; }
        }

        public override IWizardPage NextPage()
        {
            return null;
        }

        protected override object CreateContent()
        {
            return new FinishCaliVeriStepView { DataContext = this };
        }

        public IValueListViewModel FinishCaliViewModel
        {
            get => _finishCaliViewModel;
            set
            {
                _finishCaliViewModel = value;
                RaisePropertyChanged("FinishCaliViewModel");
            }
        }

        /// <summary>
        /// Negation of ReportIsVisible, named in the Active attribute of Remarks.
        /// </summary>
        public bool RemarksActive
        {
            get
            {
                return !ReportIsVisible;
            }
        }

        [DisplayName("lblRemarksForReport")]
        [Description("lblRemarksForReport")]
        [Active("!RemarksActive")]
        [Group("FinishStep")]
        [Cardinality(150, "ascii")]
        [Order(20)]
        public string Remarks
        {
            get
            {
                return Header.Remarks;
            }

            // Writes through to Header and clears both flags, so a report printed or exported
            // before the edit no longer counts as current.
            set
            {
                Header.Remarks = value;
                RaisePropertyChanged("Remarks");
                Header.CurrentVersionIsExported = false;
                Header.CurrentVersionIsPrinted = false;
            }
        }
    }
}
