// Stand-in for FTD2XX_NET (FTDI's USB driver wrapper, not served here): the device information record
// the program's FTDI detector interfaces pass. There is no USB device here.
namespace FTD2XX_NET
{
    public class FTDI
    {
        public class FT_DEVICE_INFO_NODE
        {
            public uint Flags;
            public uint ID;
            public uint LocId;
            public string SerialNumber;
            public string Description;
        }
    }
}
