// Stand-in for DevExpress.XtraReports (DevExpress report engine, a host; not served here), kept plain:
// a report keeps its bands, controls, styles, calculated fields and parameters with their text and
// expression bindings. CreateDocument fills them from the data source (rows grouped by the group
// bands' fields, each row printed through the detail band, subreports with their own data) and puts
// the result, as lines of text, into the report's printing system; that text is what is exported.
// The expression bindings are evaluated by a small interpreter of the expressions the reports use
// (fields, [ReportItems], parameters, arithmetic, comparisons, Is Null, Iif, IsNull, Concat,
// FormatString, Now). No WPF.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using DevExpress.DataAccess.ObjectBinding;
using DevExpress.Drawing;
using DevExpress.Utils;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.Parameters;

namespace DevExpress.XtraReports.UI
{
    public enum BandKind
    {
        TopMargin,
        ReportHeader,
        PageHeader,
        GroupHeader,
        Detail,
        GroupFooter,
        ReportFooter,
        PageFooter,
        BottomMargin,
        SubBand
    }

    public enum XRColumnSortOrder
    {
        None,
        Ascending,
        Descending
    }

    public enum GroupUnion
    {
        None,
        WithFirstDetail
    }

    public enum ReportUnit
    {
        HundredthsOfAnInch,
        TenthsOfAMillimeter
    }

    public enum SnappingMode
    {
        None,
        SnapToGrid
    }


    /// <summary>Which of a style's values a control takes from its style (all true unless set).</summary>
    public class StylePriority
    {
        public bool UseBackColor { get; set; } = true;
        public bool UseBorderColor { get; set; } = true;
        public bool UseBorders { get; set; } = true;
        public bool UseBorderWidth { get; set; } = true;
        public bool UseFont { get; set; } = true;
        public bool UseForeColor { get; set; } = true;
        public bool UsePadding { get; set; } = true;
        public bool UseTextAlignment { get; set; } = true;
    }

    /// <summary>Sets a control's property (Text, Visible, ...) from an expression when the control is printed.</summary>
    public class ExpressionBinding
    {
        /// <summary>
        /// The event name is dropped, so every binding is evaluated when its control prints,
        /// whatever event it names; DevExpress keeps it as the binding's EventName.
        /// </summary>
        public ExpressionBinding(string eventName, string propertyName, string expression)
        {
            PropertyName = propertyName;
            Expression = expression;
        }

        public string PropertyName { get; set; }

        public string Expression { get; set; }
    }

    public class ExpressionBindingCollection : List<ExpressionBinding>
    {
    }

    public class XRControlCollection : IEnumerable<XRControl>
    {
        private readonly List<XRControl> _controls = new List<XRControl>();

        /// <summary>The direct child of that name, or null.</summary>
        public XRControl this[string name] => _controls.FirstOrDefault(c => c.Name == name);

        public void Add(XRControl control)
        {
            _controls.Add(control);
        }

        public void AddRange(XRControl[] controls)
        {
            foreach (var control in controls)
            {
                Add(control);
            }
        }

