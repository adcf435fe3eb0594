/*
 * Output settings plus a flag enabling the not-first-order digital output.
 */
namespace DixonProfileModule.ProfileDixon.DigitalOutputSubparts
{
    public interface INotFirstOrderSettings : IOutputSettings
    {
        bool EnableNotFirstOrderDigitalOutput { get; }
    }
}
