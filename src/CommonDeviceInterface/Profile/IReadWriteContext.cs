/*
 * Carries the write context type and whether to ignore the current device state.
 */
namespace CommonDeviceInterface.Profile
{
    public interface IReadWriteContext
    {
        WriteContextType Type { get; set; }

        bool IgnoreCurrentDeviceState { get; set; }
    }
}
