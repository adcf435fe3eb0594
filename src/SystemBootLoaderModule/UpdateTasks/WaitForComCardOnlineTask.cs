/*
 * Waits for a communication card device to report an OnlineState of Offline or Unknown, as one
 * step of an update run. Update repeatedly asks an IP connector to connect to the device's first
 * address, and it listens for OnlineState changes on the device and on systems that appear in the
 * project. Those notifications set three ManualResetEvents that ConnectAddress polls or waits on.
 * ConnectAddress then looks up a matching com card in the project, which Update swaps into dev.
 * When the loop ends, Update removes every handler and deletes the system that held the card
 * before, if a different system holds it now.
 */
using CommonDeviceInterface.BootLoader;
using CommonDeviceInterface.Device;
using CommonDeviceInterface.IPConnect;
using CommonDeviceInterfaces.Device;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Reflection;
using log4net;
using WendyBaseInterface.WendySystem;
using IxveRa;
using System.ComponentModel;
using WendyBaseInterface;
using System.Windows;
using CommonUIInterface.UiTaskHandler;
using CommonUIInterface.Parameter;

namespace SystemBootLoaderModule.UpdateTasks
{
  public class WaitForComCardOnlineTask : UpdateTask
  {
    private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    private IPDeviceConnector ipConnector;
    /// <summary>
    /// Set by Dev_PropertyChanged and read by ConnectAddress. Only Update resets it, so once it is
    /// set, every later round skips ConnectTo and no longer waits the 10 seconds.
    /// </summary>
    private ManualResetEvent DeviceIsOnline = new ManualResetEvent(false);
    /// <summary>
    /// Set when a device other than dev, one that is an IWendySystem, reports Offline or Unknown.
    /// ConnectAddress treats it as one of two reasons to look up a com card.
    /// </summary>
    private ManualResetEvent NewWendyDeviceIsOnline = new ManualResetEvent(false);
    /// <summary>
    /// Set when dev itself, or dev seen through a null sender, reports Offline or Unknown. It is
    /// the other flag ConnectAddress accepts.
    /// </summary>
    private ManualResetEvent WendyDeviceIsOnline = new ManualResetEvent(false);

    /// <summary>
    /// Resolves the IP connector from the global service locator, so an IPDeviceConnector must be
    /// registered before this task is built.
    /// </summary>
    public WaitForComCardOnlineTask(IDevice dev, 
                                    IEnumerable<IFirmwarePackage> firmwarePackages, 
                                    IEnumerable<UpdateTask> _blockTasks = null) : 
                                    base(dev, firmwarePackages, _blockTasks)
    {
      Name = "Wait for ComCard...";
      TaskType = TaskTypeEnum.WaitForEvent;
      ipConnector = CommonServiceLocator.ServiceLocator.Current.GetInstance<IPDeviceConnector>();
    }

