/*
 * Bindable description, value and unit triple for summary lists, raising a change notification
 * whenever any of the three is set.
 */
namespace CommonDeviceInterface.Profile
{
    using Prism.Mvvm;

    public class SimpleSummaryProp : BindableBase
    {
        private string _descr = "";

        /// <summary>
        /// Typed as object, so any value fits; it starts as an empty string, as Descr does.
        /// </summary>
        private object _value = "";

        /// <summary>
        /// Unlike the other two fields, Unit starts as null.
        /// </summary>
        private string _unit;

        public SimpleSummaryProp()
        {
        }

        public string Descr
        {
            get
            {
                return this._descr;
            }

            set
            {
                this._descr = value;
                this.RaisePropertyChanged(nameof(Descr));
            }
        }

        public string Unit
        {
            get
            {
                return this._unit;
            }

            set
            {
                this._unit = value;
                this.RaisePropertyChanged(nameof(Unit));
            }
        }

        public object Value
        {
            get
            {
                return this._value;
            }

            set
            {
                this._value = value;
                this.RaisePropertyChanged(nameof(Value));
            }
        }
    }
}
