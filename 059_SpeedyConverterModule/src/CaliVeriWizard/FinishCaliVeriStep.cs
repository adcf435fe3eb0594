using CommonDAVFramework.Attributes;
using CommonDAVFramework.ViewModel;
using CommonAdministrativeInterface.Reporting;
using ReportingModule.Reports;
using ReportingModule.Reports.CaliVeri;
using CommonDAVFramework.Helper;
using Prism.Commands;
using System.Collections.Generic;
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
        readonly CaliVeriReport caliVeriReport;
        private bool _calibrationOutOfTolerances;
        private bool _reportIsVisible;
        private IValueListViewModel _finishCaliViewModel;

        public CaliVeriHeaderInformation Header { get; private set; }
        
        public CaliVeriTools ToolInfo { get; private set; }

        public List<ReportDoubleValue> ISFErrorPercentage { get; set; }

        public bool ButtonsEnabled
        {
            get => _ButtonsEnabled;
            set
            {
                _ButtonsEnabled = value;
                RaisePropertyChanged("ButtonsEnabled");
            }
        }

        public bool CalibrationOutOfTolerances
        {
            get => _calibrationOutOfTolerances;
            set
            {
                _calibrationOutOfTolerances = value;
                RaisePropertyChanged("CalibrationOutOfTolerances");
            }
        }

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
            ButtonsEnabled = FinishCaliViewModel.CheckLevel == CheckLevel.Success;
        }

        private void Rw_Closing(object sender, CancelEventArgs e)
        {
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
            if (caliVeriReport.reportWindow.IsVisible)
            {
                caliVeriReport.reportWindow.Visibility = Visibility.Hidden;
            }
            else
            {
                caliVeriReport.ShowReport(GetReportSource());
                Mouse.OverrideCursor = null;
            }
            ReportIsVisible = !ReportIsVisible;
        }

        private void PrintReport()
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
            caliVeriReport.InnerShowReport(GetReportSource());
            var docPreview = (DevExpress.Xpf.Printing.DocumentPreviewControl)caliVeriReport.reportWindow.FindName("documentPreviewControl1");
            docPreview.PrintCommand.Execute(null);
            Mouse.OverrideCursor = null;

            caliVeriReport.reportWindow.Close();
            caliVeriReport.reportWindow = tmpReportWindow;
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
            caliVeriReport.InnerShowReport(GetReportSource());
            var docPreview = (DevExpress.Xpf.Printing.DocumentPreviewControl)caliVeriReport.reportWindow.FindName("documentPreviewControl1");
            docPreview.ExportCommand.Execute(DevExpress.XtraPrinting.ExportFormat.Pdf);
            Mouse.OverrideCursor = null;

            caliVeriReport.reportWindow.Close();
            caliVeriReport.reportWindow = tmpReportWindow;
            Header.CurrentVersionIsExported = true;
        }

        public DelegateCommand ShowReportCmd { get; set; }

        public DelegateCommand SaveReportCmd { get; set; }

        public DelegateCommand PrintReportCmd { get; }

        public bool Finish()
        {
            //Close report window
            caliVeriReport.reportWindow.Close();
            
            return true;
        }

        private CaliVeriReportSource GetReportSource()
        {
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
