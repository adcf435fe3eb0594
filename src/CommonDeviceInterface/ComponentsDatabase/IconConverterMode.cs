/*
 * Two converter modes numbered from 1, so the default value 0 names no mode.
 */
namespace CommonDeviceInterface.ComponentsDatabase
{
    public enum IconConverterMode
    {
        FIX_VOLTAGE_2_18 = 1,
        DYNAMIC_VOLTAGE = 2,
    }
}
