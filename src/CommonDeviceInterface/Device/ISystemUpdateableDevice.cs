namespace CommonDeviceInterface.Device
{
    /// <summary>
    /// Marks a device whose firmware is updated as a whole system, not card by card.
    /// </summary>
    public interface ISystemUpdateableDevice
    {
    }
}
