using System;
using System.Linq;
using DravaRia;
using GenericUIModule.ViewModels;
using CommonUIInterface.Navigation;
using CommonDeviceInterfaces.Device;
using DravaRia.AtgCommunication;
using CommonDeviceInterface.Device;

namespace WendyBaseInterface {
   /// <summary>
   /// Card device addressed through its own socket and refreshed with UpdateData using a timestamp.
   /// </summary>
   public interface IWendyDevice : IDevice {
      void UpdateData(DateTime timestamp);
      bool IsMarked { get; set; }
      new IAtgSocket AtgSocket { get; set; }  // let it overwrite AtgSocket since you may not request interfaces to services from their root device, otherwise zero-packet error
      AbstractStatusElement StatusRoot { get; }
   }
}