    /// <summary>
    /// Runs the wait loop on the calling thread, blocking it with sleeps and event waits. It
    /// returns normally only after dev reaches Offline or Unknown. It throws UpdateTaskException
    /// after the round limit, and any other exception is logged and rethrown.
    /// </summary>
    public override void Update(CancellationToken ct)
    {
      // With the DummyUpload flag set, the step reports success at once and registers no handlers.
      if (ParameterParser.FlagEnabled("DummyUpload"))
      {
        ReportProgress(UpdateTaskState.DoneOK, "ComCard is online again", 100);
        return;
      }
      try
      {
        if (Log.IsDebugEnabled) Log.DebugFormat(">{0}(Name: {1}, UpdateParts: {2})", MethodBase.GetCurrentMethod().Name, Name, UpdateParts);

        if (Log.IsDebugEnabled) Log.DebugFormat("Task was unblocked and started: '{0}'", Name);

        // RegisteredDevices must exist before DeviceListChanged is subscribed on the next lines,
        // because that handler adds entries to it.
        RegisteredDevices = new Dictionary<IDeviceKey, IDevice>();
        if (Log.IsDebugEnabled) Log.DebugFormat("AddHandler for {0}, key: {1}", dev.DisplayName, dev.Key);
        PropertyChangedEventManager.AddHandler(dev, Dev_PropertyChanged, "OnlineState");
        RegisteredDevices.Add(dev.Key, dev);
        // This subscription is removed in the finally block, so it is dropped on success, on
        // timeout and on any exception.
        _projectManager.CurrentProject.PhysicalDevices.DeviceListChanged += PhysicalDevices_DeviceListChanged;

        int sec = 0;
        // Example: sec counts rounds. The check runs before the increment, so rounds with sec = 1
        // to 21 run and the 22nd check throws. Progress is sec/20*100, so sec = 5 gives 25, and
        // the last round reports 105.
        int maxSec = 20;
        int progress = 0;

        // The events are ManualResetEvents and stay set from an earlier run of this task, so they
        // are cleared before any handler can fire.
        DeviceIsOnline.Reset();
        NewWendyDeviceIsOnline.Reset();
        WendyDeviceIsOnline.Reset();

        // Waits 6 seconds before polling, and 8 more (14 in all) when dev already shows Offline or
        // Unknown.
        Thread.Sleep(6000);

        if (dev.OnlineState == OnlineStateEnum.Offline || dev.OnlineState == OnlineStateEnum.Unknown)
        {
          Thread.Sleep(8000);
        }
        // The system above the com card is captured now, before dev can be replaced, so
        // DeleteOldSystem can compare it with the system found after the loop.
        IDevice oldSystem = GetSystemOfDevice();

        if (Log.IsDebugEnabled) Log.DebugFormat("got an oldSystem: {0}, online: {1}", oldSystem?.DisplayName, oldSystem?.OnlineState);

        if (dev != null)
        {
          // The loop ends as soon as dev, which may have been replaced inside it, shows Offline or
          // Unknown. If dev already shows one of those states, no round runs.
          while (dev.OnlineState != OnlineStateEnum.Offline && dev.OnlineState != OnlineStateEnum.Unknown)
          {
            if (sec > maxSec)
            {
              if (Log.IsDebugEnabled) Log.DebugFormat("tried {0} times to connect device but failed", sec);
              throw new UpdateTaskException(new Exception("Timeout occured while waiting for ComCard to get online again!"),
                this, TaskExceptionSeverity.ERROR);
            }

            sec++;
            progress = (int)((double)sec / maxSec * 100);

            ReportProgress(UpdateTaskState.Running, i18nString["lblWaitingForComCard"] as string, progress);

            // Each round can block up to about 10 seconds in ConnectAddress, plus 1 second when a
            // wendy event is set. The state is checked again only between rounds.
            IDevice newDevice = ConnectDevice(dev);
            // A reference match means the project lookup returned the same object, so the handler
            // registration stays as it is.
            if (ReferenceEquals(dev, newDevice))
            {
              if (Log.IsDebugEnabled) Log.Debug("no change of device!");
            }
            else if (newDevice != null)
            {
              if (Log.IsDebugEnabled) Log.Debug("device has changed!");
              if (Log.IsDebugEnabled) Log.DebugFormat("newDevice: {0} != this.dev: {1}, OnlineStates: {2} / {3}",
                                                   newDevice.DisplayName, dev.DisplayName, newDevice.OnlineState, dev.OnlineState);
              if (Log.IsDebugEnabled) Log.DebugFormat("RemoveHandler for {0}, key: {1}", dev.DisplayName, dev.Key);
              // The handler moves from the old object to the new one, so the loop condition and
              // Dev_PropertyChanged follow the replacement. The new dev is not added to
              // RegisteredDevices, so it is released separately after the loop.
              PropertyChangedEventManager.RemoveHandler(dev, Dev_PropertyChanged, "OnlineState");

              dev = newDevice;

              if (Log.IsDebugEnabled) Log.DebugFormat("AddHandler for {0}, key: {1}", dev.DisplayName, dev.Key);
              PropertyChangedEventManager.AddHandler(dev, Dev_PropertyChanged, "OnlineState");
            }
            else
            {
              if (Log.IsDebugEnabled) Log.DebugFormat("newDevice is null...");
              if (Log.IsDebugEnabled) Log.DebugFormat("...retry!");
            }
            if (Log.IsDebugEnabled) Log.DebugFormat("this.dev is now: {0}, DisplayName: {1}, OnlineState: {2}", dev.DeviceType.DisplayName, dev.DisplayName, dev.OnlineState);
          }

          // First releases the current dev, which may not be in RegisteredDevices, then every
          // device registered at the start or by PhysicalDevices_DeviceListChanged.
          if (Log.IsDebugEnabled) Log.DebugFormat("RemoveHandler for {0}, key: {1}", dev.DisplayName, dev.Key);
          PropertyChangedEventManager.RemoveHandler(dev, Dev_PropertyChanged, "OnlineState");
          RemoveAllHandlers();

          // Runs after the handlers are gone, so removing a device from the project here does not
          // call back into Dev_PropertyChanged.
          DeleteOldSystem(oldSystem);

          ReportProgress(UpdateTaskState.DoneOK, "ComCard is online again", 100);
          Thread.Sleep(2000);  //So the last %-progress text will be visible
        }
        else
        {
          throw new ArgumentNullException("dev", "Device is null, can't connect anything!");
        }

      }
      catch (Exception ex)
      {
        // The exception is logged here and then rethrown unchanged, so the caller still sees the
        // timeout or failure.
        Log.Error(ex, ex);
        throw;
      }
      finally
      {
        _projectManager.CurrentProject.PhysicalDevices.DeviceListChanged -= PhysicalDevices_DeviceListChanged;
        if (Log.IsDebugEnabled) Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
      }
    }

