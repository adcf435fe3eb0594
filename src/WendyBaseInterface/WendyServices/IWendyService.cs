/*
 * A service under a Wendy system with a socket, timestamped UpdateData, run and configuration
 * states, and extra ribbon items. Each factory creates services for a parent system and exposes a
 * Sorting value.
 */
using DravaRia.AtgCommunication;
using CommonDeviceInterface.Device;
using CommonDeviceInterface.DeviceFunctions;
using System;
using System.ComponentModel;

namespace WendyBaseInterface.WendyServices {
   public interface IWendyService : INotifyPropertyChanged, IAdditionalRibbonItems {
      IAtgSocket AtgSocket { get; set; }
      void UpdateData(DateTime timestamp);

      StateEnum State { get; }
      ConfigStateEnum ConfigState { get; }
   }

   public interface IWendyServiceFactory {
      int Sorting { get; }
      IWendyService CreateService(WendySystem.IWendySystem parent);
   }

   
}
