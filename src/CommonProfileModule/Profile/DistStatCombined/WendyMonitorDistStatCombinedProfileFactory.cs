/*
 * Registers a profile factory under two export types; the factory recognizes, creates and
 * describes the combined tandem/cone profile. CreateFromConfig accepts a config only if its basis
 * info names the expected profile and version. It then builds a WendyMonitorTandemConeProfile and
 * reads the config into it. The text listing supported evaluations is built from localized
 * resources at construction and again on each culture change, delivered on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;
using ZalmevanBaseInterface;
using DravaRia.AtgCommunication;
using CommonAdministrativeInterface;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonProfileModule.Profile.DistStatCombined.Cone;
using CommonServiceLocator;
using CommonUIInterface.I18n;
using CommonUIInterfaces.I18n;
using Prism.Events;
using WendyBaseInterface;
using WendyBaseInterface.Config;

namespace CommonProfileModule.Profile.DistStatCombined
{
    [Export(typeof(AbstractConfigProfileFactory))]
    [Export(typeof(AbstractCombinedConfigProfileFactory))]
    public class WendyMonitorDistStatCombinedProfileFactory : AbstractCombinedConfigProfileFactory
    {
        /// <inhertdoc />
        public override UInt32 ProfileVersionPriority
        {
            get
            {
                return 1;
            }
        }

        /// <summary>
        /// The base gets the module name and a label key. The culture subscription is made before
        /// the first SetSupportedEvaluations call, and later culture changes rebuild the text
        /// through OnCurrentCultureChanged.
        /// </summary>
        [ImportingConstructor]
        public WendyMonitorDistStatCombinedProfileFactory(IEventAggregator eventAggregator) : base("CommonProfileModule", "lblTandemCone")
        {
            eventAggregator.GetEvent<CurrentCultureChangedEvent>().Subscribe(OnCurrentCultureChanged, ThreadOption.UIThread);
            SetSupportedEvaluations();
        }

        /// <summary>
        /// Called by the event aggregator when the event that the culture was changed is
        /// thrown.
        /// </summary>
        /// <param name="culture"> The culture that was changed to. </param>
        private void OnCurrentCultureChanged(String culture)
        {
            SetSupportedEvaluations();
        }

        /// <summary>
        /// This is the string that is send to the server when getting or setting the profile.
        /// </summary>
        public override String ProfileName4Remoting
        {
            get
            {
                return "Tandem/cone";
            }
        }

        /// <inhertdoc />
        public override AbstractConfigProfile CreateFromConfig(IDeviceConfig config)
        {
            // Returns null when config is not an AbstractWendyConfig, or when its basis info is
            // missing, lacks either path, or holds other values. Callers must handle null.
            WendyMonitorTandemConeProfile wsp = null;
            if (config is AbstractWendyConfig)
            {
                var basisInfo = ((AbstractWendyConfig)config).ConfigContainer.GetBlock<BasisInfo>(10, 1);
                // Each PathExist check precedes its GetValue. The name and version compared here
                // must match what the created profile checks in ReadMetaDataFromContainer, or
                // ReadFromContainer throws ProfileConstandException after this match.
                if (basisInfo != null && basisInfo.PathExist("Profile.Name") && basisInfo.PathExist("Profile.Version") &&
                        basisInfo.GetValue<String>("Profile.Name") == "WendyTandemConeStatic"
                        &&
                        basisInfo.GetValue<String>("Profile.Version") == "0.0")
                {
                    wsp = new WendyMonitorTandemConeProfile();
                    wsp.ReadFromContainer(config);
                }
            }
            return wsp;
        }

        /// <summary>
        /// Sets all supported evaluation values of this factory.
        /// </summary>
        public void SetSupportedEvaluations()
        {
            // The resource dictionary is fetched on each call, so a rebuild after a culture change
            // picks up the new culture's strings.
            ResourceDictionary resDict = ServiceLocator.Current.GetInstance<Ii18nManager>().GetResourceDictionary("CommonProfileModule");
            List<String> supported = new List<string>();
            supported.Add(resDict["lblTandem"] as String);
            supported.Add(resDict["lblCone1"] as String);
            supported.Add(resDict["lblCone2"] as String);
            supported.Add(resDict["lblDoubleCone1"] as string);
            supported.Add(resDict["lblDoubleCone2"] as string);
            supported.Add(resDict["lblMinSlashMax"] as string);
            supported.Add(resDict["lblAddition"] as string);
            supported.Add(resDict["lblSubtraction"] as string);
            supported.Add(resDict["lblAbsoluteDifference"] as string);
            // Example: labels A and B give "A, B, " after the loop, and Substring drops the last
            // two characters to leave "A, B". A missing resource is null and adds only ", ".
            String evals = "";
            foreach (String eval in supported)
            {
                evals += eval + ", ";
            }
            evals = evals.Substring(0, evals.Length - 2);

            SupportedEvaluations = evals;
        }

        /// <inhertdoc />
        public override bool SupportsDevice(IDevice device)
        {
            // Matches any of four device types; evaluation stops at the first type that matches.
            return new Zalmevan2MonitorDeviceType().DeviceTypeEqual(device?.DeviceType)
                || new Zalmevan2HW8MonitorDeviceType().DeviceTypeEqual(device?.DeviceType)
                || new ZalmevanMonitorDeviceType().DeviceTypeEqual(device?.DeviceType)
                || new WendyMonitorDeviceType().DeviceTypeEqual(device?.DeviceType);
        }

        /// <inhertdoc />
        public override AbstractConfigProfile CreateNew()
        {
            // Returns a new profile without reading any config, so unlike CreateFromConfig it does
            // not return null.
            return new WendyMonitorTandemConeProfile();
        }
    }
}