    /// <summary>
    /// Keyed by device key. It holds the starting dev and each IWendySystem registered from
    /// DeviceListChanged, and RemoveAllHandlers empties it.
    /// </summary>
    private Dictionary<IDeviceKey, IDevice> RegisteredDevices;  //list of devices with registered event handlers

    /// <summary>
    /// Unsubscribes every registered device and clears the dictionary. It must run after
    /// RegisteredDevices has been created in Update.
    /// </summary>
    private void RemoveAllHandlers()
    {
      if (Log.IsDebugEnabled) Log.Debug(">" + MethodBase.GetCurrentMethod().Name);

      foreach (KeyValuePair<IDeviceKey, IDevice> kvp in RegisteredDevices)
      {
        if (Log.IsDebugEnabled) Log.DebugFormat("RemoveHandler for {0}, key: {1}", kvp.Value.DisplayName, kvp.Value.Key);
        PropertyChangedEventManager.RemoveHandler(kvp.Value, Dev_PropertyChanged, "OnlineState");
      }
      RegisteredDevices.Clear();

      if (Log.IsDebugEnabled) Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
    }

    /// <summary>
    /// Runs on whatever thread raises OnlineState, so it only sets wait handles and never touches
    /// the loop state directly.
    /// </summary>
    private void Dev_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (Log.IsDebugEnabled) Log.DebugFormat(">{0}(sender: {1}, e: {2})", MethodBase.GetCurrentMethod().Name, sender, e);

      IDevice device = (sender as IDevice);

