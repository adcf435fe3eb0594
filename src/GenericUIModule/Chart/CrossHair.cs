/*
 * Draws a chart crosshair that clips itself to the chart area and, on each move, rebuilds the
 * readouts shown with it. Setting Position formats each legend entry's y-value for the lines in
 * Info and takes the x-axis name, value and unit from the lines themselves. Property changes go
 * through SetField, which raises PropertyChanged only when a value actually differs.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;

namespace GenericUIModule.Chart
{
    public class CrossHair : FrameworkContentElement, IChartItem, INotifyPropertyChanged
    {
        public CrossHair()
        {
            
        }
        
        private Rect _chartRange;
        public Rect ChartRange
        {
            get => _chartRange;
            set
            {
                _chartRange = value;
                // ChartRange raises no notification of its own; bindings learn of a new range
                // through the Clip notification.
                Clip = new RectangleGeometry(ChartRange);
            }
        }

        private Point _position;
        public Point Position
        {
            get => _position;
            set
            {
                // SetField returns false for an equal point, so an unchanged position skips all
                // the reformatting below.
                if (SetField(ref _position, value))
                {
                    // The backing fields are cleared without notifying, so the blank check below
                    // lets the loop refill the x-axis readout. If Info is empty, they stay null
                    // and no change is raised.
                    _xAxisName = null;
                    _xAxisValue = null;
                    _xAxisUnitId = null;
                    foreach (var info in Info)
                    {
                        info.Value = string.Format(info.Line.YAxis.Format, info.Line.GetValue(Position));
                        // The loop keeps trying later lines until one yields a non-blank x-value,
                        // so usually only the first line sets the x-axis readout.
                        if (string.IsNullOrWhiteSpace(XAxisValue))
                        {
                            XAxisName = info.Line.XAxis.Label as string;
                            XAxisValue = string.Format(info.Line.XAxis.Format, info.Line.XAxis.ProjectPoint(Position));
                            XAxisUnitId = info.Line.XAxis.UnitId;
                        }
                    }
                }
            }
        }

        private string _xAxisName;
        public string XAxisName
        {
            get => _xAxisName;
            set => SetField(ref _xAxisName, value);
        }

        private string _xAxisValue;
        public string XAxisValue
        {
            get => _xAxisValue;
            set => SetField(ref _xAxisValue, value);
        }

        private string _xAxisUnitId;
        public string XAxisUnitId {
            get => _xAxisUnitId;
            set => SetField(ref _xAxisUnitId, value);
        }

        private ObservableCollection<LegendItem> _info = new ObservableCollection<LegendItem>();
        public ObservableCollection<LegendItem> Info => _info;

        private Geometry _clip;
        public Geometry Clip {
            get => _clip;
            set => SetField(ref _clip, value);
        }
        
        protected bool SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (Equals(field, value)) return false;
            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }
        
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// A fixed 99, the same for every crosshair.
        /// </summary>
        public double ZIndex => 99;
    }
}
