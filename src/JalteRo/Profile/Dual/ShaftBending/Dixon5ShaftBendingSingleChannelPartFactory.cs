/*
 * Exported factory that registers the Dixon5 shaft bending part with the composition container. It
 * matches stored channel configurations against the part's name and version and creates parts for
 * Dixon5 monitor cards. Its localized SupportedEvaluations text is built at construction and
 * rebuilt on the UI thread after each culture change.
 */
using System;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonDeviceInterfaces.Device;
using CommonUIInterface.I18n;
using CommonUIInterfaces.I18n;
using DixonBaseInterface;
using Prism.Events;
using System;
using System.ComponentModel.Composition;
using System.Collections.Generic;
using DixonBaseInterface;
using System.Windows;
using WendyBaseInterface;
using DixonProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.Dual;
using WendyBaseInterface.WendyProfil;
using DravaRia.AtgCommunication;
using ObriVex;


namespace JalteRo.Profile.Dual.ShaftBending
{
    [Export(typeof(AbstractCommonSingleChannelPartFactory))]
    public class Dixon5ShaftBendingSingleChannelPartFactory: AbstractVibrationSingleChannelPartFactory
    {
         private readonly Ii18nManager _i18nManager;

         [ImportingConstructor]
         public Dixon5ShaftBendingSingleChannelPartFactory(IEventAggregator eventAggregator, Ii18nManager i18nManager)
            : base("JalteRo", "lblShaftBending", Dixon5ShaftBendingSingleChannelPart.PROFILE_PART_NAME_DIXON5, Dixon5ShaftBendingSingleChannelPart.PROFILE_PART_VERSION_DIXON5)
         {
             _i18nManager = i18nManager;
             // The subscription runs the handler on the UI thread, and the initial
             // SetSupportedEvaluations call fills the text before any culture change has happened.
             eventAggregator.GetEvent<CurrentCultureChangedEvent>().Subscribe(OnCurrentCultureChanged, ThreadOption.UIThread);

             this.SetSupportedEvaluations();
         }
        private void OnCurrentCultureChanged(String culture)
         {
             this.SetSupportedEvaluations();
         }
        public override AbstractCommonSingleChannelPart Create(byte channelNo, AbstractDigitalInViewModel _feederDi, IBasicOperationModeSettings _basicFeeder)
        {
            return new Dixon5ShaftBendingSingleChannelPart(channelNo, _feederDi, _basicFeeder); 
        }

        public override bool SupportsDevice(IWendyDevice device)
        {
            // Both the standard and the HW8 Dixon5 monitor card types are accepted; a null device
            // results in a null type being compared.
            if (new Dixon5MonitorCardDeviceType().DeviceTypeEqual(device?.DeviceType) || new Dixon5MonitorCardHW8DeviceType().DeviceTypeEqual(device?.DeviceType))
            {
                return true;
            }
            return false;
        }

        public void SetSupportedEvaluations()
        {
           // Six labels are read from the module's resource dictionary in a fixed order; a value
           // that is not a string adds an empty entry.
           ResourceDictionary resourceDictionary = _i18nManager.GetResourceDictionary("JalteRo");
         List<string> list = new List<string>();
         list.Add(resourceDictionary["lblDisplacement0P"]as string);
         list.Add(resourceDictionary["lblDisplacementPP"] as string);
         list.Add(resourceDictionary["lblDisplacementRMS"] as string);
         list.Add(resourceDictionary["lblVoltageInput0P"] as string);
         list.Add(resourceDictionary["lblVoltageInputPP"] as string);
         list.Add(resourceDictionary["lblVoltageInputRMS"] as string);
        
         string optionsString = "";
            foreach(string s in list)
            {
                optionsString += s + ", ";
            }
        // With six ", " separators the string is at least twelve characters long; for "A, B, " the
        // result is "A, B".
        optionsString = optionsString.Substring(0, optionsString.Length - 2); // remove last ","
        this.SupportedEvaluations = optionsString;
        }
        public override bool FitsToConfig(byte channelNo, DravaRia.AtgCommunication.AtgContainer configContainer)
        {
            // Returns false when the block addressed by 10 and 1 is missing; otherwise both the
            // stored name and the version for the channel must match the part's constants.
            var basicInfo = configContainer.GetBlock<DravaRia.AtgCommunication.BasisInfo>((byte)10, (byte)1);
            if (basicInfo != null)
            {
                String version = basicInfo.GetValue<String>(AbstractSingleChannelPartFactory.GetProfilePartVersionPath(channelNo));
                if (basicInfo.GetValue<String>(AbstractSingleChannelPartFactory.GetProfilePartNamePath(channelNo)) == ProfilePartName
                     && Dixon5ShaftBendingSingleChannelPart.IsValidProfileVersion(version))
                {
                    return true;
                }
            }
            return false;
        }
    }
    
}
