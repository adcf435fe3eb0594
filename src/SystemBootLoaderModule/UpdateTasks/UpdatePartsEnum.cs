namespace SystemBootLoaderModule.UpdateTasks
{
    /// <summary>
    /// The parts of a card that an update task writes.
    /// </summary>
    public enum UpdatePartsEnum
    {
        NONE = 0,
        FIRMWARE = 1,
        BOOTLOADER = 2,
        FIRMWARE_AND_BOOTLOADER = 3
    }
}
