/*
 * Extends the DevExpress document preview so the host learns when a print or an export finishes,
 * and shows a localized error dialog when printing fails.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using DevExpress.Xpf.Printing;
using DevExpress.Xpf.Printing.PreviewControl;
using DevExpress.XtraPrinting;
using Prism.Events;
using DevExpress.Xpf.Core;
using System.Reflection;
using log4net;

namespace ReportingModule.Reports
{
  public class CustomDocumentPreviewControl : DocumentPreviewControl
  {
    private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    /// <summary>
    /// Raised with a null sender after an export whose progress reflector reached 100, both from
    /// the toolbar export and from ExportDirectToPdf.
    /// </summary>
    public EventHandler ExportSuccess;
    /// <summary>
    /// Raised after PrintDirect and after the options-dialog Print return; the parameterless Print
    /// does not raise it.
    /// </summary>
    public EventHandler PrintSuccess;
    /// <summary>
    /// Resolved only on first use, so the dictionary lookup happens only when a print error has to
    /// be shown.
    /// </summary>
    private readonly Lazy<ResourceDictionary> GlobalRes = new Lazy<ResourceDictionary>(
      ()=> ServiceLocator.Current.GetInstance<Ii18nManager>().GetResourceDictionary("SharedDictionaries_Gobal")
      );
    public CustomDocumentPreviewControl()
    {
      HiddenExportFormats.Add(ExportFormat.Image);

    }
    protected override void OnLoaded(object sender, RoutedEventArgs e)
    {
      base.OnLoaded(sender, e);
      // Reads Document while the control loads, so a document must already be bound by then or
      // this line throws.
      this.Document.PrintingSystem.EndPrint += PrintingSystem_EndPrint;
    }
    void PrintingSystem_EndPrint(object sender, EventArgs e)
    {

    }
    public override void PrintDirect(string printerName = null)
    {
      base.PrintDirect(printerName);
      PrintSuccess?.Invoke(null, EventArgs.Empty);
    }

    public override void Print()
    {
      // A failure from the base print, such as an error loading the printer settings, is logged
      // and shown in a dialog instead of reaching the caller.
      try
      {
        base.Print();
      }
      catch (Exception ex)
      {
        log.Error("Error while loading settings of systems printers", ex);
        ThemedMessageBox.Show(null, GlobalRes.Value["lblError"] as string, GlobalRes.Value["msgErrorWhilePrintingReport"] as string, MessageBoxButton.OK, MessageBoxResult.OK, MessageBoxImage.Error);
      }

    }
    protected override void Print(PrintOptionsViewModel printModel)
    {
      base.Print(printModel);
      PrintSuccess?.Invoke(null, EventArgs.Empty);
    }
    public override void Export(ExportFormat? format)
    {
      // A new reflector is set before each export, so the Position check below reads this export's
      // progress and not an earlier one's.
      Document.PrintingSystem.ProgressReflector = new DevExpress.XtraPrinting.Native.ReflectorBar(new DevExpress.XtraEditors.ProgressBarControl());
      base.Export(format);
      if (Document.PrintingSystem.ProgressReflector.Position == 100)
      {
        ExportSuccess?.Invoke(null, EventArgs.Empty);
      }
    }
    public void ExportDirectToPdf(string filePath)
    {
      Document.PrintingSystem.ProgressReflector = new DevExpress.XtraPrinting.Native.ReflectorBar(new DevExpress.XtraEditors.ProgressBarControl());

      // Sets the target file name and turns off opening the file afterward, then exports through
      // the publish engine with those options.
      ExportOptionsViewModel options = ExportOptionsViewModel.Create(Document.PrintingSystem, ExportFormat.Pdf);
      options.OpenFileAfterExport = false;
      options.FileName = filePath;
      DocumentPublishEngine publishEngineModel = new DocumentPublishEngine(Document.PrintingSystem);
      publishEngineModel.Export(options);

      if (Document.PrintingSystem.ProgressReflector.Position == 100)
      {
        ExportSuccess?.Invoke(null, EventArgs.Empty);
      }
    }
  }
}
