/*
 * Exported through MEF, this factory recognises and creates temperature-processing configuration
 * profiles. Its constructor subscribes to culture changes so the supported-evaluations value is
 * reassigned on the UI thread whenever the culture changes. CreateFromConfig returns a profile
 * only when the config carries matching name and version metadata, and null otherwise. CreateNew
 * builds an empty profile, and SupportsDevice matches devices by type.
 */
using DravaRia.AtgCommunication;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonServiceLocator;
using CommonUIInterface.I18n;
using CommonUIInterfaces.I18n;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Reflection;
using WendyBaseInterface.Config;

namespace GalveTo.Profile
{
    /// <summary>
    /// Exported under both base types, so imports of either abstract factory type receive this
    /// class.
    /// </summary>
    [Export(typeof(AbstractSimpleConfigProfileFactory))]
    [Export(typeof(AbstractConfigProfileFactory))]
    public class DixonTempProcProfileFactory : AbstractSimpleConfigProfileFactory
    {
        #region Variables
        public override uint ProfileVersionPriority { get { return 4u; } }
        private Ii18nManager i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();
        #endregion

        #region Initialization

        [ImportingConstructor]
        public DixonTempProcProfileFactory(IEventAggregator eventAggregator)
            : base("GalveTo", "lblTempProcProfile")
        {
            // The handler runs on the UI thread. The initial call below sets the value once at
            // construction, before any culture change arrives.
            eventAggregator.GetEvent<CurrentCultureChangedEvent>().Subscribe(OnCurrentCultureChanged, ThreadOption.UIThread);
            SetSupportedEvaluations();
        }

        private void OnCurrentCultureChanged(string culture)
        {
            SetSupportedEvaluations();
        }

        public override AbstractConfigProfile CreateFromConfig(IDeviceConfig config)
        {
            // Stays null unless every check passes, so callers get null for any config this
            // factory does not recognise.
            DixonTempProcProfile profile = null;
            AbstractWendyConfig wendyConfig = config as AbstractWendyConfig;
            if (wendyConfig != null)
            {
                BasisInfo profileInfo = wendyConfig.ConfigContainer.GetBlock<BasisInfo>(BlockAddress.COMPONENT_METADATA, (byte)0x01);
                if (profileInfo != null)
                {
                    // PathExist runs first, so GetValue only reads paths that exist. Name and
                    // version must both match exactly by string equality.
                    if (profileInfo.PathExist("Profile.Name") && profileInfo.PathExist("Profile.Version") &&
                        (profileInfo.GetValue<string>("Profile.Name") == "VelneriaTempProcProfile") &&
                        (profileInfo.GetValue<string>("Profile.Version") == "0.0"))
                    {
                        // Passes false here, unlike the true in CreateNew, and then fills the
                        // profile from the config container.
                        profile = new DixonTempProcProfile(false);
                        profile.ReadFromContainer(wendyConfig);
                    }
                }
            }
            return profile;
        }

        /// <summary>
        /// Public, so it can be called outside the culture handler. Each call overwrites
        /// SupportedEvaluations.
        /// </summary>
        public void SetSupportedEvaluations()
        {
            Ii18nManager i18nMng = ServiceLocator.Current.GetInstance<Ii18nManager>();
            List<string> suppEvals = new List<string>();
            string suppEvString = "";
            SupportedEvaluations = suppEvString;
        }

        public override bool SupportsDevice(IDevice device)
        {
            // Matches by device type only, compared against a fresh DixonTempProcDevice.
            return new DixonTempProcDevice().DeviceType.DeviceTypeEqual(device.DeviceType);
        }
        #endregion

        #region AbstractProfileFactory members

        public override AbstractConfigProfile CreateNew()
        {
            return new DixonTempProcProfile(true);
        }
        #endregion
        #region Logging
        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        #endregion
    }
}
