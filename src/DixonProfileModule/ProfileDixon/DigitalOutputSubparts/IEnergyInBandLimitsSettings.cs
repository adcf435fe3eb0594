/*
 * Output settings plus a flag enabling the energy-in-band limits output.
 */
namespace DixonProfileModule.ProfileDixon.DigitalOutputSubparts
{
    public interface IEnergyInBandLimitsSettings : IOutputSettings
    {
        bool EnableEnergyInBandLimitsDigitalOutput { get; }
    }
}
