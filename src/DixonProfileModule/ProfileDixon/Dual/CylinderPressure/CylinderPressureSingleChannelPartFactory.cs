/*
 * Registers a cylinder pressure factory with MEF and creates CylinderPressureSingleChannelPart
 * instances for a channel. It also checks whether a container's basis info already names this part
 * with a valid version, and limits use to two monitor card device types. Its SupportedEvaluations
 * text is a comma-separated list of localized evaluation names, built in the constructor and
 * rebuilt on the UI thread whenever the current culture changes.
 */
using DravaRia.AtgCommunication;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonUIInterfaces.I18n;
using DixonBaseInterface;
using DixonProfileModule.Interfaces;
using Prism.Events;
using System.Collections.Generic;
using System.ComponentModel.Composition;

namespace DixonProfileModule.ProfileDixon.Dual.CylinderPressure
{
    [Export(typeof(AbstractCommonSingleChannelPartFactory))]
    public class CylinderPressureSingleChannelPartFactory : AbstractCommonSingleChannelPartFactory
    {
        private readonly Ii18nManager _i18nManager;

        /// <summary>
        /// MEF supplies both arguments; the subscription keeps the evaluation text in step with the
        /// culture.
        /// </summary>
        [ImportingConstructor]
        public CylinderPressureSingleChannelPartFactory(IEventAggregator eventAggregator, Ii18nManager i18nManager)
            : base("TorvoZo", "lblCylinderPressureSingleChannel", "CylinderPressureSingleChannel", "0.1")
        {
            _i18nManager = i18nManager;
            eventAggregator.GetEvent<CommonUIInterface.I18n.CurrentCultureChangedEvent>()
                .Subscribe(OnCurrentCultureChanged, ThreadOption.UIThread);

            SetSupportedEvaluations();
        }

        private void OnCurrentCultureChanged(string culture)
        {
            SetSupportedEvaluations();
        }

        /// <summary>
        /// Every entry is looked up in the "TorvoZo" resource dictionary; a missing or non-string
        /// entry becomes null and adds empty text to the list.
        /// </summary>
        public void SetSupportedEvaluations()
        {
            var localRes = _i18nManager.GetResourceDictionary("TorvoZo");

            var evals = new List<string>();
            evals.Add(localRes["lblDischargePressure"] as string);
            evals.Add(localRes["lblSuctionPressure"] as string);
            evals.Add(localRes["lblMaximumPressure"] as string);
            evals.Add(localRes["lblMinimumPressure"] as string);
            evals.Add(localRes["lblCompressionRatio"] as string);
            evals.Add(localRes["lblPeakRodCompression"] as string);
            evals.Add(localRes["lblPeakRodTension"] as string);
            evals.Add(localRes["lblDegreeOfRodReversal"] as string);

            // Example: entries A, B, C build "A, B, C, " and the Substring trims it to "A, B, C";
            // the list always has eight entries, so the string is at least 16 characters and the
            // trim cannot go negative.
            string s = "";
            foreach (var eval in evals)
            {
                s += eval + ", ";
            }
            // Remove the last superfluous ", "
            s = s.Substring(0, s.Length - 2);

            SupportedEvaluations = s;
        }

        public override bool FitsToConfig(byte channelNo, AtgContainer configContainer)
        {
            // Basis info is read from block (10, 1); if the block is absent, the method returns
            // false.
            BasisInfo basisInfo = configContainer.GetBlock<BasisInfo>((byte)10, (byte)1);
            if (basisInfo != null)
            {
                // The key is built by hand; for example channel 2 gives "ProfilePart2Version" and
                // "ProfilePart2Name".
                string versionPath = "ProfilePart" + channelNo.ToString() + "Version";
                string version = basisInfo.GetValue<string>(versionPath);

                // Both conditions must hold: the stored name equals this factory's name and the
                // version passes the part's own version check.
                if (basisInfo.GetValue<string>("ProfilePart" + channelNo.ToString() + "Name") == this.ProfilePartName &&
                    CylinderPressureSingleChannelPart.IsValidProfileVersion(version))
                {
                    return true;
                }
            }
            return false;
        }

        public override bool SupportsDevice(WendyBaseInterface.IWendyDevice device)
        {
            // A null device passes a null DeviceType to both comparisons.
            return new DixonMonitorCardDeviceType().DeviceTypeEqual(device?.DeviceType)  ||
                   new DixonMonitorCardHW8DeviceType().DeviceTypeEqual(device?.DeviceType);
        }

        public override AbstractCommonSingleChannelPart Create(byte channelNo, AbstractDigitalInViewModel _feederDI, IBasicOperationModeSettings _basicFeeder)
        {
            return new CylinderPressureSingleChannelPart(channelNo, _feederDI, _basicFeeder);
        }
    }
}
