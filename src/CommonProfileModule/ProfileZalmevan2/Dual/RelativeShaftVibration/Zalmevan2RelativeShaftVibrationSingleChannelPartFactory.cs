using ZalmevanBaseInterface;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonProfileModule.Profile;
using CommonProfileModule.Profile.Dual;
using CommonServiceLocator;
using CommonUIInterface.I18n;
using CommonUIInterfaces.I18n;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using WendyBaseInterface;
using WendyBaseInterface.WendyProfil;

namespace CommonProfileModule.ProfileZalmevan2.Dual.RelativeShaftVibration
{
   /// <summary>
   /// Part to monitor relative shaft vibration
   /// </summary>
   [Export(typeof(AbstractCommonSingleChannelPartFactory))]
   public class Zalmevan2RelativeShaftVibrationSingleChannelPartFactory : AbstractVibrationSingleChannelPartFactory
   {
      /// <summary>
      /// Constructor
      /// </summary>
      [System.ComponentModel.Composition.ImportingConstructor]
      public Zalmevan2RelativeShaftVibrationSingleChannelPartFactory(IEventAggregator eventAggregator)
         : base("CommonProfileModule",
               displayNameId: "lblRelativShaftVibration",
               profilePartName: Zalmevan2RelativeShaftVibrationSingleChannelPart.PROFILE_PART_NAME,
               profilePartVersion: Zalmevan2RelativeShaftVibrationSingleChannelPart.PROFILE_PART_VERSION)
      {
         // Keeps the evaluation text in the current language.
         eventAggregator.GetEvent<CurrentCultureChangedEvent>().Subscribe(OnCurrentCultureChanged, ThreadOption.UIThread);

         SetSupportedEvaluations();
      }

      private void OnCurrentCultureChanged(string culture)
      {
         SetSupportedEvaluations();
      }

      /// <summary>
      /// Remoting uses the corrected spelling, e.g. "Zalmevan2RelativShaftVibration" becomes
      /// "Zalmevan2RelativeShaftVibration"; the stored profile name keeps the old spelling.
      /// </summary>
      public override string ProfilePartName4Remoting => base.ProfilePartName.Replace("RelativShaft", "RelativeShaft");

      /// <summary>
      /// Create the radial relative shaft vibration SCP
      /// </summary>
      /// <param name="channelNo"></param>
      /// <param name="_feederDi"></param>
      /// <returns></returns>
      public override AbstractSingleChannelPart Create(byte channelNo, AbstractDigitalInViewModel _feederDi)
      {
         return new Zalmevan2RelativeShaftVibrationSingleChannelPart(channelNo, _feederDi);
      }

      /// <summary>
      /// Check whether the device is suitable - Only Zalmevan2 monitor devices
      /// </summary>
      /// <param name="device"></param>
      /// <returns></returns>
      public override bool SupportsDevice(IWendyDevice device)
      {
         // Only the Zalmevan2 and Zalmevan2 HW8 monitor types are supported.
         return (new Zalmevan2MonitorDeviceType()).DeviceTypeEqual(device?.DeviceType) || (new Zalmevan2HW8MonitorDeviceType()).DeviceTypeEqual(device?.DeviceType);
      }

      /// <summary>
      /// Joins the three localized displacement evaluations with ", ".
      /// </summary>
      public void SetSupportedEvaluations()
      {
         var commonProfileModuleDict = CommonServiceLocator.ServiceLocator.Current.GetInstance<Ii18nManager>().GetResourceDictionary("CommonProfileModule");

         List<string> evaluations = new List<string>();
         evaluations.Add(commonProfileModuleDict["lblDisplacement0P"] as string);
         evaluations.Add(commonProfileModuleDict["lblDisplacementPP"] as string);
         evaluations.Add(commonProfileModuleDict["lblDisplacementRMS"] as string);

         string description = "";
         foreach (var e in evaluations)
            description += e + ", ";

         // Removes the final separator; safe since three entries are always added.
         description = description.Substring(0, description.Length - 2);

         this.SupportedEvaluations = description;
      }
   }
}
