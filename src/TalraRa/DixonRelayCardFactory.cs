/*
 * A MEF-exported factory that creates relay card devices in two ways: from a
 * DeviceSuportDescription chosen in the application, and from a card detected at a rack and slot
 * on a socket. The description-based methods match only the single description kept in
 * velneriaRelayCard. The socket-based path checks the key and the info block in CanCreateDevice,
 * while the explicit IWendyDeviceFactory.CreateDevice builds the device without checking either.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;

using WendyBaseInterface;
using CommonDeviceInterfaces.Device;
using CommonDeviceInterface.DeviceFunctions;

using DravaRia;
using DixonBaseInterface;
using WendyBaseInterface.Config;
using WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol;
using PelraVia.GeneratedCode;
using CommonDeviceInterface.Device;

using DravaRia.AtgCommunication;

namespace TalraRa
{
	[Export(typeof(IDeviceFactory))]
    [Export(typeof(IWendyDeviceFactory))]
	public class DixonRelayCardFactory : IDeviceFactory, IWendyDeviceFactory
	{
		#region Additional Attributes
		private readonly ModuleTypes moduleTypes = new ModuleTypes();
		/// <summary>
		/// The one supported description. CreateDevice and GetDeviceType compare the incoming
		/// description against this instance with Equals.
		/// </summary>
		private DeviceSuportDescription velneriaRelayCard = new DeviceSuportDescription(new DixonBaseInterface.DixonRelayCardDeviceType(), WendyGroups.CardGroup, 1, "ico_card");
		private List<DeviceSuportDescription> _supportedDevices = new List<DeviceSuportDescription>();
		#endregion

		#region CTor
		public DixonRelayCardFactory()
		{
			_supportedDevices.Add(velneriaRelayCard);
		}
		#endregion

		#region Implementation of IDeviceFactory

		public IEnumerable<DeviceSuportDescription> SupportedDevices
		{
			get
			{
				return _supportedDevices;
			}
		}

		public IDevice CreateDevice(DeviceSuportDescription deviceSuportDescription)
		{
			// Any other description gives null, and so does the same check in GetDeviceType.
			if (deviceSuportDescription.Equals(velneriaRelayCard))
			{
				return new DixonRelayCardDevice()
				{
					XmlKey = new AtgDeviceKey(moduleTypes.Wendyrelaycard, 0)
				};
			}
			return null;
		}

		public Type GetDeviceType(DeviceSuportDescription deviceSuportDescription)
		{
			if (deviceSuportDescription.Equals(velneriaRelayCard))
				return typeof(DixonRelayCardDevice);
							
			return null;
		}
		#endregion


		#region IWendyDeviceFactory Members
		/// <summary>
		/// Accepts only an AtgDeviceKey with module type Wendyrelaycard and subtype 0 whose info
		/// block is an Info reporting interface version exactly 1.3.0.0.
		/// </summary>
		public Boolean CanCreateDevice(IAtgSocket bobSocket, byte rack, byte slot, IDeviceKey key, AbstractBlock abstractInfo)
		{
			AtgDeviceKey relaycardKey = key as AtgDeviceKey;
			if (relaycardKey != null)
			{
				if (relaycardKey.Modultype == moduleTypes.Wendyrelaycard && relaycardKey.Subtype == 0)
				{
					Info info = abstractInfo as Info;
					if (info != null)
					{
						if (info.Interfaceversion.Major == 1)
							if (info.Interfaceversion.Minor == 3)
								if (info.Interfaceversion.Build == 0)
									if (info.Interfaceversion.Revision == 0)
										return true;
                    }
                    return false;
				}
				return false;
			}
			return false;

		}

		/// <summary>
		/// Performs no checks of its own and stores rack, slot, key and socket as given.
		/// </summary>
		IWendyDevice IWendyDeviceFactory.CreateDevice(IAtgSocket bobSocket, byte rack, byte slot, IDeviceKey key)
		{
			return new DixonRelayCardDevice()
			{
				RackNo = rack,
				SlotNo = slot,
				Key = key,
				AtgSocket = bobSocket
			};
		}

		#endregion

	}
}