      if (device != null)
      {
        if (Log.IsDebugEnabled) Log.DebugFormat("device != null; type: {0}, Name: {1}, Key: {2}, OnlineState: {3}",
          device.DeviceType.LongDisplayName, device.DisplayName, device.Key, device.OnlineState);

        if (device.Equals(dev)) //for some reasons ReferenceEquals will not work here..
        {
          if (Log.IsDebugEnabled) Log.DebugFormat("device.Equals(this.dev): '{0}'.Equals('{1}')", device.DisplayName, dev.DisplayName);
          // Only a dev that is a WendyComCardDevice sets the flags here. Any other device type
          // that equals dev is logged and ignored.
          if ((dev.OnlineState == OnlineStateEnum.Offline || dev.OnlineState == OnlineStateEnum.Unknown) && dev is WendyComCardDevice)
          {
            if (Log.IsDebugEnabled) Log.DebugFormat("the WENDY/ZALMEVAN/DIXON device is online again: device: {0}, OnlineState: {1}",
              device.DisplayName, device.OnlineState);
            WendyDeviceIsOnline.Set();
            DeviceIsOnline.Set();
          }
        }
        else
        {
          if (Log.IsDebugEnabled) Log.DebugFormat("device != this.dev: '{0}' != '{1}'", device.DisplayName, dev.DisplayName);
          // Another device counts only if it is an IWendySystem in Offline or Unknown state. It
          // sets both NewWendyDeviceIsOnline and DeviceIsOnline.
          if ((device.OnlineState == OnlineStateEnum.Offline || device.OnlineState == OnlineStateEnum.Unknown) && device is IWendySystem)
          {
            if (Log.IsDebugEnabled) Log.DebugFormat("a new WENDY device is online: device: {0}, OnlineState: {1}",
              device.DisplayName, device.OnlineState);
            NewWendyDeviceIsOnline.Set();
            // WaitOne(0) on a ManualResetEvent only polls it and does not reset it, so
            // DeviceIsOnline stays set after these calls.
            DeviceIsOnline.WaitOne(0);
            DeviceIsOnline.Set();
            DeviceIsOnline.WaitOne(0);
          }
        }
      }
      else
      {
        if (Log.IsDebugEnabled) Log.DebugFormat("sender --> device == null!!!; check this.dev: type: {0}, Name: {1}, Key: {2}, OnlineState: {3}",
                                                dev.DeviceType.LongDisplayName, dev.DisplayName, dev.Key, dev.OnlineState);

        // With a non-device sender, the handler falls back to checking dev's own state. If dev is
        // both a com card and an IWendySystem, both blocks set the same two events.
        if (dev.OnlineState == OnlineStateEnum.Offline || dev.OnlineState == OnlineStateEnum.Unknown)
        {
          WendyComCardDevice w = dev as WendyComCardDevice;
          IWendySystem wendy = dev as IWendySystem;

          if (w != null)
          {
            if (Log.IsDebugEnabled) Log.DebugFormat("sender --> device == null!!!; the there's a WENDY COMCard online: this.dev: {0}, OnlineState: {1}",
                                                     dev.DisplayName, dev.OnlineState);
            WendyDeviceIsOnline.Set();
            DeviceIsOnline.Set();
          }
          if (wendy != null)
          {
            if (Log.IsDebugEnabled) Log.DebugFormat("sender --> device == null!!!; the WENDY SYSTEM device is online again: this.dev: {0}, OnlineState: {1}",
                                                     dev.DisplayName, dev.OnlineState);
            WendyDeviceIsOnline.Set();
            DeviceIsOnline.Set();
          }
        }
      }

      if (Log.IsDebugEnabled) Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
    }

    /// <summary>
    /// Returns the nearest IWendySystem above dev, or null when dev is not a WendyComCardDevice, no
    /// such ancestor exists, or the lookup throws.
    /// </summary>
    private IDevice GetSystemOfDevice()
    {
      if (Log.IsDebugEnabled) Log.Debug(">" + MethodBase.GetCurrentMethod().Name);
      IxveRa.WendyComCardDevice commCard = dev as IxveRa.WendyComCardDevice;
      try
      {
        if (commCard != null)
        {
          if (Log.IsDebugEnabled) Log.Debug("got a WendyComCard");
          IWendySystem wendySys = GetWendySystem(commCard);
          if (Log.IsDebugEnabled) Log.DebugFormat("return a wendySys: Null? {0}, DisplayName: {1}", wendySys == null, wendySys?.DisplayName);
          return wendySys;
        }
        else
        {
          if (Log.IsDebugEnabled) Log.Debug("no wendy found, return null(1)!");
          return null;
        }
      }
      catch (Exception ex)
      {
        // Errors while walking the parents are logged and swallowed, and the method returns null.
        Log.Error(ex, ex);
      }
      finally
      {
        if (Log.IsDebugEnabled) Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
      }
      if (Log.IsDebugEnabled) Log.Debug("no wendy found, return null(2)!");
      return null;
    }

