/*
 * Output settings plus a flag enabling the peak-phase digital output.
 */
namespace DixonProfileModule.ProfileDixon.DigitalOutputSubparts
{
    public interface IPeakPhaseSettings : IOutputSettings
    {
        bool EnablePeakPhaseDigitalOutput { get; }
    }
}
