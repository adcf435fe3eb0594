/*
 * Acts as the exported device manager. It merges the device descriptions of every imported
 * factory. It creates devices and resolves their types by handing each description to the first
 * factory that lists it. It also caches the device type groups fetched from the service locator on
 * first request.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using CommonDeviceInterface.Device;
using CommonDeviceInterfaces.Device;
using CommonProjectInterface.Project;
using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using CommonUIInterfaces.UiMessages;
using Prism.Events;

namespace DeviceManagerModule
{
	[Export(typeof(IDeviceManager))]
	public class DeviceManager : IDeviceManager
	{
		[Import] IDeviceFactory[] _deviceFactories;
		[Import] IProjectManager _prjMgr;
		[Import] IMsgProvider _msgProvider;
		[Import] private Ii18nManager _i18nManager;

		private IEnumerable<IDeviceTypeGroup> _devicesGroups;

		public IEnumerable<DeviceSuportDescription> SuportDevices
		{
			// This is rebuilt from the factories on each access, so it follows their current
			// lists, and factory order sets the order of the descriptions.
			get { return _deviceFactories.SelectMany(x => x.SupportedDevices); }
		}


		public IEnumerable<IDeviceTypeGroup> DevicesGroups
		{
			get
			{
				// The groups are resolved only once, and later calls return the same list even if
				// more groups are registered afterwards.
				if(_devicesGroups == null)
				{ 
					_devicesGroups = CreateDevicesGroups();
				}

				return _devicesGroups;
			}
		}


		private static IEnumerable<IDeviceTypeGroup> CreateDevicesGroups()
		{
			List<IDeviceTypeGroup> groups = new List<IDeviceTypeGroup>();
			groups.AddRange(ServiceLocator.Current.GetAllInstances<IDeviceTypeGroup>());
			return groups;
		}

		public IDevice CreateDevice(DeviceSuportDescription description)
		{
			// When several factories list the same description, the first one in array order
			// builds the device; when none lists it, null is returned.
			if(_deviceFactories.Any(x => x.SupportedDevices.Contains(description)))
			{
				return _deviceFactories
				       .Where(x => x.SupportedDevices.Contains(description)).First()
				       .CreateDevice(description);
			}

			return null;
		}

		public System.Type GetDeviceType(DeviceSuportDescription description)
		{
			if(_deviceFactories.Any(x => x.SupportedDevices.Contains(description)))
			{
				return _deviceFactories
				       .Where(x => x.SupportedDevices.Contains(description)).First()
				       .GetDeviceType(description);
			}

			return null;
		}
	}
}