    /// <summary>
    /// Removes the system that held the com card before the wait, but only when the card now sits
    /// under a different system. All errors are logged and not rethrown.
    /// </summary>
    private void DeleteOldSystem(IDevice systemToDelete)
    {
      if (Log.IsDebugEnabled) Log.DebugFormat(">{0}(systemToDelete == null: {1}, systemToDelete?.DisplayName: {2})", MethodBase.GetCurrentMethod().Name, systemToDelete == null, systemToDelete?.DisplayName);
      try
      {
        // Uses the current dev, which the wait loop may have replaced with a com card found under
        // another system.
        IDevice currentSystem = GetSystemOfDevice();
        if (currentSystem != null)
        {
          if (Log.IsDebugEnabled) Log.DebugFormat("got the current system: {0}", currentSystem.DisplayName);

          if (!currentSystem.Equals(systemToDelete)) //for some reasons ReferenceEquals will not work here..
          {
            if (Log.IsDebugEnabled) Log.Debug("systems are not equal, delete old!");

            // The parent is looked up in the current project, and the removal itself is marshalled
            // to the GUI thread and run synchronously.
            var parent = _projectManager.CurrentProject.GetParent(systemToDelete);
            if (Log.IsDebugEnabled) Log.DebugFormat("try to remove parent: {0} of systemToDelete {1}", parent, systemToDelete?.DisplayName);
            UiTaskHandler.DoInGUISync(() => { parent.RemoveDevice(systemToDelete); }, false);
            if (Log.IsDebugEnabled) Log.DebugFormat("removed parent: {0} of systemToDelete: {1}", parent, systemToDelete?.DisplayName);
          }
          else
          {
            if (Log.IsDebugEnabled) Log.Debug("systems are equal, don't delete!");
          }
        }
        else
        {
          // With no current system found, nothing is deleted, even when an old system exists.
          if (Log.IsDebugEnabled) Log.Debug("no current system found!");
        }
      }
      catch (Exception ex)
      {
        Log.Error(ex, ex);
      }
      finally
      {
        if (Log.IsDebugEnabled) Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
      }
    }

    /// <summary>
    /// Registers the OnlineState handler on each IWendySystem in the changed container that holds
    /// at least one WendyComCardDevice. Systems without a com card are skipped.
    /// </summary>
    private void PhysicalDevices_DeviceListChanged(object sender, EventArgs e)
    {
      if (Log.IsDebugEnabled) Log.DebugFormat(">{0}(sender: {1})", MethodBase.GetCurrentMethod().Name, sender);
      IDeviceContainer devices = sender as IDeviceContainer;
      if (devices != null)
      {
        foreach (IDevice device in devices.Devices)
        {
          if (Log.IsDebugEnabled) Log.DebugFormat("type: {0}, d.DisplayName: {1}, onlineState: {2}", device.GetType().FullName, device.DisplayName, device.OnlineState);
          //device == DixonSystem, WendySystem, ZalmevanSystem
          IWendySystem wendySys = device as IWendySystem;
          if (wendySys != null)
          {
            // The loop runs once per com card, but registration is for the system. The first card
            // registers it, and later cards hit the already-registered branch.
            foreach (WendyComCardDevice wendyComCard in wendySys.GetAllDevice().OfType<WendyComCardDevice>())
            {
              if (Log.IsDebugEnabled) Log.DebugFormat("got a WendyComCardDevice: '{0}', Key: '{1}', Address: '{2}', OnlineState: {3}",
                wendyComCard.DisplayName, wendyComCard.Key, wendyComCard.Addresses, wendyComCard.OnlineState);
              // The pair check compares both key and device. If the key is already mapped to a
              // different device object, Add throws.
              if (!RegisteredDevices.Contains(new KeyValuePair<IDeviceKey, IDevice>(device.Key, device)))
              {
                if (Log.IsDebugEnabled) Log.DebugFormat("AddHandler for WendySystem {0}, key: {1}", device.DisplayName, device.Key);
                PropertyChangedEventManager.AddHandler(device, Dev_PropertyChanged, "OnlineState");
                RegisteredDevices.Add(device.Key, device);
              }
              else
              {
                if (Log.IsDebugEnabled) Log.DebugFormat("Didn't call AddHandler for {0}, key: {1}, already registered", wendyComCard.DisplayName, wendyComCard.Key);
              }

            }
          }
        }
      }
      if (Log.IsDebugEnabled) Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
    }

