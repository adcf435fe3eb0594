/*
 * A MEF-exported factory creates Dixon6 shaft-bending channel parts and decides which devices and
 * stored configurations they apply to. The constructor subscribes to culture changes so that the
 * localized list of supported evaluations is rebuilt on the UI thread whenever the culture
 * changes. SupportsDevice accepts the two Dixon6 monitor card device types. FitsToConfig checks
 * the part name and version stored for a channel against this factory's values.
 */
using DravaRia.AtgCommunication;
using CommonDeviceInterfaces.Device;
using DixonProfileModule.ProfileDixon.Dual;
using System.ComponentModel.Composition;
using WendyBaseInterface;
using CommonUIInterface.I18n;
using CommonUIInterfaces.I18n;
using Prism.Events;
using System.Collections.Generic;
using System.Windows;
using DixonProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon;
using WendyBaseInterface.WendyProfil;
using Dixon6BaseInterface;

namespace ElroNor.Profile.Dual.ShaftBending
{
    [Export(typeof(AbstractCommonSingleChannelPartFactory))]
    public class Dixon6ShaftBendingSingleChannelPartFactory : AbstractVibrationSingleChannelPartFactory
    {
        #region Fields
        /// <summary>
        /// Kept for SetSupportedEvaluations, which reads the ElroNor resource dictionary again on
        /// every call.
        /// </summary>
        private readonly Ii18nManager _i18nManager;
        #endregion

        #region Constructor
        [ImportingConstructor]
        public Dixon6ShaftBendingSingleChannelPartFactory(IEventAggregator eventAggregator, Ii18nManager i18nManager) 
            : base("ElroNor", "lblShaftBending", Dixon6ShaftBendingSingleChannelPart.PROFILE_PART_NAME_DIXON6, Dixon6ShaftBendingSingleChannelPart.PROFILE_PART_VERSION_DIXON6)
        {
            _i18nManager = i18nManager;
            // The subscription is made before the first SetSupportedEvaluations call, which fills
            // SupportedEvaluations for the current culture.
            eventAggregator.GetEvent<CommonUIInterface.I18n.CurrentCultureChangedEvent>().Subscribe(OnCurrentCultureChanged, ThreadOption.UIThread);
            SetSupportedEvaluations();
        }
        #endregion

        #region Methods
        private void OnCurrentCultureChanged(string culture)
        {
            SetSupportedEvaluations();
        }  
        
        /// <summary>
        /// Each call returns a new part; no instance is kept by the factory.
        /// </summary>
        public override AbstractCommonSingleChannelPart Create(byte channelNo, AbstractDigitalInViewModel _feederDi, IBasicOperationModeSettings _basicFeeder)
        {
            return new Dixon6ShaftBendingSingleChannelPart(channelNo, _feederDi, _basicFeeder);
        }

        public override bool SupportsDevice(IWendyDevice device)
        {
            // A null device passes a null device type to both comparisons instead of failing at
            // this line.
            return (new Dixon6MonitorCardDeviceType().DeviceTypeEqual(device?.DeviceType) || new Dixon6MonitorCardHW8DeviceType().DeviceTypeEqual(device?.DeviceType));
        }

        public void SetSupportedEvaluations()
        {
            ResourceDictionary resourceDict = _i18nManager.GetResourceDictionary("ElroNor");
            List<string> evalStrings = new List<string>();
            evalStrings.Add(resourceDict["lblDisplacement0P"] as string);
            evalStrings.Add(resourceDict["lblDisplacementPP"] as string);
            evalStrings.Add(resourceDict["lblDisplacementRMS"] as string);
            evalStrings.Add(resourceDict["lblVoltageInput0P"] as string);
            evalStrings.Add(resourceDict["lblVoltageInputPP"] as string);
            evalStrings.Add(resourceDict["lblVoltageInputRMS"] as string);
            // Joins the six labels with ", " and then trims the trailing separator: for labels A
            // and B the loop yields "A, B, " and Substring leaves "A, B". A resource that is not a
            // string becomes null and concatenates as an empty entry.
            string retValue = "";
            foreach (var evaluation in evalStrings)
            {
                retValue += evaluation + ", ";
            }
            retValue = retValue.Substring(0, retValue.Length - 2);
            SupportedEvaluations = retValue ;
        }        


        public override bool FitsToConfig(byte channelNo, AtgContainer configContainer)
        {
            // Reads the BasisInfo block at 10, 1; if it is absent, the configuration does not fit.
            BasisInfo bi = configContainer.GetBlock<BasisInfo>(10, 1);
            if (bi != null)
            {
                string versionDevicePath = AbstractSingleChannelPartFactory.GetProfilePartVersionPath(channelNo);
                string version = bi.GetValue<string>(versionDevicePath);
                string namePath = AbstractSingleChannelPartFactory.GetProfilePartNamePath(channelNo);
                // Both the stored name and the stored version must match; the version check
                // accepts only the exact Dixon6 version string.
                if (bi.GetValue<string>(namePath) == ProfilePartName &&  Dixon6ShaftBendingSingleChannelPart.IsValidProfileVersion(version))
                {
                    return true;
                }
            }
            return false;
        }
        #endregion



    }
}
