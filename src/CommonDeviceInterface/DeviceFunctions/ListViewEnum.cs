/*
 * View styles; ListView is 0, so it is the default value.
 */
namespace CommonDeviceInterface.DeviceFunctions
{
    public enum ListViewEnum
    {
        ListView = 0,

        DeviceView = 1
    }
}
