/*
 * Polls for connected FTDI USB devices on a background thread and passes each recognised one to
 * matching factories. Unless the NoUSB flag is set, the constructor resolves the factories and
 * event aggregator, subscribes to main-window closing and starts the thread. The closing event
 * clears shouldRun, which ends the polling loop. Each pass of Check lists the devices and offers
 * every device that has a description to every factory, so one device may go to several factories.
 */
using CommonDeviceInterface.Device;
using CommonServiceLocator;
using CommonUIInterface.AppHandling;
using CommonUIInterface.Parameter;
using FTD2XX_NET;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace FTDIDetectorModule
{
	public class AbstractFTDIDetector
	{
		#region Public Constructors

		public AbstractFTDIDetector()
		{
			if ( !ParameterParser.FlagEnabled( "NoUSB" ) )
			{
				ftdiFactories = ServiceLocator.Current.GetAllInstances<IFTDIDetectorFactory>();
				_eventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();

				// Clearing shouldRun on window close is the only shown way the polling thread
				// stops.
				_eventAggregator.GetEvent<MainWindowsClosedEvent>().Subscribe( OnMainWindowsClosed );

				_detectorThread = new Thread( DetectorTask );
				_detectorThread.Name = "FTDIDetectorThread";
				shouldRun = true;
				_detectorThread.Start();
			}
		}

		#endregion Public Constructors

		#region Private Methods

		private void OnMainWindowsClosed( object obj )
		{
			shouldRun = false;
		}

		#endregion Private Methods

		#region Protected Fields

		protected IEventAggregator _eventAggregator;

		#endregion Protected Fields
		#region Private Fields

		private FTDI ftdiDevice;

		private readonly Thread _detectorThread;

		protected bool shouldRun;

		private readonly IEnumerable<IFTDIDetectorFactory> ftdiFactories;

		#endregion Private Fields

		#region Public Methods

		public void DetectorTask()
		{
			while ( shouldRun )
			{
				Check();
				// Waits about ten seconds between checks in 100 ms slices, so a cleared shouldRun
				// ends the loop within about 100 ms.
				for ( int i = 0; i < 100 && shouldRun; i++ )
				{
					Thread.Sleep( 100 );
				}
			}
		}

		public void Check()
		{
			try
			{
				// The FTDI handle is created once, and only after the driver is found; until then
				// each pass returns early and retries next cycle.
				if ( ftdiDevice == null )
				{
					if ( false == FTDIChecker.IsDriverInstalled() )
					{
						return;
					}
					ftdiDevice = new FTDI();
				}

				uint count = 0;
				// Determine the number of FTDI devices connected to the machine
				FTDI.FT_STATUS ftStatus = ftdiDevice.GetNumberOfDevices( ref count );
				// Check status
				if ( ftStatus != FTDI.FT_STATUS.FT_OK )
				{
					return;
				}
				// If no devices available, return
				if ( count <= 0 )
				{
					return;
				}
				// Allocate storage for device info list
				FTDI.FT_DEVICE_INFO_NODE[] ftdiDeviceList = new FTDI.FT_DEVICE_INFO_NODE[ count ];
				// Populate our device list
				ftStatus = ftdiDevice.GetDeviceList( ftdiDeviceList );
				// Check status
				if ( ftStatus != FTDI.FT_STATUS.FT_OK )
				{
					return;
				}

				if ( ftdiFactories == null || ftdiFactories.Count() == 0 )
				{
					return;
				}

				for ( uint i = 0; i < count; i++ )
				{
					if ( ftdiDeviceList[ i ] != null )
					{
						var deviceInfo = ftdiDeviceList[ i ];
						if ( String.IsNullOrEmpty( deviceInfo.Description ) )
						{
							continue;
						}
						// Each matching factory gets a new detector, and still-connected devices
						// are connected again on every pass.
						foreach ( var ftdiFactory in ftdiFactories )
						{
							if ( ftdiFactory.IsSupportedDeviceDescription( deviceInfo.Description ) )
							{
								var ftdiDetector = ftdiFactory.CreateFTDIDetector();
								ftdiDetector.ConnectDevice( deviceInfo );
							}
						}
					}
				}

			}
			catch
			{
			}
		}

		#endregion Public Methods
	}
}
