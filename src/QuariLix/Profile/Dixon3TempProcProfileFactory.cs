/*
 * Creates Dixon3 temperature-processing profiles and is exported through MEF under both factory
 * base types. CreateFromConfig rebuilds a profile from a configuration whose component metadata
 * names the Velneria3 profile at version 0.0 or 0.1. CreateNew makes one with defaults, and
 * SupportsDevice decides by device type. The constructor and each culture change reset
 * SupportedEvaluations.
 */
using DravaRia.AtgCommunication;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using Prism.Events;
using System.ComponentModel.Composition;
using WendyBaseInterface.Config;
using CommonUIInterface.I18n;
using WendyBaseInterface;
using QuariLix;

namespace QuariLix.Profile
{
    [Export(typeof(AbstractSimpleConfigProfileFactory))]
    [Export(typeof(AbstractConfigProfileFactory))]
    public class Dixon3TempProcProfileFactory : AbstractSimpleConfigProfileFactory
    {
        #region Properties        

        public override uint ProfileVersionPriority
        {
            get { return 6; }
        }

        #endregion

        #region Constructors and Destructor

        [ImportingConstructor]
        public Dixon3TempProcProfileFactory(IEventAggregator eventAggregator)
            : base("QuariLix", "lblTempProcProfile")
        {
            // The handler runs on the UI thread; the direct call below sets the value before any
            // culture change arrives.
            eventAggregator.GetEvent<CurrentCultureChangedEvent>().Subscribe(OnCurrentCultureChanged, ThreadOption.UIThread);
            SetSupportedEvaluations();
        }

        #endregion

        #region Methods

        private void OnCurrentCultureChanged(string culture)
        {
            SetSupportedEvaluations();
        }

        public override AbstractConfigProfile CreateFromConfig(IDeviceConfig config)
        {
            AbstractWendyConfig aconfig = config as AbstractWendyConfig;
            // A config that is not an AbstractWendyConfig, or lacks a metadata block at index 1
            // with both paths, yields null rather than an exception.
            if (aconfig == null)
                return null;

            var configBasis = aconfig.ConfigContainer.GetBlock<BasisInfo>(BlockAddress.COMPONENT_METADATA, 1);
            if (configBasis == null || !configBasis.PathExist("Profile.Name") || !configBasis.PathExist("Profile.Version"))
                return null;

            string version = configBasis.GetValue<string>("Profile.Version");
            string name = configBasis.GetValue<string>("Profile.Name");
            // Only exact matches pass; the right name with version 0.2 returns null.
            if (name == Dixon3TempProcProfile.PROFILE_NAME_VELNERIA3 && (version == Dixon3TempProcProfile.PROFILE_VERSION_VELNERIA3_0 || version == Dixon3TempProcProfile.PROFILE_VERSION_VELNERIA3_0_1))
            {
                // Built without defaults and then loaded from aconfig by ReadFromContainer,
                // whereas CreateNew passes true.
                Dixon3TempProcProfile profile = new Dixon3TempProcProfile();
                profile.ReadFromContainer(aconfig);
                return profile;
            }
            return null;
        }

        public void SetSupportedEvaluations()
        {
            SupportedEvaluations = "";
        }

        public override bool SupportsDevice(IDevice device)
        {
            // A fresh Dixon3TempProcDevice is created on each call only to supply the device type
            // to compare.
            return new Dixon3TempProcDevice().DeviceType.DeviceTypeEqual(device.DeviceType);
        }

        public override AbstractConfigProfile CreateNew()
        {
            return new Dixon3TempProcProfile(true);
        }

        #endregion
    }
}
