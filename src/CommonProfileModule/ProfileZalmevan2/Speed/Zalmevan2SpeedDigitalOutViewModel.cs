/*
 * Builds the five digital outputs of the speed profile. Outputs 1 to 4 are Zalmevan2 data objects
 * that all share one redundancy flag, taken from the digital-input feeder. Output 5 is a default
 * data object with both LEDs on. A property-change handler is registered on every output.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DravaRia.AtgCommunication;
using CommonProfileModule.Profile.Speed;
using CommonDAVFramework.Attributes;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using WendyProfileModule;
using WendyProfileModule.Output;
using WendyProfileModule.Interfaces;

namespace CommonProfileModule.ProfileZalmevan2.Speed
{
    public class Zalmevan2SpeedDigitalOutViewModel : SpeedDigitalOutViewModel
    {
        public Zalmevan2SpeedDigitalOutViewModel(AbstarctDigitalInProcessingPart<WendyMonitorFunctionProperty> _feederDI, IEnumerable<IScalarMeasurement> feeder = null)
            : base(_feederDI, feeder)
        {
        }

        protected override void InitOutputs()
        {
            // The flag is false when feederDI is null or is not a SpeedDigitalInViewModel.
            var isRedundantProfile = feederDI != null && feederDI is SpeedDigitalInViewModel 
                && (feederDI as SpeedDigitalInViewModel).IsRedundant;

            // Each output receives its own array from ToArray, so the outputs do not share one
            // array instance.
            Outputs = new List<SpeedDigitalOutDataObject>
            {
                new Zalmevan2SpeedDigitalOutDataObject(1, _feederMeasurements.ToArray(), isRedundantProfile),
                new Zalmevan2SpeedDigitalOutDataObject(2, _feederMeasurements.ToArray(), isRedundantProfile),
                new Zalmevan2SpeedDigitalOutDataObject(3, _feederMeasurements.ToArray(), isRedundantProfile),
                new Zalmevan2SpeedDigitalOutDataObject(4, _feederMeasurements.ToArray(), isRedundantProfile),
                new SpeedDigitalOutDataObjectDefault(5, _feederMeasurements.ToArray())
                {
                    Led1 = true, Led2 = true
                }
            };

            foreach (SpeedDigitalOutDataObject dobj_i in Outputs)
            {
                // An empty property name makes output_PropertyChanged run for every property
                // change of each output.
                PropertyChangedEventManager.AddHandler(dobj_i, output_PropertyChanged, "");
            }
        }
    }
}
