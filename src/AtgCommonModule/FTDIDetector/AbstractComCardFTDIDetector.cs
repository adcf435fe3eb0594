/*
 * Base for detectors that turn an FTDI USB device with a matching description into a connected
 * device in the current project. Subclasses supply the description, the module type byte and the
 * physical-layer factory. The constructor resolves the project manager, event aggregator and
 * connection factory from the service locator and subscribes to the main-window-closed event,
 * which clears a run flag. ConnectDevice then runs on the GUI thread, looks the device up by its
 * key and connects only when the device is absent or offline.
 */
using System;
using DravaRia;
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using CommonDeviceInterface.Device;
using CommonProjectInterface.Project;
using CommonServiceLocator;
using CommonUIInterface;
using CommonUIInterface.AppHandling;
using CommonUIInterface.UiTaskHandler;
using FTD2XX_NET;
using Prism.Events;

namespace AtgCommonModule.FTDIDetector;

public abstract class AbstractComCardFTDIDetector : IFTDIDetector
{

    private readonly IProjectManager _projectManager;
    private readonly IEventAggregator _eventAggregator;
    private readonly IAtgComInterfaceFactory _atgComInterfaceFactory;
    private readonly IFtdiPhysicalLayerFactory _ftdiPhysicalLayerFactory;
    protected readonly PelraVia.GeneratedCode.ModuleTypes moduleTypes = new();
    private bool shouldRun;

    /// <summary>
    /// Called from the base constructor before the subclass constructor body runs, so overrides
    /// must not depend on subclass instance state.
    /// </summary>
    protected abstract IFtdiPhysicalLayerFactory GetPhysicalLayerFactory();

    public AbstractComCardFTDIDetector()
    {
        _projectManager = ServiceLocator.Current.GetInstance<IProjectManager>();
        _eventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();
        _atgComInterfaceFactory = ServiceLocator.Current.GetInstance<IAtgComInterfaceFactory>();
        _ftdiPhysicalLayerFactory = GetPhysicalLayerFactory();

        _eventAggregator.GetEvent<MainWindowsClosedEvent>().Subscribe(OnMainWindowsClosed);
        shouldRun = true;
    }

    private void OnMainWindowsClosed(object obj)
    {
        shouldRun = false;
    }

    public abstract string DeviceDescription { get; }
    public abstract byte ModuleType { get; }

    public void ConnectDevice(FTDI.FT_DEVICE_INFO_NODE ftdiDevice)
    {
        // Once the main window has closed, no further devices are connected.
        if (!shouldRun) return;

        if (ftdiDevice != null && ftdiDevice.Description == DeviceDescription)
        {
            UiTaskHandler.DoInGUISync(() =>
            {
                AtgDeviceKey key = new AtgDeviceKey(ModuleType, 0, ftdiDevice.SerialNumber);
                CommonDeviceInterfaces.Device.IDevice? exitingDevice = _projectManager.CurrentProject.PhysicalDevices.GetDevice(key);
                // An online device with the same module type and serial is left alone, so repeated
                // detection does not open a second connection.
                if (exitingDevice == null || exitingDevice.OnlineState == OnlineStateEnum.Offline)
                {
                    IPhysicalLayer physicalLayer = _ftdiPhysicalLayerFactory.Create(ftdiDevice.SerialNumber);
                    _atgComInterfaceFactory.ConnectDevice(physicalLayer, null);
                }
            });
        }
    }
}
