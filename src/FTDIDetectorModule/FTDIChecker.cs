using FTD2XX_NET;

namespace FTDIDetectorModule
{
	/// <summary>
	/// Tells whether FTDI's D2XX driver is on this machine: FTD2XX_NET, through which the program
	/// reaches the driver, answers the device count only when the driver is there.
	/// </summary>
	public static class FTDIChecker
	{
		public static bool IsDriverInstalled()
		{
			uint count = 0;
			return new FTDI().GetNumberOfDevices( ref count ) == FTDI.FT_STATUS.FT_OK;
		}
	}
}
