using System;

namespace CommonDeviceInterface.Device
{
    /// <summary>
    /// Thrown when the user cancels an operation, e.g. the login that a card command asked for.
    /// </summary>
    public class AbortByUserException : Exception
    {
    }
}
