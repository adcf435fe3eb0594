/*
 * Exports a factory for eccentricity channel parts, registered with the label key lblEccentricity,
 * name WendyEccentricity and version 0.2. It creates parts for a channel and decides whether a
 * device or a stored configuration matches this part type. It also keeps a localized text of the
 * supported evaluations, rebuilt whenever the current culture changes.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using CommonProfileModule.Profile;
using CommonServiceLocator;
using Prism.Events;
using WendyBaseInterface;
using WendyBaseInterface.WendyProfil;
using WendyProfileModule;
using WendyProfileModule.Interfaces;
using DravaRia.AtgCommunication;
using CommonUIInterface.I18n;
using CommonUIInterfaces.I18n;
using ZalmevanBaseInterface;
using CommonDeviceInterfaces.Device;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonDeviceInterface.ComponentsDatabase;
using CommonProfileModule.Profile.DigitalOutputSubparts;
using CommonProfileModule.Profile.Linearization;

namespace CommonProfileModule.Profile.Dual.Eccentricity
{
    [Export(typeof (AbstractCommonSingleChannelPartFactory))]
    public class EccentricitySingleChannelPartFactory : AbstractCommonSingleChannelPartFactory
    {        

        [ImportingConstructor]
        public EccentricitySingleChannelPartFactory(IEventAggregator eventAggregator) : base("CommonProfileModule", "lblEccentricity", "WendyEccentricity", "0.2")
        {        
            // Culture changes are handled on the UI thread. The list is also built right away, so
            // it exists before the first change.
            eventAggregator.GetEvent<CurrentCultureChangedEvent>().Subscribe(OnCurrentCultureChanged, ThreadOption.UIThread);
            SetSupportedEvaluations();
        }

        private void OnCurrentCultureChanged(string culture)
        {
            SetSupportedEvaluations();
        }
        
        public override AbstractSingleChannelPart Create(byte channelNo, AbstractDigitalInViewModel _feederDi)
        {
            return new EccentricitySingleChannelPart(channelNo, _feederDi);
        }

        public override bool SupportsDevice(IWendyDevice device)
        {
            // Either of the two monitor device types is accepted.
            return new WendyMonitorDeviceType().DeviceTypeEqual(device?.DeviceType) ||
                   new ZalmevanMonitorDeviceType().DeviceTypeEqual(device?.DeviceType);     
        }

        public override bool FitsToConfig(byte channelNo, AtgContainer configContainer)
        {
            // Paths are built inline here; for channel 2 they are "ProfilePart2Version" and
            // "ProfilePart2Name".
            var profilePartVersionPath = $"ProfilePart{channelNo}Version";
            var profilePartModulePath = $"ProfilePart{channelNo}Name";                                
                
            var basisInfo = configContainer.GetBlock<BasisInfo>(10, 0x01);
            // A missing block yields false rather than an exception.
            if (basisInfo != null)
            {
                // Both conditions must hold: the version is 0.0, 0.1 or 0.2, and the name is the
                // class name or WendyEccentricity, matching what the part itself accepts on read.
                if ((basisInfo.GetValue<string>(profilePartVersionPath) == "0.0" || basisInfo.GetValue<string>(profilePartVersionPath) == "0.1" || basisInfo.GetValue<string>(profilePartVersionPath) == "0.2") && 
                    (basisInfo.GetValue<string>(profilePartModulePath) == nameof(EccentricitySingleChannelPart) || basisInfo.GetValue<string>(profilePartModulePath) == "WendyEccentricity"))
                {
                    return (true);
                }
            }

            return false;
        }

        public void SetSupportedEvaluations()
        {
            var i18N = ServiceLocator.Current.GetInstance<Ii18nManager>();
            var resources = i18N.GetResourceDictionary("CommonProfileModule");

            var list = new List<string>();
            list.Add(resources["lblPeakPeak"] as string);
            list.Add(resources["lblMinimum"] as string);
            list.Add(resources["lblMaximum"] as string);

            // Each label is appended with ", " and the trailing two characters are cut off. For
            // labels A, B, C the text goes "A, B, C, " and then "A, B, C". The list always holds
            // three entries, so the cut never runs on an empty string.
            string availableEvaluations = "";
            foreach (string s in list)
                availableEvaluations = availableEvaluations + s + ", ";

            availableEvaluations = availableEvaluations.Substring(0, availableEvaluations.Length - 2);
            SupportedEvaluations = availableEvaluations;
        }

    }
}
