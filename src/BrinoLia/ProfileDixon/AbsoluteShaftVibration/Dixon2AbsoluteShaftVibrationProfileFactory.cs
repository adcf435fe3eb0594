/*
 * Registers with MEF a factory for Dixon2 absolute shaft vibration profiles. It creates blank
 * profiles, rebuilds a profile from a device configuration whose BasisInfo names this profile with
 * a valid version, and accepts two Dixon2 monitor card device types. It also keeps
 * SupportedEvaluations, a localized, comma-separated list of the three evaluations, which it
 * rebuilds at construction and on every culture change event.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Prism.Events;
using CommonDeviceInterface.Profile;
using CommonUIInterface.I18n;
using CommonUIInterfaces.I18n;
using BraroTo;
using DixonBaseInterface;
using DixonProfileModule.ProfileDixon;
using WendyBaseInterface.Config;
using CommonDeviceInterfaces.Device;

namespace BrinoLia.ProfileDixon.AbsoluteShaftVibration
{
    [Export(typeof (AbstractConfigProfileFactory))]
    [Export(typeof (AbstractCombinedConfigProfileFactory))]
    public class Dixon2AbsoluteShaftVibrationProfileFactory : AbstractCombinedConfigProfileFactory
    {
        public override uint ProfileVersionPriority { get { return 5; } }
        [ImportingConstructor]
        public Dixon2AbsoluteShaftVibrationProfileFactory(IEventAggregator eventAggregator)
            : base("BrinoLia", "lblAbsoluteShaftVibration")
        {
            // The callback runs on the UI thread and rebuilds the localized evaluation list each
            // time the culture changes.
            eventAggregator.GetEvent<CurrentCultureChangedEvent>().Subscribe(OnCurrentCultureChanged, ThreadOption.UIThread);
            SetSupportedEvaluations();
        }

        private void OnCurrentCultureChanged(string culture)
        {
            SetSupportedEvaluations();
        }

        public override AbstractConfigProfile CreateFromConfig(IDeviceConfig config)
        {
            Dixon2AbsoluteShaftVibrationProfile absVibMeasurement  = null;
            // Only Wendy configs are examined. Any other config, a missing BasisInfo block or
            // path, a different profile name or an invalid version leaves the result null.
            if (config is AbstractWendyConfig)
            {
                var wendyConfig = config as AbstractWendyConfig;
                var basisInfo = wendyConfig.ConfigContainer.GetBlock<DravaRia.AtgCommunication.BasisInfo>(0x0A, 0x01);

                if (basisInfo != null && basisInfo.PathExist("Profile.Name") && basisInfo.PathExist("Profile.Version"))
                {
                    string profileVersion = basisInfo.GetValue<string>("Profile.Version");
                    if (basisInfo.GetValue<string>("Profile.Name") == "Dixon2AbsoluteShaftVibration" && Dixon2AbsoluteShaftVibrationProfile.IsValidProfileVersion(profileVersion))
                    {
                        absVibMeasurement = new Dixon2AbsoluteShaftVibrationProfile();
                        // Once name and version match, the new profile reads the whole Wendy
                        // config, not just the BasisInfo block.
                        absVibMeasurement.ReadFromContainer(wendyConfig);
                    }
                }
            }

            return absVibMeasurement;
        }

        private void SetSupportedEvaluations()
        {
            // The resource dictionary is fetched anew on each call, so each rebuild picks up
            // whatever dictionary the manager returns at that moment.
            var idm = CommonServiceLocator.ServiceLocator.Current.GetInstance<Ii18nManager>();
            var localized = idm.GetResourceDictionary("BrinoLia");

            var evaluationList = new List<string>();
            // A label that is not a string becomes null, and concatenation turns it into an empty
            // piece, leaving just the ", " separator.
            evaluationList.Add(localized["lblDisplacement0P"] as string);
            evaluationList.Add(localized["lblDisplacementPP"] as string);
            evaluationList.Add(localized["lblDisplacementRMS"] as string);
                                  
            // For labels A, B and C the loop builds "A, B, C, ", and the Substring below trims it
            // to "A, B, C". The list always holds three entries, so the string is long enough to
            // trim.
            string supportedEvaluations = "";
            foreach (var eval in evaluationList)
            {
                supportedEvaluations += eval + ", ";
            }
            // remove ", " at the end
            supportedEvaluations = supportedEvaluations.Substring(0, supportedEvaluations.Length - 2);

            SupportedEvaluations = supportedEvaluations;
        }

        public override bool SupportsDevice(IDevice device)
        {
            // A null device passes null to both type checks. Either Dixon2 monitor card type is
            // enough for support.
            return new Dixon2MonitorCardDeviceType().DeviceTypeEqual(device?.DeviceType) || new Dixon2MonitorCardHW8DeviceType().DeviceTypeEqual(device?.DeviceType);
        }

        public override AbstractConfigProfile CreateNew()
        {
            // Returns a blank profile with nothing read from a container, unlike CreateFromConfig.
            return new Dixon2AbsoluteShaftVibrationProfile();
        }
    }
}
