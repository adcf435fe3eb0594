namespace CommonDeviceInterface.BootLoader
{
    public interface IFirmwarePackage
    {
        /// <summary>
        /// Gets the content description.
        /// </summary>
        /// <value>The content description.</value>
        IContentDescription ContentDescription { get; }

        /// <summary>
        /// Gets the image.
        /// </summary>
        /// <value>The binary image.</value>
        byte[] Image { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is spare.
        /// 
        /// This value is true, if the uplodable firmware contains the same
        /// structure as the current running firmware.
        /// </summary>
        bool IsSpare { get; set; }

        /// <summary>
        /// Flags whether the package is treated as a SIL variant; it is settable after loading,
        /// like IsSpare.
        /// </summary>
        bool IsSil { get; set; }
    }
}