        public IEnumerator<XRControl> GetEnumerator()
        {
            return _controls.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class XRControl : Component
    {
        public XRControl()
        {
            Controls = new XRControlCollection();
        }

        public string Name { get; set; }

        public virtual string Text { get; set; }

        public bool Visible { get; set; } = true;

        public float Dpi { get; set; } = 100F;

        public float HeightF { get; set; }

        public SizeF SizeF
        {
            get => new SizeF(_widthF, HeightF);
            set
            {
                _widthF = value.Width;
                HeightF = value.Height;
            }
        }

        private float _widthF;

        public PointFloat LocationFloat { get; set; }

        public PaddingInfo Padding { get; set; }

        public BorderSide Borders { get; set; }

        public float BorderWidth { get; set; }

        public Color BorderColor { get; set; }

        public Color BackColor { get; set; }

        public Color ForeColor { get; set; }

        public DXFont Font { get; set; }

        public TextAlignment TextAlignment { get; set; }

        public bool Multiline { get; set; }

        public bool KeepTogether { get; set; }

        public string StyleName { get; set; }

        /// <summary>The format of the printed value, e.g. "{0:n2}".</summary>
        public string TextFormatString { get; set; }

        public StylePriority StylePriority { get; } = new StylePriority();

        public ExpressionBindingCollection ExpressionBindings { get; } = new ExpressionBindingCollection();

        public XRControlCollection Controls { get; }


        /// <summary>The control of that name among the children (and, when deep, their children), or null.</summary>
        public virtual XRControl FindControl(string name, bool deep)
        {
            foreach (var control in Controls)
            {
                if (control.Name == name)
                {
                    return control;
                }
            }

            if (deep)
            {
                foreach (var control in Controls)
                {
                    var found = control.FindControl(name, true);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }

            return null;
        }

        /// <summary>Whether the control prints lines of its own (a subreport, a chart) rather than one cell of a line.</summary>
        internal virtual bool PrintsBlock => false;

        /// <summary>The text this control prints for the current row (its Text binding, else its Text), formatted by TextFormatString.</summary>
        internal virtual IEnumerable<string> Print(ReportPrinter printer)
        {
            var text = printer.Evaluate(this, "Text", Text);
            var value = text is string s ? s : text;
            if (!string.IsNullOrEmpty(TextFormatString) && value != null)
            {
                return new[] { string.Format(CultureInfo.CurrentCulture, TextFormatString, value) };
            }

            return new[] { Convert.ToString(value, CultureInfo.CurrentCulture) ?? string.Empty };
        }
    }

    public class XRLabel : XRControl
    {
    }

    public class XRLine : XRControl
    {
        internal override IEnumerable<string> Print(ReportPrinter printer)
        {
            return Enumerable.Empty<string>();
        }
    }

    public class XRPictureBox : XRControl
    {
        public ImageSizeMode Sizing { get; set; }

        /// <summary>The picture (bound through an "ImageSource" expression binding); a plain document prints no picture.</summary>
        public object ImageSource { get; set; }

        internal override IEnumerable<string> Print(ReportPrinter printer)
        {
            return Enumerable.Empty<string>();
        }
    }

    /// <summary>The page number and page count; the plain document is one page.</summary>
    public class XRPageInfo : XRControl
    {
        internal override IEnumerable<string> Print(ReportPrinter printer)
        {
            var format = string.IsNullOrEmpty(TextFormatString) ? "{0}" : TextFormatString;
            // Both placeholders are always 1 in this stub because the document is one page;
            // DevExpress fills in the real page number and page count for each page.
            return new[] { string.Format(CultureInfo.CurrentCulture, format, 1, 1) };
        }
    }

    /// <summary>Prints another report in place, with that report's own data source.</summary>
    public class XRSubreport : XRControl
    {
        public XtraReport ReportSource { get; set; }

        internal override bool PrintsBlock => true;

        internal override IEnumerable<string> Print(ReportPrinter printer)
        {
            if (ReportSource == null)
            {
                return Enumerable.Empty<string>();
            }

            return ReportSource.PrintLines();
        }
    }

    public class XRControlStyle : Component
    {
        public string Name { get; set; }

        public Color BackColor { get; set; }

        public Color BorderColor { get; set; }

        public BorderSide Borders { get; set; }

        public float BorderWidth { get; set; }

        public DXFont Font { get; set; }

        public Color ForeColor { get; set; }

        public PaddingInfo Padding { get; set; }

        public TextAlignment TextAlignment { get; set; }
    }

    public class XRControlStyleSheet : List<XRControlStyle>
    {
        public XRControlStyle this[string name] => this.FirstOrDefault(s => s.Name == name);
    }

    /// <summary>A field computed from each row by its expression.</summary>
    public class CalculatedField : Component
    {
        public string Name { get; set; }

        public string DisplayName { get; set; }

        public string Expression { get; set; }

        public object DataSource { get; set; }
    }

    public class CalculatedFieldCollection : List<CalculatedField>
    {
        public CalculatedField this[string name] => this.FirstOrDefault(f => f.Name == name);
    }

    public class GroupField
    {
        public GroupField(string fieldName, XRColumnSortOrder sortOrder)
        {
            FieldName = fieldName;
            SortOrder = sortOrder;
        }

        public string FieldName { get; set; }

        public XRColumnSortOrder SortOrder { get; set; }
    }

    public class HierarchyPrintOptions
    {
        public float Indent { get; set; }
    }

    public class ReportPrintOptions
    {
        public int DetailCountAtDesignTime { get; set; }
    }

    public abstract class Band : XRControl
    {
        public abstract BandKind BandKind { get; }

        public List<SubBand> SubBands { get; } = new List<SubBand>();

        /// <summary>Prints the band for the current row: its controls line by line (controls at the same height on one line, left to right), then its sub-bands.</summary>
        internal IEnumerable<string> PrintBand(ReportPrinter printer)
        {
            var lines = new List<string>();
            if (!printer.IsVisible(this))
            {
                return lines;
            }

            var rows = Controls
                .Where(c => printer.IsVisible(c))
                .GroupBy(c => Math.Round(c.LocationFloat.Y))
                .OrderBy(g => g.Key);
            foreach (var row in rows)
            {
                var cells = new List<string>();
                foreach (var control in row.OrderBy(c => c.LocationFloat.X))
                {
                    var printed = control.Print(printer).ToList();
                    if (control.PrintsBlock)
                    {
                        if (cells.Count > 0)
                        {
                            lines.Add(string.Join("\t", cells));
                            cells.Clear();
                        }

                        lines.AddRange(printed);
                    }
                    else if (printed.Count > 0)
                    {
                        cells.Add(string.Join(" ", printed));
                    }
                }

                if (cells.Any(c => c.Length > 0))
                {
                    lines.Add(string.Join("\t", cells));
                }
            }

            foreach (var subBand in SubBands)
            {
                lines.AddRange(subBand.PrintBand(printer));
            }

            return lines;
        }
    }

    public class TopMarginBand : Band
    {
        public override BandKind BandKind => BandKind.TopMargin;
    }

    public class BottomMarginBand : Band
    {
        public override BandKind BandKind => BandKind.BottomMargin;
    }

    public class ReportHeaderBand : Band
    {
        public override BandKind BandKind => BandKind.ReportHeader;
    }

    public class ReportFooterBand : Band
    {
        public override BandKind BandKind => BandKind.ReportFooter;
    }

    public class PageHeaderBand : Band
    {
        public override BandKind BandKind => BandKind.PageHeader;
    }

    public class PageFooterBand : Band
    {
        public override BandKind BandKind => BandKind.PageFooter;
    }

    public class DetailBand : Band
    {
        public override BandKind BandKind => BandKind.Detail;

        public HierarchyPrintOptions HierarchyPrintOptions { get; } = new HierarchyPrintOptions();
    }

    public class SubBand : Band
    {
        public override BandKind BandKind => BandKind.SubBand;
    }

    /// <summary>Printed before each group of rows; Level 0 is the group next to the detail, higher levels enclose it.</summary>
    public class GroupHeaderBand : Band
    {
        public override BandKind BandKind => BandKind.GroupHeader;

        public int Level { get; set; }

        public List<GroupField> GroupFields { get; } = new List<GroupField>();

        public GroupUnion GroupUnion { get; set; }

        public bool RepeatEveryPage { get; set; }
    }

    public class GroupFooterBand : Band
    {
        public override BandKind BandKind => BandKind.GroupFooter;

        public int Level { get; set; }
    }

    public class BandCollection : IEnumerable<Band>
    {
        private readonly List<Band> _bands = new List<Band>();

        /// <summary>The first band of that kind, or null.</summary>
        public Band this[BandKind kind] => _bands.FirstOrDefault(b => b.BandKind == kind);

        /// <summary>The band of that name, or null.</summary>
        public Band this[string name] => _bands.FirstOrDefault(b => b.Name == name);

        /// <summary>The first band of that class, or null.</summary>
        public Band GetBandByType(Type bandType)
        {
            return _bands.FirstOrDefault(b => bandType.IsInstanceOfType(b));
        }

        public void Add(Band band)
        {
            _bands.Add(band);
        }

        public void AddRange(Band[] bands)
        {
            foreach (var band in bands)
            {
                Add(band);
            }
        }

        public IEnumerator<Band> GetEnumerator()
        {
            return _bands.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class XtraReport : XRControl, ISupportInitialize
    {
        public XtraReport()
        {
            Bands = new BandCollection();
        }

        public BandCollection Bands { get; }

        public CalculatedFieldCollection CalculatedFields { get; } = new CalculatedFieldCollection();

        public ParameterCollection Parameters { get; } = new ParameterCollection();

        public XRControlStyleSheet StyleSheet { get; } = new XRControlStyleSheet();

        public List<IComponent> ComponentStorage { get; } = new List<IComponent>();

        public ReportPrintOptions ReportPrintOptions { get; } = new ReportPrintOptions();

        /// <summary>The rows: an enumerable, an ObjectDataSource, or one object.</summary>
        public object DataSource { get; set; }

        /// <summary>The member of the data source that holds the rows, if not the source itself.</summary>
        public string DataMember { get; set; }

        public string DisplayName { get; set; }

        public DXMargins Margins { get; set; }

        public int PageHeight { get; set; }

        public int PageWidth { get; set; }

        public ReportUnit ReportUnit { get; set; }

        public float SnapGridSize { get; set; }

        public SnappingMode SnappingMode { get; set; }

        public string Version { get; set; }

        public PrintingSystemBase PrintingSystem { get; } = new PrintingSystemBase();

        /// <summary>The row being printed; outside printing, the first row.</summary>
        internal object CurrentRow { get; set; }

        internal bool Printing { get; set; }

        /// <summary>Bands hold the controls: a report's FindControl searches its bands.</summary>
        public override XRControl FindControl(string name, bool deep)
        {
            foreach (var band in Bands)
            {
                if (band.Name == name)
                {
                    return band;
                }

                var found = band.FindControl(name, deep);
                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }

        /// <summary>The value of a field (or calculated field) of the current row.</summary>
        public object GetCurrentColumnValue(string columnName)
        {
            var row = Printing ? CurrentRow : GetRows().Cast<object>().FirstOrDefault();
            return new ReportPrinter(this, row).FieldValue(columnName.Split('.'));
        }

        /// <summary>Fills the report from its data source into PrintingSystem.Document.</summary>
        public void CreateDocument()
        {
            var document = new PrintingDocument();
            foreach (var line in PrintLines())
            {
                document.Lines.Add(line);
            }

            PrintingSystem.Document = document;
        }

        internal IEnumerable GetRows()
        {
            IEnumerable rows;
            if (DataSource is ObjectDataSource objectDataSource)
            {
                rows = objectDataSource.GetRows();
            }
            else if (DataSource is string || !(DataSource is IEnumerable enumerable))
            {
                rows = DataSource == null ? Enumerable.Empty<object>() : new[] { DataSource };
            }
            else
            {
                rows = enumerable;
            }

            if (string.IsNullOrEmpty(DataMember))
            {
                return rows;
            }

            var members = new List<object>();
            foreach (var row in rows)
            {
                var value = ReportPrinter.PropertyPath(row, DataMember.Split('.'));
                if (value is IEnumerable items && !(value is string))
                {
                    members.AddRange(items.Cast<object>());
                }
                else if (value != null)
                {
                    members.Add(value);
                }
            }

            return members;
        }

        /// <summary>The report's text: margins, headers, each group and row, footers. With no data source, or no rows, the detail prints once.</summary>
        internal List<string> PrintLines()
        {
            var lines = new List<string>();
            var rows = DataSource == null ? new List<object> { null } : GetRows().Cast<object>().ToList();
            var wasPrinting = Printing;
            Printing = true;
            try
            {
                CurrentRow = rows.FirstOrDefault();
                var printer = new ReportPrinter(this, CurrentRow);
                // The page header prints once here, before all rows, and the page footer once
                // after them; DevExpress prints them on every page of the document.
                foreach (var kind in new[] { BandKind.TopMargin, BandKind.ReportHeader, BandKind.PageHeader })
                {
                    foreach (var band in Bands.Where(b => b.BandKind == kind))
                    {
                        lines.AddRange(band.PrintBand(printer));
                    }
                }

                var headers = Bands.OfType<GroupHeaderBand>().OrderByDescending(h => h.Level).ToList();
                var sortFields = headers.SelectMany(h => h.GroupFields).Where(f => f.SortOrder != XRColumnSortOrder.None).ToList();
                IEnumerable<object> sorted = rows;
                if (sortFields.Count > 0)
                {
                    IOrderedEnumerable<object> ordered = null;
                    foreach (var field in sortFields)
                    {
                        Func<object, object> key = r => new ReportPrinter(this, r).FieldValue(field.FieldName.Split('.'));
                        var comparer = Comparer<object>.Create(ReportPrinter.CompareValues);
                        ordered = ordered == null
                            ? (field.SortOrder == XRColumnSortOrder.Descending ? sorted.OrderByDescending(key, comparer) : sorted.OrderBy(key, comparer))
                            : (field.SortOrder == XRColumnSortOrder.Descending ? ordered.ThenByDescending(key, comparer) : ordered.ThenBy(key, comparer));
                    }

                    sorted = ordered.ToList();
                }

                if (DataSource != null && rows.Count == 0)
                {
                    // No rows: the detail prints once on its own (no groups).
                    CurrentRow = null;
                    foreach (var detail in Bands.Where(b => b.BandKind == BandKind.Detail))
                    {
                        lines.AddRange(detail.PrintBand(new ReportPrinter(this, null)));
                    }
                }
                else
                {
                    PrintGroups(sorted.ToList(), headers, 0, lines);
                }

                foreach (var kind in new[] { BandKind.ReportFooter, BandKind.PageFooter, BandKind.BottomMargin })
                {
                    foreach (var band in Bands.Where(b => b.BandKind == kind))
                    {
                        CurrentRow = rows.LastOrDefault();
                        lines.AddRange(band.PrintBand(new ReportPrinter(this, CurrentRow)));
                    }
                }
            }
            finally
            {
                Printing = wasPrinting;
            }

            return lines;
        }

        private void PrintGroups(List<object> rows, List<GroupHeaderBand> headers, int index, List<string> lines)
        {
            if (index == headers.Count)
            {
                foreach (var row in rows)
                {
                    CurrentRow = row;
                    foreach (var detail in Bands.Where(b => b.BandKind == BandKind.Detail))
                    {
                        lines.AddRange(detail.PrintBand(new ReportPrinter(this, row)));
                    }
                }

                return;
            }

            var header = headers[index];
            var groups = new List<List<object>>();
            if (header.GroupFields.Count == 0)
            {
                groups.Add(rows);
            }
            else
            {
                foreach (var row in rows)
                {
                    var printer = new ReportPrinter(this, row);
                    var key = header.GroupFields.Select(f => printer.FieldValue(f.FieldName.Split('.'))).ToList();
                    var last = groups.LastOrDefault();
                    if (last != null && key.SequenceEqual(header.GroupFields.Select(f => new ReportPrinter(this, last[0]).FieldValue(f.FieldName.Split('.')))))
                    {
                        last.Add(row);
                    }
                    else
                    {
                        groups.Add(new List<object> { row });
                    }
                }
            }

            var footer = Bands.OfType<GroupFooterBand>().FirstOrDefault(f => f.Level == header.Level);
            foreach (var group in groups.Where(g => g.Count > 0))
            {
                CurrentRow = group[0];
                lines.AddRange(header.PrintBand(new ReportPrinter(this, group[0])));
                PrintGroups(group, headers, index + 1, lines);
                if (footer != null)
                {
                    CurrentRow = group[group.Count - 1];
                    lines.AddRange(footer.PrintBand(new ReportPrinter(this, CurrentRow)));
                }
            }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    /// <summary>Evaluates a control's bindings against one row of its report.</summary>
    internal sealed class ReportPrinter
    {
        private readonly XtraReport _report;
        private readonly object _row;

        public ReportPrinter(XtraReport report, object row)
        {
            _report = report;
            _row = row;
        }

        public XtraReport Report => _report;

        public object Row => _row;

        public bool IsVisible(XRControl control)
        {
            return control.Visible && !(Evaluate(control, "Visible", control.Visible) is bool visible && !visible);
        }

        /// <summary>The value of the control's binding for that property, or the given current value when it has none.</summary>
        public object Evaluate(XRControl control, string propertyName, object current)
        {
            var binding = control.ExpressionBindings.LastOrDefault(b => b.PropertyName == propertyName);
            if (binding == null || string.IsNullOrWhiteSpace(binding.Expression))
            {
                return current;
            }

            var value = new ExpressionParser(binding.Expression, this, current).Parse();
            if (propertyName == "Visible" && value != null && !(value is bool))
            {
                value = Convert.ToBoolean(value, CultureInfo.InvariantCulture);
            }

            return value;
        }

        /// <summary>A field of the row; else a calculated field; else a parameter; [ReportItems].[name].[Property] reads a control of the report.</summary>
        public object FieldValue(string[] path)
        {
            if (path.Length == 0)
            {
                return null;
            }

            if (path[0] == "ReportItems" && path.Length >= 2)
            {
                var control = _report.FindControl(path[1], true);
                return control == null ? null : PropertyPath(control, path.Skip(2).ToArray());
            }

            if (path[0] == "Parameters" && path.Length >= 2)
            {
                return _report.Parameters[path[1]]?.Value;
            }

            if (_row != null && HasMember(_row, path[0]))
            {
                return PropertyPath(_row, path);
            }

            var calculated = _report.CalculatedFields[path[0]];
            if (calculated != null && !string.IsNullOrWhiteSpace(calculated.Expression))
            {
                var value = new ExpressionParser(calculated.Expression, this, null).Parse();
                return path.Length == 1 ? value : PropertyPath(value, path.Skip(1).ToArray());
            }

            return null;
        }

        public object ParameterValue(string name)
        {
            return _report.Parameters[name]?.Value;
        }

        private static bool HasMember(object target, string name)
        {
            return target.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance) != null
                || target.GetType().GetField(name, BindingFlags.Public | BindingFlags.Instance) != null;
        }

        public static object PropertyPath(object target, string[] path)
        {
            foreach (var name in path)
            {
                if (target == null)
                {
                    return null;
                }

                var type = target.GetType();
                var property = type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
                if (property != null)
                {
                    target = property.GetValue(target);
                    continue;
                }

                var field = type.GetField(name, BindingFlags.Public | BindingFlags.Instance);
                target = field?.GetValue(target);
            }

            return target;
        }

        public static int CompareValues(object a, object b)
        {
            if (a == null || b == null)
            {
                return a == null ? (b == null ? 0 : -1) : 1;
            }

            if (IsNumber(a) && IsNumber(b))
            {
                return Convert.ToDecimal(a, CultureInfo.InvariantCulture).CompareTo(Convert.ToDecimal(b, CultureInfo.InvariantCulture));
            }

            if (a.GetType() == b.GetType() && a is IComparable comparable)
            {
                return comparable.CompareTo(b);
            }

            return string.CompareOrdinal(Convert.ToString(a, CultureInfo.InvariantCulture), Convert.ToString(b, CultureInfo.InvariantCulture));
        }

        public static bool IsNumber(object value)
        {
            return value is byte || value is sbyte || value is short || value is ushort || value is int || value is uint
                || value is long || value is ulong || value is float || value is double || value is decimal;
        }
    }

    /// <summary>Parses and evaluates one expression (recursive descent, evaluated while parsing).</summary>
    internal sealed class ExpressionParser
    {
        private readonly string _text;
        private readonly ReportPrinter _printer;
        private readonly object _current;
        private int _pos;

        public ExpressionParser(string text, ReportPrinter printer, object current)
        {
            _text = text;
            _printer = printer;
            _current = current;
        }

        public object Parse()
        {
            var value = ParseOr();
            SkipSpace();
            if (_pos < _text.Length)
            {
                throw new FormatException($"Unexpected '{_text.Substring(_pos)}' in the expression {_text}.");
            }

            return value;
        }

        private object ParseOr()
        {
            var left = ParseAnd();
            while (TryKeyword("Or") || TryOperator("||"))
            {
                var right = ParseAnd();
                left = ToBool(left) || ToBool(right);
            }

            return left;
        }

        private object ParseAnd()
        {
            var left = ParseNot();
            while (TryKeyword("And") || TryOperator("&&"))
            {
                var right = ParseNot();
                left = ToBool(left) && ToBool(right);
            }

            return left;
        }

        private object ParseNot()
        {
            if (TryKeyword("Not") || TryOperator("!", "="))
            {
                return !ToBool(ParseNot());
            }

            return ParseComparison();
        }

        private object ParseComparison()
        {
            var left = ParseAdditive();
            while (true)
            {
                if (TryKeyword("Is"))
                {
                    var negate = TryKeyword("Not");
                    if (!TryKeyword("Null"))
                    {
                        throw new FormatException("Null expected after Is in " + _text);
                    }

                    left = negate ? left != null : left == null;
                    continue;
                }

                string op = null;
                foreach (var candidate in new[] { "==", "!=", "<>", "<=", ">=", "=", "<", ">" })
                {
                    if (TryOperator(candidate))
                    {
                        op = candidate;
                        break;
                    }
                }

                if (op == null)
                {
                    return left;
                }

                var right = ParseAdditive();
                var comparison = ReportPrinter.CompareValues(left, right);
                switch (op)
                {
                    case "==":
                    case "=":
                        left = AreEqual(left, right);
                        break;
                    case "!=":
                    case "<>":
                        left = !AreEqual(left, right);
                        break;
                    case "<":
                        left = comparison < 0;
                        break;
                    case ">":
                        left = comparison > 0;
                        break;
                    case "<=":
                        left = comparison <= 0;
                        break;
                    default:
                        left = comparison >= 0;
                        break;
                }
            }
        }

        private object ParseAdditive()
        {
            var left = ParseMultiplicative();
            while (true)
            {
                if (TryOperator("+"))
                {
                    var right = ParseMultiplicative();
                    left = left is string || right is string
                        ? Convert.ToString(left, CultureInfo.CurrentCulture) + Convert.ToString(right, CultureInfo.CurrentCulture)
                        : Arithmetic(left, right, (a, b) => a + b);
                }
                else if (TryOperator("-"))
                {
                    left = Arithmetic(left, ParseMultiplicative(), (a, b) => a - b);
                }
                else
                {
                    return left;
                }
            }
        }

        private object ParseMultiplicative()
        {
            var left = ParseUnary();
            while (true)
            {
                if (TryOperator("*"))
                {
                    left = Arithmetic(left, ParseUnary(), (a, b) => a * b);
                }
                else if (TryOperator("/"))
                {
                    left = Arithmetic(left, ParseUnary(), (a, b) => a / b);
                }
                else if (TryOperator("%"))
                {
                    left = Arithmetic(left, ParseUnary(), (a, b) => a % b);
                }
                else
                {
                    return left;
                }
            }
        }

        private object ParseUnary()
        {
            if (TryOperator("-"))
            {
                return Arithmetic(0, ParseUnary(), (a, b) => a - b);
            }

            return ParsePrimary();
        }

        private object ParsePrimary()
        {
            SkipSpace();
            if (_pos >= _text.Length)
            {
                throw new FormatException("The expression ends early: " + _text);
            }

            var c = _text[_pos];
            if (c == '(')
            {
                _pos++;
                var value = ParseOr();
                Expect(')');
                return value;
            }

            if (c == '\'')
            {
                return ReadString();
            }

            if (char.IsDigit(c) || (c == '.' && _pos + 1 < _text.Length && char.IsDigit(_text[_pos + 1])))
            {
                return ReadNumber();
            }

            if (c == '[')
            {
                var path = new List<string>();
                do
                {
                    SkipSpace();
                    Expect('[');
                    var end = _text.IndexOf(']', _pos);
                    if (end < 0)
                    {
                        throw new FormatException("] expected in " + _text);
                    }

                    path.AddRange(_text.Substring(_pos, end - _pos).Split('.'));
                    _pos = end + 1;
                }
                while (TryOperator(".", "["));

                return _printer.FieldValue(path.ToArray());
            }

            if (c == '?')
            {
                _pos++;
                var name = ReadIdentifier();
                return name.Length == 0 ? _current : _printer.ParameterValue(name);
            }

            var identifier = ReadIdentifier();
            if (identifier.Length == 0)
            {
                throw new FormatException($"Unexpected '{c}' in the expression {_text}.");
            }

            switch (identifier.ToLowerInvariant())
            {
                case "true":
                    return true;
                case "false":
                    return false;
                case "null":
                    return null;
            }

            SkipSpace();
            var arguments = new List<object>();
            Expect('(');
            SkipSpace();
            if (_pos < _text.Length && _text[_pos] == ')')
            {
                _pos++;
            }
            else
            {
                do
                {
                    arguments.Add(ParseOr());
                }
                while (TryOperator(","));

                Expect(')');
            }

            return Call(identifier, arguments);
        }

        private static object Call(string name, List<object> arguments)
        {
            switch (name.ToLowerInvariant())
            {
                case "iif":
                    // Iif(condition1, value1, [condition2, value2, ...] otherwise)
                    for (var i = 0; i + 1 < arguments.Count; i += 2)
                    {
                        if (ToBool(arguments[i]))
                        {
                            return arguments[i + 1];
                        }
                    }

                    return arguments.Count % 2 == 1 ? arguments[arguments.Count - 1] : null;
                case "isnull":
                    return arguments.Count == 1 ? arguments[0] == null : arguments[0] ?? arguments[1];
                case "concat":
                    return string.Concat(arguments.Select(a => Convert.ToString(a, CultureInfo.CurrentCulture)));
                case "formatstring":
                    return string.Format(CultureInfo.CurrentCulture, Convert.ToString(arguments[0], CultureInfo.InvariantCulture), arguments.Skip(1).ToArray());
                case "now":
                    return DateTime.Now;
                default:
                    // Only the functions above are known in this stub, and any other, such as
                    // Round or Trim, throws; DevExpress's expression language evaluates those.
                    throw new NotSupportedException($"The function {name} is not known to the report engine stand-in.");
            }
        }

        private static bool AreEqual(object a, object b)
        {
            if (a == null || b == null)
            {
                return a == null && b == null;
            }

            if (ReportPrinter.IsNumber(a) && ReportPrinter.IsNumber(b))
            {
                return Convert.ToDecimal(a, CultureInfo.InvariantCulture) == Convert.ToDecimal(b, CultureInfo.InvariantCulture);
            }

            return Equals(a, b) || string.Equals(Convert.ToString(a, CultureInfo.InvariantCulture), Convert.ToString(b, CultureInfo.InvariantCulture), StringComparison.Ordinal);
        }

        private static object Arithmetic(object a, object b, Func<double, double, double> operation)
        {
            if (a == null || b == null)
            {
                return null;
            }

            var result = operation(Convert.ToDouble(a, CultureInfo.InvariantCulture), Convert.ToDouble(b, CultureInfo.InvariantCulture));
            var integral = (a is int || a is long || a is short || a is byte) && (b is int || b is long || b is short || b is byte);
            return integral && Math.Abs(result % 1) < double.Epsilon && Math.Abs(result) <= long.MaxValue ? (object)(long)result : result;
        }

        private static bool ToBool(object value)
        {
            return value != null && (value is bool b ? b : Convert.ToBoolean(value, CultureInfo.InvariantCulture));
        }

        private string ReadString()
        {
            var builder = new StringBuilder();
            _pos++;
            while (_pos < _text.Length)
            {
                var c = _text[_pos++];
                if (c == '\'')
                {
                    if (_pos < _text.Length && _text[_pos] == '\'')
                    {
                        builder.Append('\'');
                        _pos++;
                        continue;
                    }

                    return builder.ToString();
                }

                builder.Append(c);
            }

            throw new FormatException("Unterminated string in " + _text);
        }

        private object ReadNumber()
        {
            var start = _pos;
            while (_pos < _text.Length && (char.IsDigit(_text[_pos]) || _text[_pos] == '.'))
            {
                _pos++;
            }

            var number = _text.Substring(start, _pos - start);
            if (number.Contains('.'))
            {
                return double.Parse(number, CultureInfo.InvariantCulture);
            }

            return int.TryParse(number, NumberStyles.Integer, CultureInfo.InvariantCulture, out var i) ? i : (object)long.Parse(number, CultureInfo.InvariantCulture);
        }

        private string ReadIdentifier()
        {
            SkipSpace();
            var start = _pos;
            while (_pos < _text.Length && (char.IsLetterOrDigit(_text[_pos]) || _text[_pos] == '_'))
            {
                _pos++;
            }

            return _text.Substring(start, _pos - start);
        }

        private bool TryKeyword(string keyword)
        {
            SkipSpace();
            if (_pos + keyword.Length <= _text.Length
                && string.Compare(_text, _pos, keyword, 0, keyword.Length, StringComparison.OrdinalIgnoreCase) == 0
                && (_pos + keyword.Length == _text.Length || !char.IsLetterOrDigit(_text[_pos + keyword.Length])))
            {
                _pos += keyword.Length;
                return true;
            }

            return false;
        }

        /// <summary>Takes the operator; with followedBy, "!" only when not followed by it ("!" versus "!="), "." only when followed by it ("[a].[b]").</summary>
        private bool TryOperator(string op, string followedBy = null)
        {
            SkipSpace();
            if (string.CompareOrdinal(_text, _pos, op, 0, op.Length) != 0)
            {
                return false;
            }

            if (followedBy != null)
            {
                var next = _pos + op.Length;
                var follows = next < _text.Length && string.CompareOrdinal(_text, next, followedBy, 0, followedBy.Length) == 0;
                // "!" must not be "!="; "." must be followed by "[".
                if (op == "!" ? follows : !follows)
                {
                    return false;
                }
            }

            _pos += op.Length;
            return true;
        }

        private void Expect(char c)
        {
            SkipSpace();
            if (_pos >= _text.Length || _text[_pos] != c)
            {
                throw new FormatException($"'{c}' expected at {_pos} in the expression {_text}.");
            }

            _pos++;
        }

        private void SkipSpace()
        {
            while (_pos < _text.Length && char.IsWhiteSpace(_text[_pos]))
            {
                _pos++;
            }
        }
    }
}

namespace DevExpress.XtraReports.Parameters
{
    public class Parameter : Component
    {
        private object _value;

        public string Name { get; set; }

        public string Description { get; set; }

        public Type Type { get; set; } = typeof(string);

        public bool Visible { get; set; } = true;

        /// <summary>The value as text (the designer's form); read through Type when Value is not set.</summary>
        public string ValueInfo { get; set; }

        public object Value
        {
            get
            {
                if (_value != null || ValueInfo == null)
                {
                    return _value;
                }

                return Type == typeof(string) ? ValueInfo : Convert.ChangeType(ValueInfo, Type, CultureInfo.InvariantCulture);
            }
            set => _value = value;
        }
    }

    public class ParameterCollection : List<Parameter>
    {
        public Parameter this[string name] => this.FirstOrDefault(p => p.Name == name);
    }
}
