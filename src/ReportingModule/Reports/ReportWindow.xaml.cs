using DevExpress.Xpf.Core;

namespace ReportingModule.Reports
{
  /// <summary>
  /// Shows the report of its ReportMainWindowViewModel (the DataContext) in documentPreviewControl1,
  /// with a button that saves it as PDF.
  /// </summary>
  public partial class ReportWindow : ThemedWindow
  {
    public ReportWindow()
    {
      InitializeComponent();
    }
  }
}
