namespace CommonDeviceInterface.Device
{
    public enum PositionQualityEnum
    {
        /// <summary>
        /// No knowledge about the quality of the information.
        /// 
        /// This places the device at offset 0.
        /// </summary>
        Unknown,

        /// <summary>
        /// The system now the slot, because he knows the slot, the user edits in.
        /// 
        /// Use that value, when adding a device to a rack in the cockpit.
        /// </summary>
        UserDefined,

        /// <summary>
        /// The system knows the slot, because the hardware reported it.
        /// 
        /// Use that value, when receiving online / offline data from a rack.
        /// </summary>
        AutoDetected
    }
}
