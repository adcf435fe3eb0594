// Stand-in for DevExpress.Xpf.Printing (DevExpress WPF document preview, not served here), plain: the
// preview control shows a report's created document as text, prints it through WPF's print dialog and
// exports it, as plain text, to the file chosen (or given). The publish engine that writes the file
// touches no WPF type.
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Printing;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using DevExpress.Xpf.Printing.PreviewControl;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;

namespace DevExpress.Xpf.Printing
{
    /// <summary>The printer a print goes to.</summary>
    public class PrintOptionsViewModel
    {
        internal PrintOptionsViewModel(PrintDialog dialog)
        {
            Dialog = dialog;
        }

        internal PrintDialog Dialog { get; }
    }

    public class DocumentPreviewControl : ContentControl
    {
        public static readonly DependencyProperty DocumentSourceProperty =
            DependencyProperty.Register(nameof(DocumentSource), typeof(object), typeof(DocumentPreviewControl), new PropertyMetadata(null, OnDocumentSourceChanged));

        public DocumentPreviewControl()
        {
            ExportCommand = new ExportFormatCommand(this);
            PrintCommand = new PrintDocumentCommand(this);
            Loaded += OnLoaded;
        }

        /// <summary>The report to preview.</summary>
        public object DocumentSource
        {
            get => GetValue(DocumentSourceProperty);
            set => SetValue(DocumentSourceProperty, value);
        }

        /// <summary>The previewed document, there once a report is the DocumentSource.</summary>
        public DocumentViewModel Document { get; private set; }

        public ObservableCollection<ExportFormat> HiddenExportFormats { get; } = new ObservableCollection<ExportFormat>();

        /// <summary>Exports to the format given as the command parameter.</summary>
        public ICommand ExportCommand { get; }

        /// <summary>Prints through the print dialog.</summary>
        public ICommand PrintCommand { get; }

        private static void OnDocumentSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (DocumentPreviewControl)d;
            control.Document = null;
            control.Content = null;
            // Only an XtraReport source fills the preview in this stub, and any other value leaves
            // it empty. DevExpress's DocumentSource also takes other sources, such as a printing
            // system, a link, a stream or a file path.
            if (e.NewValue is XtraReport report)
            {
                if (report.PrintingSystem.Document.Lines.Count == 0)
                {
                    report.CreateDocument();
                }

                control.Document = new DocumentViewModel(report.PrintingSystem);
                control.Content = new TextBox
                {
                    IsReadOnly = true,
                    FontFamily = new System.Windows.Media.FontFamily("Consolas"),
                    HorizontalScrollBarVisibility = ScrollBarVisibility.Auto,
                    VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                    Text = string.Join(Environment.NewLine, report.PrintingSystem.Document.Lines)
                };
            }
        }

        protected virtual void OnLoaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>Prints without a dialog, to the named printer or else the default one.</summary>
        public virtual void PrintDirect(string printerName = null)
        {
            var dialog = new PrintDialog();
            if (printerName != null)
            {
                dialog.PrintQueue = new PrintQueue(new LocalPrintServer(), printerName);
            }

            Print(new PrintOptionsViewModel(dialog));
        }

        /// <summary>Asks for the printer, then prints.</summary>
        public virtual void Print()
        {
            var dialog = new PrintDialog();
            if (dialog.ShowDialog() == true)
            {
                Print(new PrintOptionsViewModel(dialog));
            }
        }

        protected virtual void Print(PrintOptionsViewModel printModel)
        {
            if (Document == null)
            {
                return;
            }

            var flow = new FlowDocument { FontFamily = new System.Windows.Media.FontFamily("Consolas"), FontSize = 11 };
            foreach (var line in Document.PrintingSystem.Document.Lines)
            {
                flow.Blocks.Add(new Paragraph(new Run(line)) { Margin = new Thickness(0) });
            }

            printModel.Dialog.PrintDocument(((IDocumentPaginatorSource)flow).DocumentPaginator, "Report");
            Document.PrintingSystem.RaiseEndPrint();
        }

        /// <summary>Asks for the file, then exports the document to it (as plain text).</summary>
        public virtual void Export(ExportFormat? format)
        {
            var exportFormat = format ?? ExportFormat.Pdf;
            if (Document == null || HiddenExportFormats.Contains(exportFormat))
            {
                return;
            }

            var extension = exportFormat.ToString().ToLowerInvariant();
            var dialog = new Microsoft.Win32.SaveFileDialog
            {
                DefaultExt = "." + extension,
                Filter = $"{exportFormat} (*.{extension})|*.{extension}"
            };
            if (dialog.ShowDialog() != true)
            {
                return;
            }

            var options = ExportOptionsViewModel.Create(Document.PrintingSystem, exportFormat);
            options.FileName = dialog.FileName;
            new DocumentPublishEngine(Document.PrintingSystem).Export(options);
        }

        private sealed class ExportFormatCommand : ICommand
        {
            private readonly DocumentPreviewControl _owner;

            public ExportFormatCommand(DocumentPreviewControl owner)
            {
                _owner = owner;
            }

            public event EventHandler CanExecuteChanged
            {
                add { }
                remove { }
            }

            public bool CanExecute(object parameter)
            {
                return true;
            }

            public void Execute(object parameter)
            {
                _owner.Export(parameter as ExportFormat?);
            }
        }

        private sealed class PrintDocumentCommand : ICommand
        {
            private readonly DocumentPreviewControl _owner;

            public PrintDocumentCommand(DocumentPreviewControl owner)
            {
                _owner = owner;
            }

            public event EventHandler CanExecuteChanged
            {
                add { }
                remove { }
            }

            public bool CanExecute(object parameter)
            {
                return true;
            }

            public void Execute(object parameter)
            {
                _owner.Print();
            }
        }
    }
}

namespace DevExpress.Xpf.Printing.PreviewControl
{
    public class DocumentViewModel
    {
        public DocumentViewModel(PrintingSystemBase printingSystem)
        {
            PrintingSystem = printingSystem;
        }

        public PrintingSystemBase PrintingSystem { get; }
    }

    public class ExportOptionsViewModel
    {
        public string FileName { get; set; }

        public bool OpenFileAfterExport { get; set; } = true;

        public static ExportOptionsViewModel Create(PrintingSystemBase printingSystem, ExportFormat format)
        {
            // This stub ignores both arguments, so every export gets the same options, with
            // OpenFileAfterExport set. DevExpress builds the options for the given format.
            return new ExportOptionsViewModel();
        }
    }

    /// <summary>Writes a document to the options' file, as plain text, and reports the progress to 100.</summary>
    public class DocumentPublishEngine
    {
        private readonly PrintingSystemBase _printingSystem;

        public DocumentPublishEngine(PrintingSystemBase printingSystem)
        {
            _printingSystem = printingSystem;
        }

        public void Export(ExportOptionsViewModel options)
        {
            _printingSystem.ProgressReflector.Position = 0;
            File.WriteAllLines(options.FileName, _printingSystem.Document.Lines, Encoding.UTF8);
            _printingSystem.ProgressReflector.Position = 100;
            if (options.OpenFileAfterExport)
            {
                Process.Start(new ProcessStartInfo(options.FileName) { UseShellExecute = true });
            }
        }
    }
}
