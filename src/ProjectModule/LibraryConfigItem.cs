/*
 * Pairs a device key string with the wrapped configuration stored for that device.
 */
using CommonDeviceInterfaces.Device;



namespace ProjectModule

{
    public class LibraryConfigItem

    {

        public string Key { get; set; }



        public DeviceConfigWrapper DeviceConfigWrapper { get; set; } = new DeviceConfigWrapper();

    }

}
