/*
 * Contract for uploading firmware and bootloader images to a device and for erasing its EEPROM.
 * The Can methods judge an image against its content description. The upload methods take the raw
 * image, a target hardware string and a callback of a number and a message that reports state.
 * UploadBootloaderImageAndImage sends both images in one call.
 */
using System;

namespace CommonDeviceInterface.BootLoader
{
    public interface IBootLoader
    {
        bool CanUploadImage(byte[] image, IContentDescription contentDescription);
        bool UploadImage(Action<int, string> stateCallback, byte[] image, string targetHw);

        bool CanUploadBootloaderImage(byte[] image, IContentDescription contentDescription);
        bool UploadBootloaderImage(Action<int, string> stateCallback, byte[] image, string targetHw);

        bool UploadBootloaderImageAndImage(Action<int, string> stateCallback,
                                           byte[] bootloaderImage,
                                           byte[] image,
                                           string targetHw);

        bool CanEraseEeprom();
        void EraseEeprom(Action<int, string> stateCallback);
    }
}