    /// <summary>
    /// returns the first matching wendySystem of the connected wendyComCard device
    /// </summary>
    /// <param name="wendyComCardDevice"></param>
    /// <returns></returns>
    private IWendySystem GetWendySystem(WendyComCardDevice wendyComCardDevice)
    {
      // Walks upward from the card's Parent: an IWendySystem ends the walk, another IDevice is
      // replaced by its project parent, and anything else, null included, stops the walk with
      // null.
      if (Log.IsDebugEnabled) Log.DebugFormat(">{0}(wendyComCardDevice: {1})", MethodBase.GetCurrentMethod().Name, wendyComCardDevice?.DisplayName);
      IWendySystem retValue = null;
      try
      {
        IDeviceContainer parent = wendyComCardDevice?.Parent;
        do
        {
          IWendySystem wendySystem = parent as IWendySystem;
          if (wendySystem != null)
          {
            retValue = wendySystem;
          }
          else
          {
            IDevice dev = parent as IDevice;
            if (dev != null)
            {
              parent = _projectManager.CurrentProject.GetParent(dev);
            }
            else
            {
              // A container that is not an IDevice, or a null parent, ends the walk with retValue
              // still null.
              break;
            }
          }
        } while (retValue == null);

        return retValue;
      }
      finally
      {
        if (Log.IsDebugEnabled) Log.DebugFormat("<{0}(wendySys == null: {1})", MethodBase.GetCurrentMethod().Name, retValue == null);
      }
    }

    /// <summary>
    /// Connects by the device's first address and returns whatever com card ConnectAddress picks,
    /// which may be the same object, a different one, or null.
    /// </summary>
    private IDevice ConnectDevice(IDevice device)
    {
      if (Log.IsDebugEnabled) Log.DebugFormat(">{0}(device.DisplayName: {1}, device.Type: {2})", MethodBase.GetCurrentMethod().Name,
                                              device.DisplayName, device.DeviceType.DisplayName);
      try
      {
        // Only a WendyComCardDevice yields an address. Any other device type gives null, and
        // ConnectAddress then skips the connect and wait.
        Uri address = GetAddress(device as IxveRa.WendyComCardDevice);
        Uri addressToConnect = address;
        if (Log.IsDebugEnabled) Log.DebugFormat("address to connect: {0} (wendy: {1})", addressToConnect, address);
        return ConnectAddress(addressToConnect);
      }
      finally
      {
        if (Log.IsDebugEnabled) Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
      }
    }


    /// <summary>
    /// Returns the first address of the device, or null when the device is null or has no
    /// addresses.
    /// </summary>
    private static Uri GetAddress(IIpConnectable ipConnectableDevice)
    {
      if (Log.IsDebugEnabled) Log.DebugFormat(">{0}(ipConnectableDevice.Addresses: {1})", MethodBase.GetCurrentMethod().Name, ipConnectableDevice?.Addresses?.Count());
      if (ipConnectableDevice != null)
      {
        if (Log.IsDebugEnabled) Log.DebugFormat("<{0}(return address: {1})", MethodBase.GetCurrentMethod().Name, ipConnectableDevice.Addresses.FirstOrDefault());
        return ipConnectableDevice.Addresses.FirstOrDefault();
      }
      if (Log.IsDebugEnabled) Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
      return null;
    }

