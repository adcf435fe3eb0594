/*
 * Two-way choice between DI and MODBUS, valued 0 and 1.
 */
namespace DixonProfileModule.Common
{
    public enum DiOrModbus
    {
        DI,
        MODBUS
    }
}
