/*
 * Exposes a read-only nominal speed as a double.
 */
namespace DixonProfileModule.Interfaces
{
    public interface INominalSpeed
    {
        double NominalSpeed { get; }
    }
}
