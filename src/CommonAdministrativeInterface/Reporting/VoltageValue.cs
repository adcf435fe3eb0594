/*
 * One point of a voltage-versus-distance measurement, which CaliVeriTools collects and
 * CaliVeriReportSource aggregates. Distance and MeasuredVoltage notify bindings, while the
 * linearity fields do not.
 */
using Prism.Mvvm;

namespace CommonAdministrativeInterface.Reporting
{
    public class VoltageValue : BindableBase
    {
        public VoltageValue(double distance, double? measuredVoltage, double desiredVoltage, bool isCenterPoint)
        {
            Distance = distance;
            MeasuredVoltage = measuredVoltage;
            DesiredVoltage = desiredVoltage;
            // A center point is created as non-editable, and because the setter is private this
            // cannot change afterwards.
            Editable = !isCenterPoint;
        }

        private double _distance;
        public double Distance
        {
            get
            {
                return _distance;
            }
            set
            {
                _distance = value;
                RaisePropertyChanged(nameof(Distance));
            }
        }

        private double? _value;
        public double? MeasuredVoltage
        {
            get
            {
                return _value;
            }
            set
            {
                // Notifies only when the value actually changes, including between null and a
                // number; Distance, by contrast, notifies on every set.
                if (_value != value)
                {
                    _value = value;
                    RaisePropertyChanged(nameof(MeasuredVoltage));
                }
            }
        }

        public double DesiredVoltage { get; private set; }

        public bool Editable { get; private set; }

        public double DSL_Micrometer { get; set; }

        public double DSL_Percentage { get; set; }
    }
 }
