using System;
using System.Runtime.InteropServices;

namespace FTDIDetectorModule
{
	/// <summary>
	/// Tells whether FTDI's D2XX driver is on this machine: FTD2XX_NET's FTDI class needs its native
	/// library (ftd2xx.dll, installed with the driver) and cannot be used without it.
	/// </summary>
	public static class FTDIChecker
	{
		public static bool IsDriverInstalled()
		{
			if ( NativeLibrary.TryLoad( "ftd2xx.dll", out IntPtr handle ) )
			{
				NativeLibrary.Free( handle );
				return true;
			}
			return false;
		}
	}
}
