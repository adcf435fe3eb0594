/*
 * Output settings plus a flag enabling the band-limits digital output.
 */
namespace DixonProfileModule.ProfileDixon.DigitalOutputSubparts
{
    public interface IBandLimitsSettings : IOutputSettings
    {
        bool EnableBandLimitsDigitalOutput { get; }
    }
}
