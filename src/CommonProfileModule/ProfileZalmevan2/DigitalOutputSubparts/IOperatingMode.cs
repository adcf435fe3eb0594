/*
 * Defines the contract for an operating mode entry: its order number and name, input state, alert
 * and danger thresholds with hysteresis, display state, change tracking, and validation returning
 * CheckResult items.
 */
using CommonDAVFramework.Helper;
using System.Collections.ObjectModel;

namespace CommonProfileModule.ProfileZalmevan2.DigitalOutputSubparts
{
    public interface IOperatingMode
    {
        /// <summary>
        /// Read-only, unlike the other values.
        /// </summary>
        byte OrderNo { get; }
        string OperationModeName { get; set; }
        byte DigitalInputState { get; set; }
        float AlertAlarmThreshold { get; set; }
        float DangerAlarmThreshold { get; set; }
        float Hysteresis { get; set; }
        string UnitDisplay { get; set; }

        bool Visible { get; set; }
        bool HasChanges { get; set; }

        void SetOriginals();

        ObservableCollection<CheckResult> Validate();

        bool CheckResultAvailable { get; }
    }
}
