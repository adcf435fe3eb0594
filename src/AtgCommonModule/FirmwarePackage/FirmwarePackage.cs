using CommonDeviceInterface.BootLoader;

namespace AtgCommonModule.FirmwarePackage
{
    public class FirmwarePackage : IFirmwarePackage
    {
        public IContentDescription ContentDescription { get; set; }
        /// <summary>
        /// Holds the whole image read from the package part.
        /// </summary>
        public byte[] Image { get; set; }
        /// <summary>
        /// States if the loaded FWP is a SPARE Firmware
        /// </summary>
        public bool IsSpare { get; set; }
        /// <summary>
        /// Set from ".SIL." in the embedded resource name.
        /// </summary>
        public bool IsSil { get; set; }
    }
}
