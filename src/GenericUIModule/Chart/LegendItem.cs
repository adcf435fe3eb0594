/*
 * One crosshair legend entry that pairs a two-axis series with display text and notifies on
 * change; ChartControl creates one per series and sets only Line.
 */
using Prism.Mvvm;

namespace GenericUIModule.Chart
{
    public class LegendItem : BindableBase
    {
        private IXAndYAxisSeries _line;
        public IXAndYAxisSeries Line
        {
            get { return this._line; }
            set
            {
                this._line = value;
                this.RaisePropertyChanged("Line");
            }
        }

        private string _value;
        public string Value {
            get { return this._value; }
            set
            {
                this._value = value;
                this.RaisePropertyChanged("Value");
            }
        }
    }
}
