/*
 * Defines the static tandem cone profile. It creates the tandem cone measurement and a sensor
 * input per channel, preset to the component database's default converter, Ex protection and
 * dynamic eddy-current sensor. While tandem measuring is active, the input's two limit checks
 * accept only certain sensor families: eddy-current sensors are refused by the lower check,
 * inductive and LVDT sensors by the upper one. It also supplies the profile's name and version
 * constants and its report name and id.
 */
using CommonDAVFramework.Attributes;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonProfileModule.Profile.Linearization;
using Prism.Commands;
using System;
using System.ComponentModel.Composition;

namespace CommonProfileModule.Profile.DistStatCombined.Cone
{
   [I18N("CommonProfileModule")]
   public class WendyMonitorTandemConeProfile : AbstractStatCombinedProfile
   {
      public const string PROFILE_NAME = "WendyTandemConeStatic";
      public const string PROFILE_VERSION = "0.0";

      protected override AbstractStatCombinedMeasurementViewModel CreateMeasurement(WendyBaseInterface.WendyProfile.ISensorInput input1, WendyBaseInterface.WendyProfile.ISensorInput input2, LinearizationViewModel linViewModel1, LinearizationViewModel linViewModel2)
      {
         return new TandemConeMeasurementViewModel(_input1, _input2, linViewModel1, linViewModel2);
      }

      public override string ProfileName
      {
         get { return PROFILE_NAME; }
      }

      public override string ProfileVersion
      {
         get { return PROFILE_VERSION; }
      }

      protected override SensorInputStaticViewModel CreateSensorInput(int channelNo)
      {
         // Only eddy-current, inductive and LVDT sensors can be chosen; the two further lambdas
         // pass every candidate to the limit checks below.
         var input1 = new SensorInputStaticViewModel(channelNo, ChannelEnum.Channel4, x => x is AbstractEddyCurrentSensor || x is InductiveSensor || x is LVDTSensor,
           x => CheckLowerSensorLimit(x),
               x => CheckUpperSensorLimit(x))
         {
            SelectedConverter = _componentDatabase.DefaultComponent.DefaultConverter,
            SelectedExProtection = _componentDatabase.DefaultComponent.DefaultExProtection,
            SelectedSensor = _componentDatabase.DefaultComponent.DefaultEddyCurrentSensorDynamic,
         };
         // SetOriginals is called after the default components are assigned, so whatever it
         // records already includes them.
         input1.SetOriginals();
         return input1;
      }

      /// <summary>
      /// The result depends on the measurement's current tandem state, not on a value stored with
      /// the input. For example, with tandem measuring active an EddyCurrentSensor gives false, and
      /// an InductiveSensor gives true.
      /// </summary>
      public bool CheckLowerSensorLimit(SensorComponent sensor)
      {
         if (!MeasurementViewModel.IsTandemMeasuringActive)
         {
            return true;
         }
         if (sensor is EddyCurrentSensor)
         {
            return false;
         }
         return true;
      }

      /// <summary>
      /// With tandem measuring active, inductive and LVDT sensors give false and any other type,
      /// such as an eddy-current sensor, gives true; with it inactive, every sensor gives true.
      /// </summary>
      public bool CheckUpperSensorLimit(SensorComponent sensor)
      {
         if (!MeasurementViewModel.IsTandemMeasuringActive)
         {
            return true;
         }
         if (sensor is InductiveSensor)
         {
            return false;
         }
         if (sensor is LVDTSensor)
         {
            return false;
         }
         return true;
      }

      protected override string GetReportProfileNames()
      {
         // The localized label comes from the shared dictionary; `as string` gives null when the
         // entry is not a string.
         return i18nManager.GetResourceDictionary("SharedDictionaries_Gobal")[(Object)"lblTandemCone"] as string;
      }

      protected override String GetReportProfileId()
      {
         return "lblRptProfile";
      }
   }
}
