/*
 * MEF-exported factory for the low-frequency relative shaft vibration part on Zalmevan2 monitors.
 * The base receives the resource module, the display name key and the part's stored name and
 * version. SupportedEvaluations holds a localized, comma-separated list of displacement
 * evaluations, which is rebuilt at construction and on each CurrentCultureChangedEvent. Create
 * builds the part for a channel, SupportsDevice accepts only the two Zalmevan2 monitor types, and
 * ProfilePartName4Remoting gives the corrected spelling.
 */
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

namespace CommonProfileModule.ProfileZalmevan2.Dual.RelativeShaftVibrationLF
{
   /// <summary>
   /// Part to monitor low-frequency relative shaft vibration
   /// </summary>
   [Export(typeof(AbstractCommonSingleChannelPartFactory))]
   public class Zalmevan2RelativeShaftVibrationLFSingleChannelPartFactory : AbstractVibrationSingleChannelPartFactory
   {
      /// <summary>
      /// Constructor
      /// </summary>
      [System.ComponentModel.Composition.ImportingConstructor]
      public Zalmevan2RelativeShaftVibrationLFSingleChannelPartFactory(IEventAggregator eventAggregator)
         : base("CommonProfileModule",
               displayNameId: "lblRelativShaftVibrationLF",
               profilePartName: Zalmevan2RelativeShaftVibrationLFSingleChannelPart.PROFILE_PART_NAME,
               profilePartVersion: Zalmevan2RelativeShaftVibrationLFSingleChannelPart.PROFILE_PART_VERSION)
      {
         // Handled on the UI thread, so the evaluation text is rebuilt there on each culture
         // change.
         eventAggregator.GetEvent<CurrentCultureChangedEvent>().Subscribe(OnCurrentCultureChanged, ThreadOption.UIThread);

         // Builds the text once now, so SupportedEvaluations is set before any culture change
         // arrives.
         SetSupportedEvaluations();
      }

      /// <summary>
      /// The culture argument is not used; the labels are looked up again from the resource
      /// dictionary.
      /// </summary>
      private void OnCurrentCultureChanged(string culture)
      {
         SetSupportedEvaluations();
      }

      /// <summary>
      /// Maps the stored "RelativShaft" spelling to "RelativeShaft" for remoting, e.g.
      /// "Zalmevan2RelativShaftVibrationLF" becomes "Zalmevan2RelativeShaftVibrationLF".
      /// </summary>
      public override string ProfilePartName4Remoting => base.ProfilePartName.Replace("RelativShaft", "RelativeShaft");

      /// <summary>
      /// Create the low-frequency relative shaft vibration SCP
      /// </summary>
      /// <param name="channelNo"></param>
      /// <param name="_feederDi"></param>
      /// <returns></returns>
      public override AbstractSingleChannelPart Create(byte channelNo, AbstractDigitalInViewModel _feederDi)
      {
         // Returns a new part on each call, bound to the given channel and digital-in feeder.
         return new Zalmevan2RelativeShaftVibrationLFSingleChannelPart(channelNo, _feederDi);
      }

      /// <summary>
      /// Check whether the device is suitable - Only Zalmevan2 monitor devices
      /// </summary>
      /// <param name="device"></param>
      /// <returns></returns>
      public override bool SupportsDevice(IWendyDevice device)
      {
         // Accepts only Zalmevan2 and Zalmevan2 HW8 monitors.
         return (new Zalmevan2MonitorDeviceType()).DeviceTypeEqual(device?.DeviceType) || (new Zalmevan2HW8MonitorDeviceType()).DeviceTypeEqual(device?.DeviceType);
      }

      public void SetSupportedEvaluations()
      {
         // Resolved through the service locator on each call, including from the constructor, so
         // the locator must be ready before this factory is composed.
         var commonProfileModuleDict = CommonServiceLocator.ServiceLocator.Current.GetInstance<Ii18nManager>().GetResourceDictionary("CommonProfileModule");

         List<string> evaluations = new List<string>();
         // A value that is not a string becomes null through as, and it appends as empty text.
         evaluations.Add(commonProfileModuleDict["lblDisplacement0P"] as string);
         evaluations.Add(commonProfileModuleDict["lblDisplacementPP"] as string);
         evaluations.Add(commonProfileModuleDict["lblDisplacementRMS"] as string);

         string description = "";
         foreach (var e in evaluations)
            description += e + ", ";

         // Three entries always give at least six characters, so the cut stays in range; for
         // example, "A, B, C, " becomes "A, B, C".
         description = description.Substring(0, description.Length - 2);

         this.SupportedEvaluations = description;
      }
   }
}
