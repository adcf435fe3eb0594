/*
 * Output settings plus a flag enabling the energy-in-band-by-orders limits output.
 */
namespace DixonProfileModule.ProfileDixon.DigitalOutputSubparts
{
    public interface IEnergyInBandByOrdersLimitsSettings : IOutputSettings
    {
        bool EnableEnergyInBandByOrdersLimitsDigitalOutput { get; }
    }
}
