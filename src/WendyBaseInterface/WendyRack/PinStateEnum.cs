using CommonDeviceInterfaces.Device;
using System.Windows;

namespace WendyBaseInterface.WendyRack {
   /// <summary>
   /// Pin direction. Other covers pins that are neither input nor output. The racks (WendyRackModule) mark
   /// their pins with the members after Other.
   /// </summary>
   public enum PinStateEnum {
      Unused = 0,
      Input = 1,
      Output = 2,
      InOut = 3,
      Other = 4,
      Undef = 5,
      Used = 6,
      NotUsed = 7,
      notUsed28V = 8,
      Hide = 9,
      NC = 10,
      NotConnected = 11,
      Supply = 12,
      InputBool10k = 13,
      InputSample32 = 14
   }
}
