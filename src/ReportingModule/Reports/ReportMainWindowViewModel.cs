/*
 * Holds the report shown in a preview and a command that exports the preview to PDF; assigning
 * Report builds its document at once.
 */
using System.Windows;
using DevExpress.Mvvm;
using DevExpress.XtraPrinting;
using Prism.Mvvm;
using DevExpress.Xpf;
using DevExpress.Xpf.Printing;
using DevExpress.Xpf.Printing.PreviewControl;
using DevExpress.XtraReports.UI;

namespace ReportingModule.Reports
{
  public class ReportMainWindowViewModel:Prism.Mvvm.BindableBase
  {
    private DelegateCommand<object> _saveAsPdfCmd;
    private XtraReport _report;

    public ReportMainWindowViewModel()
    {
      SaveAsPdfCmd = new DelegateCommand<object>(SaveAsPdf);
    }
    public DelegateCommand<object> SaveAsPdfCmd
    {
      get { return _saveAsPdfCmd; }
      protected set
      {
        _saveAsPdfCmd = value;
        RaisePropertyChanged("SaveAsPdfCmd");
      }
    }
    /// <summary>
    /// The command parameter must be a DocumentPreviewControl, or the cast throws
    /// InvalidCastException.
    /// </summary>
    static void SaveAsPdf(object control)
    {
      ((DocumentPreviewControl)control).ExportCommand.Execute(ExportFormat.Pdf);
    }

    
    public XtraReport Report
    {
      get { return _report; }

      set
      {
        // A null report throws NullReferenceException at the next line, after the field has
        // already been replaced.
        _report = value;
        _report.DisplayName = "Report";
        RaisePropertyChanged("Report");
        UpdateViewModel();
      }
    }


    public void UpdateViewModel()
    {
      Report.CreateDocument();
    }
  }
}
