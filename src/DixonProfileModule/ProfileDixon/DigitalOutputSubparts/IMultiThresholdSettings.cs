/*
 * Output settings plus flags for the multi-threshold output and for showing multiple thresholds.
 */
namespace DixonProfileModule.ProfileDixon.DigitalOutputSubparts
{
    public interface IMultiThresholdSettings : IOutputSettings
    {
        bool EnableMultiThresholdDigitalOutput { get; }
        bool ShowMultipleThresholds { get; }
    }
}
