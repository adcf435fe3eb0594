/*
 * Settable IReadWriteContext holder; IgnoreCurrentDeviceState starts true and Type starts at its
 * enum default.
 */
namespace CommonDeviceInterface.Profile;

public class ReadWriteContextImpl : IReadWriteContext
{
    public WriteContextType Type { get; set; }
    public bool IgnoreCurrentDeviceState { get; set; } = true;
}
