/*
 * Input data for a calibration verification: the verification tool's identity, the measured center
 * point and its fallback, tolerances, the target shape and the list of measured voltage points.
 */
using System.Collections.ObjectModel;

namespace CommonAdministrativeInterface.Reporting
{
    public class CaliVeriTools
    {
        public double MeasuredCenterPointFallback { get; set; }
        public string VerificationToolBrandAndModel { get; set; }
        public string VerificationToolSerial { get; set; }
        public double MeasuredCenterPoint { get; set; }
        public double PositiveLinearityTolerance { get; set; }
        public double NegativeLinearityTolerance { get; set; }
        public double IsfTolerance { get; set; }
        public double PositiveCenterPointTolerance { get; set; }
        public double NegativeCenterPointTolerance { get; set; }
        /// <summary>
        /// Initialized so the collection is never null by default; CaliVeriReportSource still needs
        /// it to hold entries.
        /// </summary>
        public ObservableCollection<VoltageValue> MeasuredVoltages { get; set; } = new ObservableCollection<VoltageValue>();
        public string TargetShape { get; set; } = "Circular";
    }
}
