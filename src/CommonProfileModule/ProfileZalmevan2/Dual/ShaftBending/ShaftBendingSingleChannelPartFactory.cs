using ZalmevanBaseInterface;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonProfileModule.Profile;
using CommonProfileModule.Profile.Dual;
using CommonUIInterface.I18n;
using CommonUIInterfaces.I18n;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using WendyBaseInterface;
using WendyBaseInterface.WendyProfil;
using CommonServiceLocator;

namespace CommonProfileModule.ProfileZalmevan2.Dual.ShaftBending
{
   /// <summary>
   /// Part to monitor shaft bending
   /// </summary>
   [Export(typeof(AbstractCommonSingleChannelPartFactory))]
   public class ShaftBendingSingleChannelPartFactory : AbstractVibrationSingleChannelPartFactory
   {
      /// <summary>
      /// Constructor
      /// </summary>
      [System.ComponentModel.Composition.ImportingConstructor]
      public ShaftBendingSingleChannelPartFactory(IEventAggregator eventAggregator)
         : base("CommonProfileModule",
               displayNameId: "lblShaftBending",
               profilePartName: ShaftBendingSingleChannelPart.PROFILE_PART_NAME,
               profilePartVersion: ShaftBendingSingleChannelPart.PROFILE_PART_VERSION)
      {
         // Handled on the UI thread, where the evaluation text is rebuilt after each culture
         // change.
         eventAggregator.GetEvent<CurrentCultureChangedEvent>().Subscribe(OnCurrentCultureChanged, ThreadOption.UIThread);

         // Sets SupportedEvaluations right away rather than waiting for a culture change.
         SetSupportedEvaluations();
      }

      /// <summary>
      /// The culture value is ignored; SetSupportedEvaluations looks the labels up again.
      /// </summary>
      private void OnCurrentCultureChanged(string culture)
      {
         SetSupportedEvaluations();
      }

      /// <summary>
      /// Create the shaft bending SCP
      /// </summary>
      /// <param name="channelNo"></param>
      /// <param name="_feederDi"></param>
      /// <returns></returns>
      public override AbstractSingleChannelPart Create(byte channelNo, AbstractDigitalInViewModel _feederDi)
      {
         // Returns a new part on each call, bound to the given channel and digital-in feeder.
         return new ShaftBendingSingleChannelPart(channelNo, _feederDi);
      }

      /// <summary>
      /// Check whether the device is suitable - Only Zalmevan2 monitor devices
      /// </summary>
      /// <param name="device"></param>
      /// <returns></returns>
      public override bool SupportsDevice(IWendyDevice device)
      {
         // Accepts only the two Zalmevan2 monitor types; a null device or a null device type is
         // passed on to DeviceTypeEqual.
         return (new Zalmevan2MonitorDeviceType()).DeviceTypeEqual(device?.DeviceType) || (new Zalmevan2HW8MonitorDeviceType()).DeviceTypeEqual(device?.DeviceType);
      }

      /// <summary>
      /// Joins the three localized displacement labels with ", " and stores the result in
      /// SupportedEvaluations.
      /// </summary>
      public void SetSupportedEvaluations()
      {
         // Looked up through the service locator, which must already be set up when this factory
         // is constructed, since the constructor calls this method.
         var commonProfileModuleDict = CommonServiceLocator.ServiceLocator.Current.GetInstance<Ii18nManager>().GetResourceDictionary("CommonProfileModule");

         List<string> evaluations = new List<string>();
         // as yields null for a non-string value, which the loop appends as empty text.
         evaluations.Add(commonProfileModuleDict["lblDisplacement0P"] as string);
         evaluations.Add(commonProfileModuleDict["lblDisplacementPP"] as string);
         evaluations.Add(commonProfileModuleDict["lblDisplacementRMS"] as string);

         // Each label is appended followed by ", ", leaving one trailing separator.
         string description = "";
         foreach (var e in evaluations)
            description += e + ", ";

         // Drops the trailing ", ". With three entries there are always at least six characters;
         // for example, "A, B, C, " gives "A, B, C".
         description = description.Substring(0, description.Length - 2);

         this.SupportedEvaluations = description;
      }
   }
}
