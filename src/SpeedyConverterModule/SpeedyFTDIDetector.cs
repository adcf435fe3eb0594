/*
 * Reacts to FTDI devices found on the bus. A device described as EZ1000 or "Speedy" is looked up
 * by serial number in the current project's physical devices, added if absent, and then connected,
 * all on the GUI thread. When the main window closes, the run flag is cleared and every
 * SpeedyDevice in the project is disconnected. Later connect requests to that detector are then
 * ignored. Its services come from the service locator at construction.
 */
using System.Reflection;
using CommonDeviceInterface.Device;
using CommonUIInterface.AppHandling;
using CommonUIInterface.UiTaskHandler;
using CommonProjectInterface.Project;
using log4net;
using Prism.Events;
using CommonServiceLocator;
using FTD2XX_NET;
using System.ComponentModel.Composition;
using System.Linq;

namespace SpeedyConverterModule
{
    public class SpeedyFTDIDetector : IFTDIDetector
    {
        public const string FTDI_DEVICE_DESCRIPTION = "EZ1000";


        IProjectManager _projectManager;
        IEventAggregator _eventAggregator;

        /// <summary>
        /// Set only in the constructor and cleared only in Disconnect, so once false it stays false
        /// for this instance.
        /// </summary>
        bool shouldRun;

        public SpeedyFTDIDetector()
        {
            this._projectManager = ServiceLocator.Current.GetInstance<IProjectManager>();
            this._eventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();

            //On Mainlooop closed Event
            _eventAggregator.GetEvent<MainWindowsClosedEvent>()
                .Subscribe(OnMainWindowsClosed);

            shouldRun = true;
        }

        private void OnMainWindowsClosed(object obj)
        {
            Disconnect();
        }

        //Called to see if it is a Speedy, if it is add a SpeedyDevice to the current project "PhysicalDevicesInProject" and connect it
        public void ConnectDevice(FTDI.FT_DEVICE_INFO_NODE ftdiDevice)
        {

            // Stops devices from being added or connected after shutdown has begun.
            if ( !shouldRun )
            {
                return;
            }

            if ( ftdiDevice != null )
            {

                if ( ftdiDevice.Description == FTDI_DEVICE_DESCRIPTION ||
                    ftdiDevice.Description == "Speedy" ) // From Translation
                {
                    // The lookup, add and connect are queued to the GUI thread; ConnectDevice
                    // returns before they run.
                    UiTaskHandler.DoInGUIASync(() =>
                    {
                        // A fresh key with the reported serial; project lookup matches on serial,
                        // so a device seen before is found again.
                        SpeedyDeviceKey devKey = new SpeedyDeviceKey(ftdiDevice.SerialNumber);

                        // Check if a device with that serial no is already added
                        SpeedyDevice speedyDevice = (SpeedyDevice)this._projectManager.CurrentProject.PhysicalDevices.GetDevice(devKey);

                        if ( speedyDevice == null )
                        {
                            speedyDevice = new SpeedyDevice() { Key = devKey };
                            this._projectManager.CurrentProject.PhysicalDevices.AddDevice(speedyDevice);
                        }

                        // Reached with a device in every case, whether it was found or just added.
                        if ( speedyDevice != null )
                        {
                            if ( Log.IsDebugEnabled )
                            {
                                Log.Debug("Connect device: " + speedyDevice.DisplayName);
                            }
                            // Connect runs for known devices too, so a replugged device reuses its
                            // existing project entry.
                            speedyDevice.Connect();
                        }
                    });
                }

            }
        }

        private void Disconnect()
        {
            if ( Log.IsDebugEnabled )
            {
                Log.Debug(">" + MethodBase.GetCurrentMethod().Name);
            }

            // Cleared before disconnecting, so detections arriving during shutdown are dropped.
            shouldRun = false;
            // Covers every SpeedyDevice in the current project, virtual ones included.
            foreach ( var d in _projectManager.CurrentProject.PhysicalDevices.GetAllDevice().OfType<SpeedyDevice>() )
            {
                d.Disconnect();
            }

            if ( Log.IsDebugEnabled )
            {
                Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
            }
        }

        private static readonly ILog Log = LogManager.GetLogger(typeof(SpeedyFTDIDetector));
    }

}
