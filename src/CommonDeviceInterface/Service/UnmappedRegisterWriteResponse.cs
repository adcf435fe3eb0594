/*
 * How a write to an unmapped register is answered: 0 reports success, and 1 reports an illegal
 * data address error.
 */
using CommonDAVFramework.Attributes;

namespace CommonDeviceInterface.Service
{
    [EnumItemDisplayName(UnmappedRegisterWriteResponse.Ok, "lblOK")]
    [EnumItemDisplayName(UnmappedRegisterWriteResponse.IllegalDataAddr, "lblIllegalDataAddr")]
    public enum UnmappedRegisterWriteResponse : byte
    {                               
        Ok = 0x00,
        IllegalDataAddr = 0x01,
    }
}
