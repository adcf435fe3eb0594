namespace CommonDeviceInterface.Device
{
    public interface IRequiresSpecificComCard
    {
        /// <summary>
        /// Decides if the currently selected communication card for that device is compatible 
        /// that the device has a connection to the RC.
        /// 
        /// E.g. Current Com card can use TP2 and HW8 but the device is a HW8, so that connection can not be established
        /// </summary>
        /// <returns>Result if device and its communication card are compatible together.</returns>
        bool IsComCardCompatibleToDevice();
    }
}
