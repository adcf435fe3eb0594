// Stand-in for DevExpress.XtraCharts and the report chart control XRChart (DevExpress charting, not
// served here), plain: a chart keeps its titles, series with their points, and an XY diagram with its
// axes, ranges and grid; in a created report document it prints as its titles and points. No WPF.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DevExpress.XtraCharts;

namespace DevExpress.XtraCharts
{
    public class ChartTitle
    {
        public string Text { get; set; }
    }

    public class AxisTitle
    {
        public string Text { get; set; }
    }

    public class SeriesPoint
    {
        public SeriesPoint(double argument, params double[] values)
        {
            NumericalArgument = argument;
            Values = values;
        }

        public double NumericalArgument { get; }

        public double[] Values { get; }
    }

    public class SeriesPointCollection : List<SeriesPoint>
    {
        public void AddPoint(double argument, double value)
        {
            Add(new SeriesPoint(argument, value));
        }
    }

    public class Series
    {
        public string Name { get; set; }

        /// <summary>The member of each data row that gives a point's argument.</summary>
        public string ArgumentDataMember { get; set; }

        /// <summary>The members (separated by ';') of each data row that give a point's values.</summary>
        public string ValueDataMembersSerializable { get; set; }

        public SeriesPointCollection Points { get; } = new SeriesPointCollection();
    }

    public class SeriesCollection : List<Series>
    {
        /// <summary>The series of that name, or null.</summary>
        public Series this[string name] => this.FirstOrDefault(s => s.Name == name);
    }

    public class Range
    {
        public object MinValue { get; set; }

        public object MaxValue { get; set; }
    }

    public class NumericScaleOptions
    {
        public double GridOffset { get; set; }

        public double GridSpacing { get; set; } = 1;
    }

    public class Axis
    {
        public AxisTitle Title { get; } = new AxisTitle();

        public Range VisualRange { get; } = new Range();

        public Range WholeRange { get; } = new Range();

        public NumericScaleOptions NumericScaleOptions { get; } = new NumericScaleOptions();
    }

    public class AxisX : Axis
    {
    }

    public class AxisY : Axis
    {
    }

    public class SecondaryAxisY : AxisY
    {
    }

    public abstract class Diagram
    {
    }

    public class XYDiagram : Diagram
    {
        public AxisX AxisX { get; } = new AxisX();

        public AxisY AxisY { get; } = new AxisY();

        public List<SecondaryAxisY> SecondaryAxesY { get; } = new List<SecondaryAxisY>();
    }
}

namespace DevExpress.XtraReports.UI
{
    public class XRChart : XRControl
    {
        public List<ChartTitle> Titles { get; } = new List<ChartTitle>();

        public SeriesCollection Series { get; } = new SeriesCollection();

        public Diagram Diagram { get; set; } = new XYDiagram();

        /// <summary>The path, in the report's current row, of the rows the data-bound series take their points from; empty: the report's rows.</summary>
        public string DataMember { get; set; }

        internal override bool PrintsBlock => true;

        internal override IEnumerable<string> Print(ReportPrinter printer)
        {
            foreach (var title in Titles.Where(t => !string.IsNullOrEmpty(t.Text)))
            {
                yield return title.Text;
            }

            foreach (var series in Series)
            {
                var points = BoundPoints(printer, series)
                    .Concat(series.Points.Select(p => new object[] { p.NumericalArgument }.Concat(p.Values.Cast<object>()).ToArray()))
                    .Select(p => "(" + string.Join("; ", p.Select(v => Convert.ToString(v, CultureInfo.CurrentCulture))) + ")");
                yield return series.Name + ": " + string.Join(" ", points);
            }
        }

        /// <summary>The points of a data-bound series: argument and values of each row at DataMember; rows with a null value are skipped.</summary>
        private IEnumerable<object[]> BoundPoints(ReportPrinter printer, Series series)
        {
            if (string.IsNullOrEmpty(series.ArgumentDataMember) || string.IsNullOrEmpty(series.ValueDataMembersSerializable))
            {
                yield break;
            }

            var rows = string.IsNullOrEmpty(DataMember)
                ? printer.Report.GetRows()
                : ReportPrinter.PropertyPath(printer.Row, DataMember.Split('.')) as IEnumerable;
            if (rows == null || rows is string)
            {
                yield break;
            }

            var valueMembers = series.ValueDataMembersSerializable.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var row in rows)
            {
                var point = new[] { ReportPrinter.PropertyPath(row, series.ArgumentDataMember.Split('.')) }
                    .Concat(valueMembers.Select(m => ReportPrinter.PropertyPath(row, m.Trim().Split('.'))))
                    .ToArray();
                if (point.All(v => v != null))
                {
                    yield return point;
                }
            }
        }
    }
}
