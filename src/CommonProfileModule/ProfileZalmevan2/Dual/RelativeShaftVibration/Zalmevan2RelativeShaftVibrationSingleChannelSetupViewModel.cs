/*
 * Setup wizard page for a relative shaft vibration channel that preselects the static eddy-current
 * sensor and the default converter, and lists only EddyCurrentSensor components.
 */
using ZalmevanMonitorModule;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonProfileModule.Profile;
using CommonProfileModule.Profile.Dual;
using CommonProfileModule.ProfileZalmevan2.Dual.RelativeShaftVibration;
using System;

namespace CommonProfileModule.ProfileZalmevan2.Dual.RelativeShaftVibration
{
   public class Zalmevan2RelativeShaftVibrationSingleChannelSetupViewModel : AbstractVibrationSingleChannelSetupViewModel
   {
      public Zalmevan2RelativeShaftVibrationSingleChannelSetupViewModel(AbstractVibrationSingleChannelPart part) : base(part)
      {
      }

      protected override void SetPreselection()
      {
         // Starts from the static sensor default, whereas the part's sensor input is preset with
         // the dynamic one.
         this.SelectedSensor = this._componentDatabase.DefaultComponent.DefaultEddyCurrentSensorStatic;
         this.SelectedConverter = this._componentDatabase.DefaultComponent.DefaultConverter;
      }

      protected override Func<SensorComponent, bool> SensorFilter
      {
         get
         {
            // A new lambda is returned on each get, and components of any other type are filtered
            // out.
            return x => (x is EddyCurrentSensor);
         }
      }
   }
}
