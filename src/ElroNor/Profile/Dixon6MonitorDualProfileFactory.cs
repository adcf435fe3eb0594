/*
 * This MEF-exported factory builds Dixon6 dual-channel monitor profiles, either from a stored
 * Wendy configuration or from two channel part factories picked by the user. The base receives
 * every imported part factory, and FilterPartFactories keeps those that accept a Dixon6 monitor
 * device. CreateNew admits only factories found in AvailablePartFactories. Both creation paths
 * return null instead of throwing when their inputs are unusable.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.ComponentModel.Composition;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using DixonBaseInterface.Interfaces;
using DixonProfileModule.Common;
using DixonProfileModule.ProfileDixon;
using WendyBaseInterface.Config;
using log4net;
using DixonProfileModule.ProfileDixon.Dual;
using Dixon6MonitorModule;
using Dixon6BaseInterface;

namespace ElroNor.Profile
{
    /// <summary>
    /// It is exported under its own type and as AbstractConfigProfileFactory, so it can be imported
    /// directly or among all profile factories.
    /// </summary>
    [Export(typeof(Dixon6MonitorDualProfileFactory))]
    [Export(typeof(AbstractConfigProfileFactory))]
    public class Dixon6MonitorDualProfileFactory : AbstractMonitorDualProfileFactory
	{
		private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		#region Properties

		public override uint ProfileVersionPriority => 9;

		#endregion

		#region Constructors

		[ImportingConstructor]
		public Dixon6MonitorDualProfileFactory([Import] IEnumerable<AbstractCommonSingleChannelPartFactory> availablePartFactories)
			: base(availablePartFactories)
		{
		}

		#endregion

		protected override IEnumerable<AbstractCommonSingleChannelPartFactory> FilterPartFactories(IEnumerable<AbstractCommonSingleChannelPartFactory> factories)
		{
			var monitor = new Dixon6MonitorDevice();
			// Where is deferred, so the debug loop below enumerates the sequence once and the
			// caller enumerates it again, calling SupportsDevice anew each time.
			var monitorFiltered = factories.Where(x => x.SupportsDevice(monitor));
			
			if (Log.IsDebugEnabled)
			{
				var count = 0;
				foreach (var factory in monitorFiltered)
				{
					// The counter is incremented before formatting, so log entries are numbered
					// from 1.
					Log.DebugFormat("FilterPartFactories: {1} Factory: {0}", factory.ProfilePartName, ++count);
				}
			}
			
			return monitorFiltered;
		}

		public override AbstractConfigProfile CreateFromConfig(IDeviceConfig config)
		{
			Dixon6MonitorDualProfile profile = null;
			if (config is AbstractWendyConfig cfg)
			{
				var container = cfg.ConfigContainer;
				var parts = GetSingelChannelParts(config, container, "DixonMonitorDualProfile", "0.0");
				// A null tuple or a missing channel part leaves profile null, and null is also
				// returned for configs that are not AbstractWendyConfig.
				if (parts != null && parts.Item1 != null && parts.Item2 != null)
				{
					profile = new Dixon6MonitorDualProfile(parts.Item1, parts.Item2);
					profile.ReadFromContainer(cfg);
				}
			}
			return profile;
		}

		public override bool SupportsDevice(IDevice device)
		{
			// This matches either of two Dixon6 card device types, and a null device passes a null
			// device type to both checks.
			return (new Dixon6MonitorCardDeviceType().DeviceTypeEqual(device?.DeviceType) ||
			        new Dixon6MonitorCardHW8DeviceType().DeviceTypeEqual(device?.DeviceType)
			       );
		}

		#region Properties

		public override string ProfileName4Remoting => base.ProfileName4Remoting + "Dixon6";

		#endregion

		#region Methods

		public override AbstractConfigProfile CreateNew(AbstractCommonSingleChannelPartFactory _selectedFactoryCh1,
			AbstractCommonSingleChannelPartFactory _selectedFactoryCh2)
		{
			if (_selectedFactoryCh1 != null && _selectedFactoryCh2 != null
				                            && AvailablePartFactories.Contains(_selectedFactoryCh1)
				                            && AvailablePartFactories.Contains(_selectedFactoryCh2))
			{
				return new Dixon6MonitorDualProfile(_selectedFactoryCh1, _selectedFactoryCh2);
			}
			return null;
		}

		#endregion
	}
}
