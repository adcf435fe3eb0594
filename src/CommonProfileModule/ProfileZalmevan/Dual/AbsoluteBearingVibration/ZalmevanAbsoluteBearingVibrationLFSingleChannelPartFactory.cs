/*
 * Builds channel parts for low-frequency absolute bearing vibration on Zalmevan monitor devices
 * and keeps a localized, comma-separated list of the evaluations those parts support. MEF creates
 * the factory through its importing constructor, which subscribes to culture changes and fills
 * SupportedEvaluations once. Each later culture change refills the list on the UI thread. Create
 * hands out a new part for the given channel, and SupportsDevice limits the factory to devices
 * whose type matches the Zalmevan monitor type.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using DravaRia.AtgCommunication;
using ZalmevanBaseInterface;
using CommonServiceLocator;
using CommonUIInterface.I18n;
using CommonUIInterfaces.I18n;
using CommonProfileModule.Profile;
using CommonProfileModule.Profile.Dual;
using Prism.Events;
using WendyBaseInterface.WendyProfile;
using WendyBaseInterface.WendyProfil;

namespace CommonProfileModule.ProfileZalmevan.Dual.AbsoluteBearingVibration
{
    [Export(typeof(AbstractCommonSingleChannelPartFactory))]
    public class ZalmevanAbsoluteBearingVibrationLFSingleChannelPartFactory : AbstractVibrationSingleChannelPartFactory
    {
        #region Initialisation
        [ImportingConstructor]
        public ZalmevanAbsoluteBearingVibrationLFSingleChannelPartFactory(IEventAggregator eventAggregator)
            : base("CommonProfileModule", "lblAbsoluteBearingVibrationLF",
                   ZalmevanAbsoluteBearingVibrationLFSingleChannelPart.PROFILE_PART_NAME,
                   ZalmevanAbsoluteBearingVibrationLFSingleChannelPart.PROFILE_PART_VERSION)
        {
            // The subscription comes before the first fill, so the list is rebuilt in the new
            // language each time the culture changes, not only at construction.
            eventAggregator.GetEvent<CurrentCultureChangedEvent>().Subscribe(OnCurrentCultureChanged, ThreadOption.UIThread);
            SetSupportedEvaluations();
        }

        private void OnCurrentCultureChanged(string culture)
        {
            SetSupportedEvaluations();
        }

        public override AbstractSingleChannelPart Create(byte channelNo, AbstractDigitalInViewModel _feederDI)
        {
            return new ZalmevanAbsoluteBearingVibrationLFSingleChannelPart(channelNo, _feederDI);
        }

        public override bool SupportsDevice(WendyBaseInterface.IWendyDevice device)
        {
            // A null device passes a null device type on to DeviceTypeEqual instead of failing
            // here.
            return new ZalmevanMonitorDeviceType().DeviceTypeEqual(device?.DeviceType);
        }  

        #endregion
        
        public void SetSupportedEvaluations()
        {
            Ii18nManager i18NManager = ServiceLocator.Current.GetInstance<Ii18nManager>();
            var module = "CommonProfileModule";

            var _unitsi18n = i18NManager.GetResourceDictionary(module);

            List<string> supportedUnits = new List<string>();
            // Each label is read with as string, so an entry that is not a string becomes null,
            // which concatenates as empty and leaves an empty slot between separators.
            supportedUnits.Add(_unitsi18n["lblAcceleration0P"] as string);
            supportedUnits.Add(_unitsi18n["lblAccelerationPP"] as string);
            supportedUnits.Add(_unitsi18n["lblAccelerationRMS"] as string);
            supportedUnits.Add(_unitsi18n["lblVelocity0P"] as string);
            supportedUnits.Add(_unitsi18n["lblVelocityPP"] as string);
            supportedUnits.Add(_unitsi18n["lblVelocityRMS"] as string);

            supportedUnits.Add(_unitsi18n["lblDisplacement0P"] as string);
            supportedUnits.Add(_unitsi18n["lblDisplacementPP"] as string);
            supportedUnits.Add(_unitsi18n["lblDisplacementRMS"] as string);


            string units = "";
            foreach (string item in supportedUnits)
            {
                units = units + item + ", ";
            }
            // Drops the trailing comma and space: with three labels A, B and C, the loop builds
            // "A, B, C, " and the cut leaves "A, B, C".
            units = units.Substring(0, units.Length - 2);
            SupportedEvaluations = units;
        }
    }
}
