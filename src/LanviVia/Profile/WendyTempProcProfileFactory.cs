/*
 * Exported through MEF under both factory base types, this factory builds WendyTempProcProfile
 * objects, either fresh or read from a device configuration, and accepts only WendyTempProcDevice
 * devices. Reading from a configuration returns null unless the profile name and version in the
 * config match.
 */
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonUIInterface.I18n;
using log4net;
using Prism.Events;
using System;
using System.ComponentModel.Composition;
using System.Reflection;
using WendyBaseInterface.Config;
using LanviVia;

namespace LanviVia.Profile
{
    [Export(typeof(AbstractSimpleConfigProfileFactory))]
    [Export(typeof(AbstractConfigProfileFactory))]
    public class WendyTempProcProfileFactory : AbstractSimpleConfigProfileFactory
	{
		public override uint ProfileVersionPriority
		{
			get 
			{
				return 1;
			}
		}

		[ImportingConstructor]
		public WendyTempProcProfileFactory(IEventAggregator eventAggregator)
			: base("LanviVia", "lblTempProcProfile")
		{
			// Runs on the UI thread, so SupportedEvaluations is reset on every culture change as
			// well as once at construction.
			eventAggregator.GetEvent<CurrentCultureChangedEvent>().Subscribe(OnCurrentCultureChanged, ThreadOption.UIThread);
			SetSupportedEvaluations();
		}

		void OnCurrentCultureChanged(String culture)
		{
			SetSupportedEvaluations();
		}

		public override AbstractConfigProfile CreateFromConfig(IDeviceConfig config)
		{
			WendyTempProcProfile profile = null;
			AbstractWendyConfig wendyConfig = config as AbstractWendyConfig;
			if (wendyConfig != null)
			{
				// Takes the BasisInfo block at (10, 1). A null block, or a missing name or version
				// path, leaves the result null.
				var basisInfo = wendyConfig.ConfigContainer.GetBlock<DravaRia.AtgCommunication.BasisInfo>(10, 1);
				if (basisInfo != null && basisInfo.PathExist("Profile.Name") && basisInfo.PathExist("Profile.Version"))
				{
					string version = basisInfo.GetValue<String>("Profile.Version");
					if (basisInfo.GetValue<String>("Profile.Name") == "WendyTempProcProfile")
					{
						// Only versions "0.3" and "0.4" are read, so a "0.5" config returns null.
						if (version == "0.3" || version == "0.4")
                        {
							// Passes false, unlike CreateNew, which passes true. The contents then
							// come from ReadFromContainer.
							profile = new WendyTempProcProfile(false);
							profile.ReadFromContainer(wendyConfig);
						}
					}
				}
			}

			return profile;
		}

		public void SetSupportedEvaluations()
		{
			SupportedEvaluations = "";
		}

		public override bool SupportsDevice(IDevice device)
        {
			// Because of the "is" check, subclasses of WendyTempProcDevice also match.
			return device is WendyTempProcDevice;
		}

		public override AbstractConfigProfile CreateNew()
		{
			return new WendyTempProcProfile(true);
		}

		#region Attributes.

		private readonly static ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion

    }
}
