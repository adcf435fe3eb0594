/*
 * Setup wizard page for a shaft bending channel: it preselects the static eddy-current sensor and
 * the default converter, and offers only EddyCurrentSensor components.
 */
using ZalmevanMonitorModule;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonProfileModule.Profile;
using CommonProfileModule.Profile.Dual;
using System;

namespace CommonProfileModule.ProfileZalmevan2.Dual.ShaftBending
{
   public class ShaftBendingSingleChannelSetupViewModel : AbstractVibrationSingleChannelSetupViewModel
   {
      /// <summary>
      /// Takes a ShaftBendingSingleChannelPart, so only that part type can build this page.
      /// </summary>
      public ShaftBendingSingleChannelSetupViewModel(ShaftBendingSingleChannelPart part) : base(part)
      {
      }

      protected override void SetPreselection()
      {
         this.SelectedSensor = this._componentDatabase.DefaultComponent.DefaultEddyCurrentSensorStatic;
         this.SelectedConverter = this._componentDatabase.DefaultComponent.DefaultConverter;
      }

      protected override Func<SensorComponent, bool> SensorFilter
      {
         get
         {
            // Other component types are left out of the selection.
            return x => (x is EddyCurrentSensor);
         }
      }
   }
}
