/*
 * How a read of an unmapped register is answered: 0 fills the reply with zeros, and 1 replies with
 * an illegal data address error.
 */
using CommonDAVFramework.Attributes;

namespace CommonDeviceInterface.Service
{
    [EnumItemDisplayName(UnmappedRegisterReadResponse.ZeroFill, "lblZeroFill")]
    [EnumItemDisplayName(UnmappedRegisterReadResponse.IllegalDataAddr, "lblIllegalDataAddr")]
    public enum UnmappedRegisterReadResponse : byte
    {                               
        ZeroFill = 0x00,
        IllegalDataAddr = 0x01,
    }
}
