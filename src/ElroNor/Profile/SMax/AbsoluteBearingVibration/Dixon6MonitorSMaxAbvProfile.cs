/*
 * Builds the Dixon6 variant of the two-channel absolute-bearing-vibration SMax profile on top of
 * the Dixon5 profile, and adds the factory that creates it. The profile overrides the base class's
 * creation hooks so that the base builds Dixon6 measurement, digital input, digital output and
 * output-mapping view models. The factory creates a profile from a stored config only when the
 * config is a Wendy config whose BasisInfo block names this profile with an accepted version. It
 * then fills the new profile from that container. The factory claims two Dixon6 monitor card
 * device types, and CreateNew returns an empty profile.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using BsonParser;
using CommonDAVFramework.Attributes;
using CommonDeviceInterface;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonDeviceInterfaces.Device;
using BrinoLia;
using JalteRo.Profile.SMax.AbsoluteBearingVibration;
using Dixon6BaseInterface;
using ElroNor.Common;
using DixonBaseInterface;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.DigitalOutputMapping;
using DixonProfileModule.ProfileDixon.DigitalOutputSubparts;
using DixonProfileModule.ProfileDixon.SMax;
using GenericUIModule.WidgetDescription;
using Prism.Events;
using WendyBaseInterface.Config;
using WendyProfileModule;
using WendyProfileModule.Interfaces;
using WendyBaseInterface.WendyProfile;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using CommonDeviceInterfaces;
using ElroNor.Profile.SMax.AbsoluteBearingVibration;
using DixonProfileModule.Interfaces;

namespace ElroNor.Profile.SMax.AbsoluteBearingVibration
{
   /// <summary>
   /// Profile for two sensor inputs whose hooks hand Dixon6 view models to the inherited Dixon5
   /// profile logic.
   /// </summary>
   [I18N("ElroNor")]
   public class Dixon6MonitorSMaxAbvProfile : Dixon5MonitorSMaxAbvProfile
   {
      /// <summary>
      /// The factory compares this string with the config's "Profile.Name" entry, so changing it
      /// stops existing configs from loading as this profile.
      /// </summary>
      public const string PROFILE_NAME = "Dixon6AbsoluteBearingVibrationSmax";
      /// <summary>
      /// Only this exact version string is accepted by IsValidProfileVersionStatic.
      /// </summary>
      public const string PROFILE_VERSION = "0.0";

      // ***************************************************************************
      //  ------------   base profile implementation -------------
      // ***************************************************************************

      protected override AbstractSMaxMeasurementViewModel CreateMeasurement(ISensorInputExt input1, ISensorInputExt input2)
      {
         // Both sensor inputs go to one measurement view model, which then serves both channels.
         return new Dixon6SMaxAbvMeasurementViewModel(input1, input2);
      }

      protected override DigitalInViewModel CreateDigitalInViewModel()
      {
         // Passes the inherited BasicSetting to the Dixon6 digital input view model.
         return new Dixon6DigitalInViewModel(BasicSetting, true);
      }

      protected override DigitalOutputViewModel CreateDigitalOutputViewModel(int ChannelNo, IChannelOk measurement, SensorInputViewModel sensorInput, IBasicOperationModeSettings _basicFeeder, AbstractDigitalInViewModel _feederDI = null, params IMeasurement[] availableFeeder)
      {
         // A single settings entry with every optional digital output feature switched on,
         // including multiple thresholds, so the channel's output offers all of them.
         IOutputSettings[] mySettings = new OutputSettings[] { new OutputSettings() { EnableBandLimitsDigitalOutput = true, EnableEnergyInBandLimitsDigitalOutput = true, EnableGapVoltageDigitalOutput = true, EnableMultiThresholdDigitalOutput = true, EnablePeakPhaseDigitalOutput = true, EnablePeakVueDigitalOutput = true, ShowMultipleThresholds = true, EnableNotFirstOrderDigitalOutput = true, EnableEnergyInBandByOrdersLimitsDigitalOutput = true } };
         // The other arguments are forwarded unchanged from the base call.
         return new Dixon6DigitalOutputViewModel(ChannelNo, mySettings, measurement, sensorInput, _feederDI, _basicFeeder, availableFeeder);
      }

      protected override DigitalOutputMappingViewModel CreateDigitalOutputMappingViewModel()
      {
         // The bypass selectors come from the inputs through an "as" cast, so an input whose view
         // model is not an IBypassAffectsCokViewModel passes null here.
         return new Dixon6DigitalOutputMappingViewModel(
             DigitalInPins,
             DigitalOut1,
             DigitalOut2,
             (Input1.BypassAffectsCokViewModel as IBypassAffectsCokViewModel),
             (Input2.BypassAffectsCokViewModel as IBypassAffectsCokViewModel));
      }


      // ***************************************************************************
      //  ------------  IProfile implementation -------------
      // ***************************************************************************

      public override String ProfileName { get { return PROFILE_NAME; } }

      public override String ProfileVersion { get { return PROFILE_VERSION; } }

      protected override bool IsValidProfileVersion(String version)
      {
         // Delegates to the static check so the factory can validate a version before any profile
         // instance exists.
         return IsValidProfileVersionStatic(version);
      }

      /// <summary>
      /// Called by profilefactory
      /// </summary>
      public static bool IsValidProfileVersionStatic(String version)
      {
         // Ordinal string equality: "0.0" passes, while "0.00", "0.1" and null are rejected.
         if (version == PROFILE_VERSION) return true;
         return false;
      }
   }

   // ***************************************************************************
   //  ------------   profile factory   -------------
   // ***************************************************************************

   [Export(typeof(AbstractConfigProfileFactory))]
   [Export(typeof(AbstractCombinedConfigProfileFactory))]
   public class Dixon6MonitorSMaxAbvProfileFactory : Dixon5MonitorSMaxAbvProfileFactory
   {
      /// <summary>
      /// Fixed version priority value for this factory; how it ranks against other factories is
      /// decided outside this class.
      /// </summary>
      public override uint ProfileVersionPriority { get { return 9; } }

      /// <summary>
      /// MEF calls this constructor and supplies the event aggregator, which is passed on to the
      /// Dixon5 factory.
      /// </summary>
      [ImportingConstructor]
      public Dixon6MonitorSMaxAbvProfileFactory(IEventAggregator eventAggregator)
          : base(eventAggregator)
      {
      }

      public override AbstractConfigProfile CreateFromConfig(IDeviceConfig config)
      {
         // Stays null whenever any check below fails, so callers get null for a foreign or
         // non-matching config.
         Dixon6MonitorSMaxAbvProfile result = null;
         // A config that is not an AbstractWendyConfig becomes null here and is rejected without
         // an exception.
         AbstractWendyConfig wendyConfig = config as AbstractWendyConfig;
         if (wendyConfig != null)
         {
            // The profile identity is read from the BasisInfo block at address (10, 1); if the
            // block is missing, the result stays null.
            BasisInfo sInfoBl = wendyConfig.ConfigContainer.GetBlock<BasisInfo>(10, 1);
            if (sInfoBl != null)
            {
               // Attention: Check Config Container for being compatible to following properties of the profile
               if (
                   (sInfoBl.PathExist("Profile.Name")) &&
                       (sInfoBl.PathExist("Profile.Version")) &&
                    (sInfoBl.GetValue<string>("Profile.Name") == Dixon6MonitorSMaxAbvProfile.PROFILE_NAME) &&
                    (Dixon6MonitorSMaxAbvProfile.IsValidProfileVersionStatic(sInfoBl.GetValue<string>("Profile.Version")))
                   )
               {
                  // Create Profile
                  result = new Dixon6MonitorSMaxAbvProfile();
                  // The profile is populated from the container only after both the name and the
                  // version have matched.
                  result.ReadFromContainer(wendyConfig);
               }
            }
         }
         return result;
      }

      /// <summary>
      /// A device is supported when its type equals either Dixon6 monitor card type; a null device
      /// passes a null DeviceType into the comparisons.
      /// </summary>
      public override bool SupportsDevice(IDevice device)
      {
         // real hardware
         if (new Dixon6MonitorCardDeviceType().DeviceTypeEqual(device?.DeviceType)) return true;
         if (new Dixon6MonitorCardHW8DeviceType().DeviceTypeEqual(device?.DeviceType)) return true;
         return false;
      }

      public override AbstractConfigProfile CreateNew()
      {
         // Returns a fresh profile that has not read from any container.
         return new Dixon6MonitorSMaxAbvProfile();
      }
   }
}
