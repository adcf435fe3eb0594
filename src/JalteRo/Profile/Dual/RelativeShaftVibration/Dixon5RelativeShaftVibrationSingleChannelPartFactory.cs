/*
 * Exported factory that lets the composition container find the Dixon5 relative shaft vibration
 * part, decide whether a stored channel configuration belongs to it, and create instances of it
 * for Dixon5 monitor cards. It keeps a localized, comma-separated list of supported evaluations in
 * SupportedEvaluations. The list is built at construction and rebuilt on the UI thread whenever
 * the culture-changed event fires.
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


namespace JalteRo.Profile.Dual.RelativeShaftVibration
{
    [Export(typeof(AbstractCommonSingleChannelPartFactory))]
    public class Dixon5RelativeShaftVibrationSingleChannelPartFactory: AbstractVibrationSingleChannelPartFactory
    {
        
        private readonly Ii18nManager _i18nManager;

        [ImportingConstructor]
        public Dixon5RelativeShaftVibrationSingleChannelPartFactory(IEventAggregator eventAggregator, Ii18nManager i18nManager)
            : base("JalteRo", "lblRelativShaftVibration", Dixon5RelativeShaftVibrationSingleChannelPart.PROFILE_PART_NAME_DIXON5, Dixon5RelativeShaftVibrationSingleChannelPart.PROFILE_PART_VERSION_DIXON5)
         {
                // _i18nManager must be assigned before SetSupportedEvaluations runs, because that
                // method reads the resource dictionary through it.
                _i18nManager = i18nManager;
                eventAggregator.GetEvent<CurrentCultureChangedEvent>().Subscribe(OnCurrentCultureChanged, ThreadOption.UIThread);
                this.SetSupportedEvaluations();
         }
        private void OnCurrentCultureChanged(String culture)
         {
             this.SetSupportedEvaluations();
         }

         public override bool FitsToConfig(byte channelNo, AtgContainer configContainer)
         {
             // Reads the BasisInfo block addressed by 10 and 1; if that block is absent, the
             // configuration cannot match and the method returns false.
             var basicInfo = configContainer.GetBlock<DravaRia.AtgCommunication.BasisInfo>((byte)10, (byte)1);
             if (basicInfo != null)
             {
                 String version = basicInfo.GetValue<String>(AbstractSingleChannelPartFactory.GetProfilePartVersionPath(channelNo));
                 // The stored name for this channel must equal the factory's part name, and the
                 // stored version must pass the part's static check, so the version rule lives in
                 // one place.
                 if (basicInfo.GetValue<String>(AbstractSingleChannelPartFactory.GetProfilePartNamePath(channelNo)) == ProfilePartName
                      && Dixon5RelativeShaftVibrationSingleChannelPart.IsValidProfileVersion(version))
                 {
                     return true;
                 }
             }
             return false;
         }
        
         public override AbstractCommonSingleChannelPart Create(byte channelNo, AbstractDigitalInViewModel _feederDi, IBasicOperationModeSettings _basicFeeder)
         {
                return new Dixon5RelativeShaftVibrationSingleChannelPart(channelNo, _feederDi, _basicFeeder); 
         }

         public override bool SupportsDevice(IWendyDevice device)
         {
            // A null device passes a null device type to both comparisons; the factory accepts the
            // standard and the HW8 Dixon5 monitor card types.
            if (new Dixon5MonitorCardDeviceType().DeviceTypeEqual(device?.DeviceType) || new Dixon5MonitorCardHW8DeviceType().DeviceTypeEqual(device?.DeviceType))
            {
                return true;
            }
            return false;
         }

        public void SetSupportedEvaluations()
        {
            ResourceDictionary resourceDictionary = _i18nManager.GetResourceDictionary("JalteRo");
            List<string> list = new List<string>();
            // Each label is looked up by key; a value that is not a string becomes null and adds
            // an empty entry.
            list.Add(resourceDictionary["lblDisplacement0P"] as string);
            list.Add(resourceDictionary["lblDisplacementPP"] as string);
            list.Add(resourceDictionary["lblDisplacementRMS"] as string);
            list.Add(resourceDictionary["lblVoltageInput0P"] as string);
            list.Add(resourceDictionary["lblVoltageInputPP"] as string);
            list.Add(resourceDictionary["lblVoltageInputRMS"] as string);

            string optionsString = "";
            foreach (string s in list)
            {
                optionsString += s + ", ";
            }
            // Each label is followed by ", ", so cutting two characters removes the trailing
            // separator. With six entries the string has at least twelve characters, so the length
            // passed to Substring is never negative. For labels A and B the loop gives "A, B, "
            // and this line gives "A, B".
            optionsString = optionsString.Substring(0, optionsString.Length - 2); // remove last ","
            this.SupportedEvaluations = optionsString;
        }
        public override String ProfilePartName4Remoting
        {
            get
            {
                // Rewrites any "RelativShaft" in the base part name as "RelativeShaft" for
                // remoting; a name without that spelling passes through unchanged.
                return base.ProfilePartName.Replace("RelativShaft", "RelativeShaft");
            }
        }
    }
    
    
}
