/*
 * Setup wizard page for a low-frequency relative shaft vibration channel: it preselects the static
 * eddy-current sensor and the default converter, and offers only EddyCurrentSensor components.
 */
using ZalmevanMonitorModule;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonProfileModule.Profile;
using CommonProfileModule.Profile.Dual;
using CommonProfileModule.ProfileZalmevan2.Dual.RelativeShaftVibration;
using System;

namespace CommonProfileModule.ProfileZalmevan2.Dual.RelativeShaftVibrationLF
{
   public class Zalmevan2RelativeShaftVibrationLFSingleChannelSetupViewModel : AbstractVibrationSingleChannelSetupViewModel
   {
      public Zalmevan2RelativeShaftVibrationLFSingleChannelSetupViewModel(AbstractVibrationSingleChannelPart part) : base(part)
      {
      }

      protected override void SetPreselection()
      {
         // Uses the static sensor default, the same one the standard relative shaft vibration
         // setup page picks.
         this.SelectedSensor = this._componentDatabase.DefaultComponent.DefaultEddyCurrentSensorStatic;
         this.SelectedConverter = this._componentDatabase.DefaultComponent.DefaultConverter;
      }

      protected override Func<SensorComponent, bool> SensorFilter
      {
         get
         {
            // Any component that is not an EddyCurrentSensor is hidden.
            return x => (x is EddyCurrentSensor);
         }
      }
   }
}
