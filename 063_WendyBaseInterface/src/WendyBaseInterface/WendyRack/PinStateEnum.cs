using CommonDeviceInterfaces.Device;
using System.Windows;

namespace WendyBaseInterface.WendyRack {
   /// <summary>
   /// Pin direction. Other covers pins that are neither input nor output.
   /// </summary>
   public enum PinStateEnum {
      Unused = 0,
      Input = 1,
      Output = 2,
      InOut = 3,
      Other = 4
   }
}
