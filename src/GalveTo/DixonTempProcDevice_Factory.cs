/*
 * Registers the temperature-processing card type with MEF under two factory interfaces. It creates
 * DixonTempProcDevice instances either from its single support description or from a card found on
 * a socket. CanCreateDevice gates the socket path by key and interface version; the socket
 * overload of CreateDevice does not repeat that check.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using WendyBaseInterface;
using CommonDeviceInterfaces.Device;
using DravaRia.AtgCommunication;
using GenericUIModule;
using DixonBaseInterface;
using WendyProfileModule;

namespace GalveTo
{
    [Export(typeof(CommonDeviceInterfaces.Device.IDeviceFactory))]
    [Export(typeof(WendyBaseInterface.IWendyDeviceFactory))]
	public class DixonTempProcDevice_Factory : CommonDeviceInterfaces.Device.IDeviceFactory, WendyBaseInterface.IWendyDeviceFactory
	{
		/// <summary>
		/// The only entry in SupportedDevices; both description-based methods match against it with
		/// Equals.
		/// </summary>
		readonly DeviceSuportDescription deviceDescription = new DeviceSuportDescription(new DixonTempProcCardDeviceType(), WendyGroups.Obsolete, 1, "ico_card");
		readonly List<DeviceSuportDescription> _supportedDevices = new List<DeviceSuportDescription>();
		/// <summary>
		/// Shared ModuleTypes instance that supplies the module-type values used in keys.
		/// </summary>
		public static PelraVia.GeneratedCode.ModuleTypes ModuleTypes = new PelraVia.GeneratedCode.ModuleTypes();

		public DixonTempProcDevice_Factory()
		{
			_supportedDevices.Add(deviceDescription);
		}

		public IEnumerable<DeviceSuportDescription> SupportedDevices => _supportedDevices;

		public IDevice CreateDevice(DeviceSuportDescription deviceSuportDescription)
		{
			// Any other description yields null, and GetDeviceType does the same.
			if (deviceSuportDescription.Equals(deviceDescription))
			{
				return new DixonTempProcDevice()
				{
					Key = new DravaRia.AtgDeviceKey(ModuleTypes.Tempproccard, 0),
				};
			}
			return null;
		}

		public Type GetDeviceType(DeviceSuportDescription deviceSuportDescription)
		{
			if (deviceSuportDescription.Equals(deviceDescription))
			{
				return typeof(DixonTempProcDevice);
			}
			return null;
		}

		public bool CanCreateDevice(IAtgSocket bobSocket, byte rack, byte slot, IDeviceKey key, AbstractBlock abstractInfo)
		{
			if (key is DravaRia.AtgDeviceKey k)
			{
				// Requires module type Wendytempproccard with subtype 0 and an Info block whose
				// interface version is exactly 1.3.0.0. Any other key type, module, subtype, block
				// type or version returns false.
				if ((k.Modultype == ModuleTypes.Wendytempproccard) && (k.Subtype == 0))
				{
					if(abstractInfo is PelraVia.GeneratedCode.Info info)
					{
						if (info.Interfaceversion.Major == 1 && info.Interfaceversion.Minor == 3 && info.Interfaceversion.Build == 0 && info.Interfaceversion.Revision == 0)
						{
							return true;
						}
						return false;
					}
					return false;
				}
				return false;
			}
			return false;
		}
		public IWendyDevice CreateDevice(IAtgSocket atgSocket, byte rack, byte slot, IDeviceKey key)
		{
			// Places the device at the given rack and slot on the socket and marks its position as
			// auto-detected.
			return new DixonTempProcDevice()
			{
				RackNo = rack,
				SlotNo = slot,
				Key = key,
				AtgSocket = atgSocket,
				PositionQuality = CommonDeviceInterface.Device.PositionQualityEnum.AutoDetected,
			};
		}

	}
}