    /// <summary>
    /// Returns the first project com card in Offline, Unknown or Online state whose address list is
    /// empty or contains the address, or null when neither wendy flag is set after a successful
    /// wait.
    /// </summary>
    private IDevice ConnectAddress(Uri address)
    {
      if (Log.IsDebugEnabled) Log.DebugFormat(">{0}(address: {1})", MethodBase.GetCurrentMethod().Name, address);
      if (address != null)
      {
        // ConnectTo is attempted only while DeviceIsOnline is unset. Once a handler has set it,
        // the connector is not called again in this run.
        if (!DeviceIsOnline.WaitOne(0))
        {
          try
          {
            if (Log.IsDebugEnabled) Log.DebugFormat("before ipConnector.ConnectTo({0})'", address);
            ipConnector.ConnectTo(address);
            if (Log.IsDebugEnabled) Log.DebugFormat("after ipConnector.ConnectTo({0}). Wait...", address);
          }
          catch (Exception ex)
          {
            // A failed ConnectTo is logged only, and the 10-second wait below still runs.
            Log.Error(ex, ex);
            if (Log.IsDebugEnabled) Log.DebugFormat("after ipConnector.ConnectTo({0}): Got an error, but wait anyway...", address);
          }
        }
        else
        {
          if (Log.IsDebugEnabled) Log.Debug("There seems to be an online device, don't connect again, just check the WaitHandles...");
        }
        
        //only the DeviceIsOnline handle will cancel here (10 sec. timeout)
        if (!DeviceIsOnline.WaitOne(10000))
        {
          if (Log.IsDebugEnabled) Log.DebugFormat("<{0}(return null; !DeviceIsOnline.WaitOne(10000))", MethodBase.GetCurrentMethod().Name);
          // On timeout, the same project lookup still runs, so Update can swap dev even though no
          // handler has fired.
          return _projectManager.CurrentProject.GetAllDevices<IxveRa.WendyComCardDevice>(w =>
                                                                                                                 (w.OnlineState == OnlineStateEnum.Offline ||
                                                                                                                  w.OnlineState == OnlineStateEnum.Unknown ||
                                                                                                                  w.OnlineState == OnlineStateEnum.Online
                                                                                                                 ) &&
                                                                                                                 (w.Addresses.Count() == 0 || w.Addresses.Contains(address))
          ).FirstOrDefault();
        }
      }

      // These are polled without waiting. devIsOnline is read here but does not take part in the
      // decision below.
      var newWendyIsOnline = NewWendyDeviceIsOnline.WaitOne(0);
      var wendyIsOnline = WendyDeviceIsOnline.WaitOne(0);
      var devIsOnline = DeviceIsOnline.WaitOne(0);
      if (newWendyIsOnline || wendyIsOnline)
      {
        if (Log.IsDebugEnabled) Log.Debug("Seem to be a wendy device online...");
        // Waits 1 second before querying the project, then logs all com cards and then those
        // matching the address, before choosing one.
        Thread.Sleep(1000);
        foreach (var w in _projectManager.CurrentProject.GetAllDevices<IxveRa.WendyComCardDevice>(d =>
                                                                               d.OnlineState == OnlineStateEnum.Offline ||
                                                                               d.OnlineState == OnlineStateEnum.Unknown ||
                                                                               d.OnlineState == OnlineStateEnum.Online
                                       ))
        {
          if (Log.IsDebugEnabled) Log.DebugFormat("online Wendy devices: dev.DisplayName: {0}, Address: {1}, Parent.DisplayName: {2}", w.DisplayName, w.Addresses.FirstOrDefault(), w.Parent.DisplayName);
        }
        foreach (var d in _projectManager.CurrentProject.GetAllDevices<IxveRa.WendyComCardDevice>(d =>
                                                                               (d.OnlineState == OnlineStateEnum.Offline ||
                                                                                d.OnlineState == OnlineStateEnum.Unknown ||
                                                                                d.OnlineState == OnlineStateEnum.Online) &&
                                                                                (d.Addresses.Count() == 0 || d.Addresses.Contains(address))
                                       ))
        {
          if (Log.IsDebugEnabled) Log.DebugFormat("online Wendy devices with address: {3}: dev.DisplayName: {0}, Address: {1}, Parent.DisplayName: {2}", d.DisplayName, d.Addresses.FirstOrDefault(), d.Parent.DisplayName, address);
        }
        //find whatever max. priority wendy ZalmevanSystem, WendySystem or DixonSystem..., use the commCard, CardEdge is just another commCard!!!
        IDevice retValue = _projectManager.CurrentProject.GetAllDevices<IxveRa.WendyComCardDevice>(
          w => (w.OnlineState == OnlineStateEnum.Offline ||
                w.OnlineState == OnlineStateEnum.Unknown ||
                w.OnlineState == OnlineStateEnum.Online
               ) &&
               (w.Addresses.Count() == 0 || w.Addresses.Contains(address))
        ).FirstOrDefault();
        // The first match in project order is returned. When nothing matches, the method falls
        // through to return null.
        if (retValue != null)
        {
          if (Log.IsDebugEnabled) Log.DebugFormat("return a wendyDevice in project: {0}, onlineState: {1}", retValue.DisplayName, retValue.OnlineState);
          if (Log.IsDebugEnabled) Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
          return retValue;
        }
      }
      if (Log.IsDebugEnabled) Log.DebugFormat("<{0}(return null; end!)", MethodBase.GetCurrentMethod().Name);
      // Also reached when address is null and neither wendy flag is set, so Update logs a retry
      // and runs another round.
      return null;
    }

  }
}
