/*
 * Hosts chart items (axes, series, crosshairs) in an ItemsControl together with a zoom rectangle
 * and a move arrow that it owns, and turns mouse input into changes of axis ranges. A new
 * ChartItemsSource rebuilds Items with the two overlays first and the source items after them.
 * Each Items change runs OnItemsChanged, which links series to axes by id, fits the ranges to the
 * data and refills crosshair legends. Mouse down starts a drag or applies a zoom step, mouse move
 * previews the drag, and mouse up commits it to every axis range. Size changes recompute the plot
 * rectangle, and every range change ends with UpdatePoints asking each series to recompute its
 * points.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace GenericUIModule.Chart
{
    public partial class ChartControl : ItemsControl
    {
        /// <summary>
        /// Plot area in control coordinates, computed in UpdateAxis from the size minus per-axis
        /// margins and copied to every chart item.
        /// </summary>
        public static readonly DependencyProperty ChartRangeProperty = DependencyProperty.Register("ChartRange", typeof(Rect), typeof(ChartControl), new PropertyMetadata(new Rect(0d, 0d, 0d, 0d)));
        public static readonly DependencyProperty ChartItemsSourceProperty = DependencyProperty.Register("ChartItemsSource", typeof(IEnumerable<IChartItem>), typeof(ChartControl), new PropertyMetadata(null, OnChartItemsSourcePropertyChange));
        /// <summary>
        /// Registered under the name ZoomAndMoveEnabled, which the wrapper below uses. When false,
        /// the wheel, mouse-down and mouse-up handlers return at once, but mouse move still updates
        /// the overlays and crosshairs.
        /// </summary>
        public static readonly DependencyProperty AndMoveProperty = DependencyProperty.Register("ZoomAndMoveEnabled", typeof(bool), typeof(ChartControl), new PropertyMetadata(true));

        /// <summary>
        /// Four modes for a plain left click, kept mutually exclusive by the shared callback;
        /// zoom-rectangle is the default.
        /// </summary>
        public static readonly DependencyProperty UseZoomFctProperty = DependencyProperty.Register("UseZoomFct", typeof(bool), typeof(ChartControl), new PropertyMetadata(true, OnLeftMouseBtnFctPropertyChange));
        public static readonly DependencyProperty UseMoveFctProperty = DependencyProperty.Register("UseMoveFct", typeof(bool), typeof(ChartControl), new PropertyMetadata(false, OnLeftMouseBtnFctPropertyChange));
        public static readonly DependencyProperty UseZoomInFctProperty = DependencyProperty.Register("UseZoomInFct", typeof(bool), typeof(ChartControl), new PropertyMetadata(false, OnLeftMouseBtnFctPropertyChange));
        public static readonly DependencyProperty UseZoomOutFctProperty = DependencyProperty.Register("UseZoomOutFct", typeof(bool), typeof(ChartControl), new PropertyMetadata(false, OnLeftMouseBtnFctPropertyChange));

        public Rect ChartRange
        {
            get { return (Rect)GetValue(ChartRangeProperty); }
            set { SetValue(ChartRangeProperty, value); }
        }

        public IEnumerable<IChartItem> ChartItemsSource
        {
            get { return (IEnumerable<IChartItem>)GetValue(ChartItemsSourceProperty); }
            set { SetValue(ChartItemsSourceProperty, value); }
        }

        private static void OnChartItemsSourcePropertyChange(DependencyObject dpo, DependencyPropertyChangedEventArgs e)
        {
            var chartControl = dpo as ChartControl;
            if (chartControl != null)
            {
                // The inner setter does the unsubscribe, rebuild and resubscribe; a value that is
                // not an IEnumerable<IChartItem> becomes null.
                chartControl.InnerChartItemsSource = e.NewValue as IEnumerable<IChartItem>;
            }
        }

        public bool ZoomAndMoveEnabled
        {
            get { return (bool)GetValue(AndMoveProperty); }
            set { SetValue(AndMoveProperty, value); }
        }

        public bool UseZoomFct
        {
            get { return (bool)GetValue(UseZoomFctProperty); }
            set { SetValue(UseZoomFctProperty, value); }
        }

        public bool UseMoveFct
        {
            get { return (bool)GetValue(UseMoveFctProperty); }
            set { SetValue(UseMoveFctProperty, value); }
        }

        public bool UseZoomInFct
        {
            get { return (bool)GetValue(UseZoomInFctProperty); }
            set { SetValue(UseZoomInFctProperty, value); }
        }

        public bool UseZoomOutFct
        {
            get { return (bool)GetValue(UseZoomOutFctProperty); }
            set { SetValue(UseZoomOutFctProperty, value); }
        }

        /// <summary>
        /// Setting one flag true sets the other three false; each of those nested SetValue calls
        /// reenters here with false and does nothing, so there is no cascade. Example: UseMoveFct =
        /// true clears UseZoomFct, UseZoomInFct and UseZoomOutFct. Setting a flag false clears
        /// nothing, so all four can be off, leaving only the Shift and Ctrl drags on the left
        /// button.
        /// </summary>
        private static void OnLeftMouseBtnFctPropertyChange(DependencyObject dpo, DependencyPropertyChangedEventArgs e)
        {
            var chartControl = dpo as ChartControl;
            if (chartControl != null)
            {
                // NewValue arrives boxed, so Equals compares the bool value rather than the
                // reference.
                if (e.NewValue.Equals(true))
                {
                    if (e.Property == UseZoomFctProperty)
                    {
                        chartControl.UseMoveFct = false;
                        chartControl.UseZoomInFct = false;
                        chartControl.UseZoomOutFct = false;
                    }

                    if (e.Property == UseMoveFctProperty)
                    {
                        chartControl.UseZoomFct = false;
                        chartControl.UseZoomInFct = false;
                        chartControl.UseZoomOutFct = false;
                    }

                    if (e.Property == UseZoomInFctProperty)
                    {
                        chartControl.UseZoomFct = false;
                        chartControl.UseMoveFct = false;
                        chartControl.UseZoomOutFct = false;
                    }

                    if (e.Property == UseZoomOutFctProperty)
                    {
                        chartControl.UseZoomFct = false;
                        chartControl.UseMoveFct = false;
                        chartControl.UseZoomInFct = false;
                    }
                }
            }
        }

        private IEnumerable<IChartItem> _innerChartItemsSource;
        /// <summary>
        /// The order matters: detach from the old collection, store the new one, rebuild Items
        /// immediately, then listen to the new one only if it raises change notifications. The weak
        /// event manager keeps the source collection from holding this control alive.
        /// </summary>
        private IEnumerable<IChartItem> InnerChartItemsSource
        {
            get { return _innerChartItemsSource; }
            set
            {
                if (_innerChartItemsSource != null && _innerChartItemsSource is INotifyCollectionChanged)
                {
                    CollectionChangedEventManager.RemoveHandler((INotifyCollectionChanged)_innerChartItemsSource, ChartControl_CollectionChanged);
                }
                _innerChartItemsSource = value;
                // Null sender and arguments are fine because the handler ignores both.
                ChartControl_CollectionChanged(null, null);
                if (_innerChartItemsSource != null && _innerChartItemsSource is INotifyCollectionChanged)
                {
                    CollectionChangedEventManager.AddHandler((INotifyCollectionChanged)_innerChartItemsSource, ChartControl_CollectionChanged);
                }
            }
        }

        /// <summary>
        /// Any kind of collection change rebuilds Items from scratch: clear, the two overlays, then
        /// every source item in order. Each Clear and Add raises OnItemsChanged, so axis linking
        /// and range fitting run once per item. UpdateAxis then recomputes the margins for the new
        /// axis counts.
        /// </summary>
        private void ChartControl_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Items.Clear();
            Items.Add(zoom);
            Items.Add(move);
            if (_innerChartItemsSource != null)
            {
                foreach (var val in _innerChartItemsSource)
                {
                    Items.Add(val);
                }
            }
            UpdateAxis();
        }

        /// <summary>
        /// Overlays owned by the control; they survive every rebuild and show only during a drag,
        /// through their Visible property.
        /// </summary>
        readonly ZoomWindow zoom = new ZoomWindow();
        readonly MoveArrow move = new MoveArrow();
        
        public ChartControl()
        {
            // The overlays are added here so they exist before any source is assigned.
            InitializeComponent();
            Items.Add(zoom);
            Items.Add(move);
            this.SizeChanged += ChartControl_SizeChanged;
            this.MouseDown += ChartControl_MouseDown;
            this.MouseUp += ChartControl_MouseUp;
            this.MouseMove += ChartControl_MouseMove;
            this.MouseWheel += ChartControl_MouseWheel;
        }

        /// <summary>
        /// Ctrl zooms every axis around the cursor, Shift scrolls only bottom X axes, and Alt
        /// scrolls only Y axes, by 5% of the span per wheel event. Ctrl is tested first, so
        /// Ctrl+Shift zooms.
        /// </summary>
        private void ChartControl_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (!ZoomAndMoveEnabled)
                return;

            if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
            {
                foreach (var item in Items.OfType<AbstractAxis>())
                {
                    var toUnit = item.ProjectPoint(e.GetPosition(this));
                    if (e.Delta > 0)
                    {
                        // Scales the distance from the cursor value to each end, so that value
                        // stays put. Example: range 0..100, cursor at 40, delta > 0 gives 4..94;
                        // delta < 0 gives -4..106.
                        item.SetRange(toUnit - (toUnit - item.RangeMin) * 0.9, toUnit + (item.RangeMax - toUnit) * 0.9);
                    }
                    if (e.Delta < 0)
                    {
                        item.SetRange(toUnit - (toUnit - item.RangeMin) * 1.1, toUnit + (item.RangeMax - toUnit) * 1.1);
                    }
                }
                UpdatePoints();
            }
            else if (Keyboard.Modifiers.HasFlag(ModifierKeys.Shift))
            {
                foreach (var item in Items.OfType<BottomXAxis>())
                {
                    var range = item.RangeMax - item.RangeMin;
                    if (e.Delta > 0)
                    {
                        // Example: range 10..20 gives 9.5..19.5 for delta > 0 and 10.5..20.5 for
                        // delta < 0.
                        item.SetRange(item.RangeMin - range * 0.05, item.RangeMax - range * 0.05);
                    }
                    if (e.Delta < 0)
                    {
                        item.SetRange(item.RangeMin + range * 0.05, item.RangeMax + range * 0.05);
                    }
                }
                UpdatePoints();
            }
            else if (Keyboard.Modifiers.HasFlag(ModifierKeys.Alt))
            {
                foreach (var item in Items.OfType<YAxis>())
                {
                    var range = item.RangeMax - item.RangeMin;
                    if (e.Delta > 0)
                    {
                        item.SetRange(item.RangeMin - range * 0.05, item.RangeMax - range * 0.05);
                    }
                    if (e.Delta < 0)
                    {
                        item.SetRange(item.RangeMin + range * 0.05, item.RangeMax + range * 0.05);
                    }
                }
                UpdatePoints();
            }
            else
            {
                // With no modifier the event stays unhandled, so it can bubble to an enclosing
                // element.
                e.Handled = false;
            }
        }

        /// <summary>
        /// Runs on every add and clear. Each series gets the first axis whose Id matches its
        /// XAxisId or YAxisId, or null if none matches. SetInitRange then refits all ranges, so any
        /// Items change discards the user's zoom. Each crosshair gets one legend entry per two-axis
        /// series, and the base call comes last.
        /// </summary>
        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            foreach (var series in Items.OfType<ISeries>())
            {
                series.XAxis = Items.OfType<AbstractAxis>().FirstOrDefault(x => x.Id == series.XAxisId);
            }
            foreach (var series in Items.OfType<IXAndYAxisSeries>())
            {
                series.YAxis = Items.OfType<AbstractAxis>().FirstOrDefault(x => x.Id == series.YAxisId);
            }
            SetInitRange();
            foreach (var item in Items.OfType<CrossHair>())
            {
                item.Info.Clear();
                foreach (var series in Items.OfType<IXAndYAxisSeries>())
                {
                    item.Info.Add(new LegendItem() { Line = series });
                }
            }
            base.OnItemsChanged(e);
        }

        /// <summary>
        /// Left button up commits whichever drag is visible; right button up restores the fitted
        /// ranges.
        /// </summary>
        private void ChartControl_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (!ZoomAndMoveEnabled)
                return;

            if (e.ChangedButton == MouseButton.Left)
            {
                if (zoom.Visible == Visibility.Visible)
                {
                    zoom.Stop = e.GetPosition(this);
                    zoom.Visible = Visibility.Collapsed;
                    var l = zoom.Stop - zoom.Start;
                    // Drags of 5 units or less count as clicks and leave the ranges unchanged.
                    if (l.Length > 5)
                    {
                        foreach (var item in Items.OfType<AbstractAxis>())
                        {
                            var s = item.ProjectPoint(zoom.Start);
                            var p = item.ProjectPoint(zoom.Stop);
                            // Min and Max keep the range ascending whatever the drag direction.
                            item.SetRange(Math.Min(s, p), Math.Max(s, p));
                        }
                        UpdatePoints();
                    }
                }

                if (move.Visible == Visibility.Visible)
                {
                    move.Stop = e.GetPosition(this);
                    move.Visible = Visibility.Collapsed;
                    foreach (var item in Items.OfType<AbstractAxis>())
                    {
                        // The drag length in axis units is subtracted, so the data follows the
                        // cursor. Example: start projects to 10 and stop to 12 on an axis at
                        // 0..100, so the range becomes -2..98.
                        var delta = item.ProjectPoint(move.Stop) - item.ProjectPoint(move.Start);
                        item.SetRange(item.RangeMin - delta, item.RangeMax - delta);
                    }
                    foreach (var item in Items.OfType<ISeries>())
                    {
                        // Clears the pixel preview offsets from MouseMove now that the ranges
                        // include the move.
                        item.MoveX = 0;
                        item.MoveY = 0;
                    }

                    UpdatePoints();
                }
            }
            if (e.ChangedButton == MouseButton.Right)
            {
                SetInitRange();
            }
        }

        /// <summary>
        /// Bottom X axes are fitted before Y axes because waveform Y extents are read within the X
        /// range of each series' own axis.
        /// </summary>
        public void SetInitRange()
        {
            // min and max are declared per bottom axis, so each axis fits only its own series.
            // The Y pass uses the X range of each series' own axis.
            foreach (var axis in Items.OfType<BottomXAxis>())
            {
                double min = Double.MaxValue;
                double max = Double.MinValue;
                bool hasAny = false;
                foreach (var series in Items.OfType<LineSeries>().Where(x => x.XAxisId == axis.Id && x.WaveForm != null))
                {
                    min = Math.Min(series.WaveForm.TimeOffset, min);
                    // End time is the sample count divided by the frequency plus the offset; 1000
                    // samples at 500 with offset 2 end at 4.
                    max = Math.Max(series.WaveForm.NumberOfSample / series.WaveForm.SampleFrequency + series.WaveForm.TimeOffset, max);
                    hasAny = true;
                }
                foreach (var series in Items.OfType<XYSeries>().Where(x => x.XAxisId == axis.Id && x.PointsIn != null && x.PointsIn.Any()))
                {
                    min = Math.Min(series.PointsIn.Min(x => x.X), min);
                    max = Math.Max(series.PointsIn.Max(x => x.X), max);
                    hasAny = true;
                }
                foreach (var series in Items.OfType<SingleLine>().Where(x => x.XAxisId == axis.Id && x.Orientation == System.Windows.Controls.Orientation.Vertical && !Double.IsNaN(x.ValueIn)))
                {
                    min = Math.Min(series.ValueIn, min);
                    max = Math.Max(series.ValueIn, max);
                    hasAny = true;
                }

                // An axis with no contributing series gets 0..1.
                if (!hasAny)
                {
                    min = 0;
                    max = 1;
                }

                // If all the data sits at one value (min == max), the axis keeps its previous
                // range. Otherwise the defaults replace the fitted ends one at a time.
                if (min < max)
                {
                    if (!double.IsNaN(axis.DefaultRangeMax))
                        max = axis.DefaultRangeMax;
                    if (!double.IsNaN(axis.DefaultRangeMin))
                        min = axis.DefaultRangeMin;

                    axis.SetRange(min, max);
                }
            }

            foreach (var axis in Items.OfType<YAxis>())
            {
                double minY = Double.MaxValue;
                double maxY = Double.MinValue;
                foreach (var series in Items.OfType<LineSeries>().Where(x => x.YAxisId == axis.Id && x.WaveForm != null))
                {
                    // Y extents of waveforms only consider samples inside the X window of the
                    // series' own axis.
                    var xMin = series.XAxis != null ? series.XAxis.RangeMin : Double.MaxValue;
                    var xMax = series.XAxis != null ? series.XAxis.RangeMax : Double.MinValue;
                    var waveForm = series.WaveForm.GetReducedPointset(2, xMin, xMax);

                    // An empty reduced set adds nothing to the Y extents.
                    if (waveForm.Count > 0)
                    {
                        minY = Math.Min(waveForm.Min(x => x.Y), minY);
                        maxY = Math.Max(waveForm.Max(x => x.Y), maxY);
                    }
                }
                foreach (var series in Items.OfType<XYSeries>().Where(x => x.YAxisId == axis.Id && x.PointsIn != null && x.PointsIn.Any()))
                {
                    minY = Math.Min(series.PointsIn.Min(x => x.Y), minY);
                    maxY = Math.Max(series.PointsIn.Max(x => x.Y), maxY);
                }
                foreach (var series in Items.OfType<SingleLine>().Where(x => x.YAxisId == axis.Id && x.Orientation == System.Windows.Controls.Orientation.Horizontal && !Double.IsNaN(x.ValueIn)))
                {
                    minY = Math.Min(series.ValueIn, minY);
                    maxY = Math.Max(series.ValueIn, maxY);
                }

                // Pads each end by 10% of the span. Example: data 2..12 gives a pad of 1 and an
                // axis of 1..13. A near-zero span gets a fixed pad of 0.1. Defaults replace an end
                // without padding.
                double range = 0.1;
                if (Math.Abs(maxY - minY) <= 1E-10)
                {
                    range = 0.1;
                }
                else if (minY < maxY)
                {
                    range = (maxY - minY) * 0.1;
                }
                else
                {
                    // Reached only when nothing contributed (minY is still MaxValue), giving
                    // -0.1..0.1 after padding.
                    minY = maxY = 0;
                }
                if (!double.IsNaN(axis.DefaultRangeMax))
                    maxY = axis.DefaultRangeMax;
                else
                    maxY += range;
                if (!double.IsNaN(axis.DefaultRangeMin))
                    minY = axis.DefaultRangeMin;
                else
                    minY -= range;

                axis.SetRange(minY, maxY);
            }
            UpdatePoints();
        }

        /// <summary>
        /// During a move drag the series only get a pixel offset for a live preview; the ranges
        /// change on mouse up. Crosshairs follow the cursor in every case.
        /// </summary>
        private void ChartControl_MouseMove(object sender, MouseEventArgs e)
        {
            if (zoom.Visible == Visibility.Visible)
            {
                zoom.Stop = e.GetPosition(this);
            }
            if (move.Visible == Visibility.Visible)
            {
                move.Stop = e.GetPosition(this);
                foreach (var item in Items.OfType<ISeries>())
                {
                    item.MoveX = move.Stop.X - move.Start.X;
                    item.MoveY = move.Stop.Y - move.Start.Y;
                }
            }
            foreach (var item in Items.OfType<CrossHair>())
            {
                item.Position = e.GetPosition(this);
            }

        }

        /// <summary>
        /// Priority: Shift+left starts a move and Ctrl+left a zoom rectangle, whatever the mode
        /// flags say; then the first active mode flag applies. Zoom steps take effect immediately
        /// around the clicked point, using the same factors as the wheel.
        /// </summary>
        private void ChartControl_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!ZoomAndMoveEnabled)
                return;

            if (e.ChangedButton == MouseButton.Left && Keyboard.Modifiers.HasFlag(ModifierKeys.Shift))
            {
                move.Visible = Visibility.Visible;
                move.Start = e.GetPosition(this);
            }
            else if (e.ChangedButton == MouseButton.Left && Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
            {
                zoom.Visible = Visibility.Visible;
                zoom.Start = e.GetPosition(this);
            }
            else if (e.ChangedButton == MouseButton.Left && UseMoveFct)
            {
                move.Visible = Visibility.Visible;
                move.Start = e.GetPosition(this);
            }
            else if (e.ChangedButton == MouseButton.Left && UseZoomFct)
            {
                zoom.Visible = Visibility.Visible;
                zoom.Start = e.GetPosition(this);
            }
            else if (e.ChangedButton == MouseButton.Left && UseZoomInFct)
            {
                foreach (var item in Items.OfType<AbstractAxis>())
                {
                    var toUnit = item.ProjectPoint(e.GetPosition(this));
                    item.SetRange(toUnit - (toUnit - item.RangeMin) * 0.9, toUnit + (item.RangeMax - toUnit) * 0.9);
                }
                UpdatePoints();
            }
            else if (e.ChangedButton == MouseButton.Left && UseZoomOutFct)
            {
                foreach (var item in Items.OfType<AbstractAxis>())
                {
                    var toUnit = item.ProjectPoint(e.GetPosition(this));
                    item.SetRange(toUnit - (toUnit - item.RangeMin) * 1.1, toUnit + (item.RangeMax - toUnit) * 1.1);
                }
                UpdatePoints();
            }
        }

        private void ChartControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateAxis();
        }

        private void UpdateAxis()
        {
            var leftAxisCount = Items.OfType<LeftYAxis>().Count();
            var rightAxisCount = Items.OfType<RightYAxis>().Count();
            var bottomAxisCount = Items.OfType<BottomXAxis>().Count();

            // A 10-unit margin on each side, plus a fixed width or height per axis of each kind.
            // Example: with one right axis (90 wide) on an 800-wide control, the plot ends at x =
            // 700.
            var thickness = new Thickness(10 + LeftYAxis.AxisWidth * leftAxisCount, 10, 10 + RightYAxis.AxisWidth * rightAxisCount, 10 + BottomXAxis.AxisHeight * bottomAxisCount);
            ChartRange = new Rect(new Point(thickness.Left, thickness.Top), new Point(ActualWidth - thickness.Right, ActualHeight - thickness.Bottom));

            foreach (var item in Items.OfType<IChartItem>())
            {
                // Every item gets the same rectangle; axes use it to place themselves, as
                // RightYAxis does.
                item.ChartRange = ChartRange;
            }
            UpdatePoints();
        }

        /// <summary>
        /// Only series recompute; the axes already hold their new ranges.
        /// </summary>
        private void UpdatePoints()
        {
            foreach (var x in Items.OfType<ISeries>())
            {
                x.UpdatePoints();
            }
        }
    }
}
