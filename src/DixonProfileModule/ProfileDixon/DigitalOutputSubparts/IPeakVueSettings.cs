/*
 * Declares a read-only flag that enables a digital output, and a uint-backed suppression enum with
 * values 1 and 2.
 */
namespace DixonProfileModule.ProfileDixon.DigitalOutputSubparts
{
    public interface IPeakVueSettings : IOutputSettings
    {
        bool EnablePeakVueDigitalOutput { get; }
    }
    public enum OutOfSpeedRangeSuppressionType : uint
    {
        EvaluationOnly = 1,
        EvaluationAndCurrentOut = 2,
    }
}
