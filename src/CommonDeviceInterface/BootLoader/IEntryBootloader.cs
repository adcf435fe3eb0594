/*
 * Switches a device into or out of its bootloader and reports state through a number and message
 * callback.
 */
using System;

namespace CommonDeviceInterface.BootLoader
{
    public interface IEntryBootloader
    {
        void ExitBootLoader(Action<int, string> stateCallback);
        void EnterBootLoader(Action<int, string> stateCallback);
    }
}
