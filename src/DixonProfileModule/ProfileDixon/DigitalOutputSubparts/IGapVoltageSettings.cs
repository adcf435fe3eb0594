/*
 * Output settings plus a flag enabling the gap voltage digital output.
 */
namespace DixonProfileModule.ProfileDixon.DigitalOutputSubparts
{
    public interface IGapVoltageSettings : IOutputSettings
    {
        bool EnableGapVoltageDigitalOutput { get; }
    }
}
