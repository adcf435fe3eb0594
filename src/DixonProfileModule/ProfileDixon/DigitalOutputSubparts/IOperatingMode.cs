/*
 * One operating mode: a fixed order number with a separate display number, a settable name with a
 * display form, digital input state, alert and danger thresholds, hysteresis, unit text,
 * visibility and change tracking.
 */
using CommonDAVFramework.Helper;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace DixonProfileModule.ProfileDixon.DigitalOutputSubparts
{
    public interface IOperatingMode : INotifyPropertyChanged
    {
        byte OrderNo { get; }
        byte OrderNoDisplay { get; }

        string OperationModeName { get; set; }
        string OperationModeNameToDisplay { get; }

        byte DigitalInputState { get; set; }
        float AlertAlarmThreshold { get; set; }
        float DangerAlarmThreshold { get; set; }
        float Hysteresis { get; set; }
        string UnitDisplay { get; set; }
        bool Visible { get; set; }
        bool HasChanges { get; set; }

        /// <summary>
        /// Returns CheckResult items in an observable collection.
        /// </summary>
        ObservableCollection<CheckResult> Validate();

        bool CheckResultAvailable { get; }

        void SetOriginals();
    }
}
