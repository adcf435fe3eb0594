// Stand-in for FTD2XX_NET (FTDI's USB driver wrapper, not served here): the device information record
// the program's FTDI detector interfaces pass. There is no USB device here.
namespace FTD2XX_NET
{
    public class FTDI
    {
        /// <summary>One device the driver lists; the program only passes it on.</summary>
        public class FT_DEVICE_INFO_NODE
        {
        }
    }
}
