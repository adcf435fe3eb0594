/*
 * Exports, under two factory base types, the factory for the low-frequency
 * absolute-bearing-vibration SMax profile. It creates blank profiles, rebuilds one from a device
 * configuration when the stored profile name and version match, and accepts the two monitor card
 * device types. Its supported-evaluations text is built from localized labels at construction and
 * rebuilt on the UI thread whenever the current culture changes.
 */
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonServiceLocator;
using CommonUIInterface.I18n;
using DixonBaseInterface;
using DixonProfileModule.ProfileDixon;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using WendyBaseInterface.Config;

namespace DixonProfileModule.ProfileDixon.SMax.AbsoluteBearingVibrationLF
{
    [Export(typeof(AbstractConfigProfileFactory))]
    [Export(typeof(ProfileDixon.AbstractCombinedConfigProfileFactory))]
    public class MonitorSMaxAbvLfProfileFactory : ProfileDixon.AbstractCombinedConfigProfileFactory
    {
        public override uint ProfileVersionPriority => 4;

        [ImportingConstructor]
        public MonitorSMaxAbvLfProfileFactory(IEventAggregator eventAggregator)
           : base("TorvoZo", "lblSMaxAbsoluteBearingVibrationLf")
        {
            // The subscription token is discarded, and the text is built once here so it exists
            // before any culture change.
            _ = eventAggregator.GetEvent<CurrentCultureChangedEvent>().Subscribe(OnCurrentCultureChanged, ThreadOption.UIThread);
            SetSupportedEvaluations();
        }

        private void OnCurrentCultureChanged(string culture)
        {
            SetSupportedEvaluations();
        }

        public override string ProfileName4Remoting { get { return "Absolute Bearing Vibration - low frequency"; } }

        public override AbstractConfigProfile CreateFromConfig(CommonDeviceInterfaces.Device.IDeviceConfig config)
        {
            var wendyConfig = config as AbstractWendyConfig;
            if (wendyConfig != null)
            {
                // Block (10, 1) is read from the container; a missing block, a missing
                // Profile.Name or Profile.Version path, another name or an unlisted version all
                // fall through to null.
                var profileInfo = wendyConfig.ConfigContainer.GetBlock<DravaRia.AtgCommunication.BasisInfo>(10, 1);
                if (profileInfo != null && profileInfo.PathExist("Profile.Name") && profileInfo.PathExist("Profile.Version")
                    && profileInfo.GetValue<string>("Profile.Name") == MonitorSMaxAbvLfProfile.PROFILE_NAME && MonitorSMaxAbvLfProfile.IsValidProfileVersionStatic(profileInfo.GetValue<string>("Profile.Version")))
                {
                    var ret = new MonitorSMaxAbvLfProfile();
                    // The container's full content is read into the new profile only after the
                    // name and version have matched.
                    ret.ReadFromContainer(wendyConfig);
                    return ret;
                }
            }
            return null;
        }

        public void SetSupportedEvaluations()
        {
            // Uses the same "TorvoZo" dictionary that the base constructor and the profile's I18N
            // attribute name.
            System.Windows.ResourceDictionary dict = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommonUIInterfaces.I18n.Ii18nManager>().GetResourceDictionary("TorvoZo");
            List<string> supportedEvaluations = new List<string>
            {
                dict[("lblSmaxAcceleration0P")] as string,
                dict[("lblSmaxAccelerationPP")] as string,
                dict[("lblSmaxVelocity0P")] as string,
                dict[("lblSmaxVelocityPP")] as string,
                dict[("lblSmaxDisplacement0P")] as string,
                dict[("lblSmaxDisplacementPP")] as string,
                dict[("lblSmaxVoltageInput0P")] as string,
                dict[("lblSmaxVoltageInputPP")] as string
            };

            string temp = "";
            foreach (string evaluation in supportedEvaluations)
            {
                temp += evaluation + ", ";
            }
            // Drops the trailing separator: entries "A" and "B" give "A, B, " and then "A, B". The
            // list always has eight entries, so the string is never shorter than two characters.
            temp = temp.Substring(0, temp.Length - 2);

            SupportedEvaluations = temp;
        }

        public override bool SupportsDevice(IDevice device)
        {
            // Matches either the standard or the HW8 monitor card type; for a null device, a null
            // type is passed to both checks.
            return new DixonMonitorCardDeviceType().DeviceTypeEqual(device?.DeviceType)
                || new DixonMonitorCardHW8DeviceType().DeviceTypeEqual(device?.DeviceType);
        }

        public override AbstractConfigProfile CreateNew()
        {
            return new MonitorSMaxAbvLfProfile();
        }
    }
}
