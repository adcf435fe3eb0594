/*
 * Contract for a Wendy system that is also a device, a device container, a logged-in user source
 * and an authentication point. It is connected with Connect on a communication interface and
 * refreshed with timestamped UpdateData. It reports maintenance mode, password protection,
 * interface version, program state and user rights, and it starts a maintenance data export to a
 * file as a Task. Extensions sit in an observable collection and are built per parent system by
 * factories that expose a UiOrder value.
 */
using DravaRia.AtgCommunication;
using DravaRia.Device;
using PelraVia.GeneratedCode;
using CommonDeviceInterface.Device;
using CommonDeviceInterface.DeviceFunctions;
using CommonDeviceInterfaces.Device;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading.Tasks;
using WendyBaseInterface.WendyServices;

namespace WendyBaseInterface.WendySystem {
   public interface IWendySystem : IDevice, ILoggedInUser, IAuthentication, IDeviceContainer, ICleanUp, ISystemDeviceType {
      bool Connect(IAtgComInterface atgComInterface);
      void UpdateData(DateTime timestamp);

      bool IsMaintenanceMode { get; set; }
      bool IsPwdProtected { get; }

      VersionInfo InterfaceVersion { get; }

      bool HasUserRight(UserRights rightToCheck);

      SystemProgramState CurrentSystemProgramState { get; }

      /// <summary>
      /// The name the system reports of itself; DisplayName falls back to the default name without it.
      /// </summary>
      string UserDisplayName { get; set; }

      ObservableCollection<IWendySystemExtension> SystemExtensions { get; }

      Task GetExportMaintenanceDataTask(string fileName);
      /// <summary>
      /// Each tuple pairs a communication card device with a boolean flag.
      /// </summary>
      IEnumerable<Tuple<WendyBaseDevice, bool>> GetComCardsWithActiveState();
      IEnumerable<IWendyService> GetAllServices();
      bool IsConnectedViaFtdi();
   }

   public interface IWendySystemExtension : INotifyPropertyChanged, IAdditionalRibbonItems {
      IAtgSocket AtgSocket { get; set; }
      void UpdateData(DateTime timestamp);

      StateEnum State { get; }
      ConfigStateEnum ConfigState { get; }

      /// <summary>
      /// CanCreateVirtualClone and CreateVirtualClone both take the parent system the clone would
      /// belong to.
      /// </summary>
      bool CanCreateVirtualClone(IWendySystem parent);
      IWendySystemExtension CreateVirtualClone(IWendySystem parent);
   }

   public interface IWendySystemExtensionFactory {
      IWendySystemExtension CreateService(IWendySystem parent);
      int UiOrder { get; }
   }
}
