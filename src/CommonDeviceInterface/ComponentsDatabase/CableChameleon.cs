using CommonDeviceInterfaces.ComponentsDatabase;

namespace CommonDeviceInterface.ComponentsDatabase
{
    /// <summary>
    /// Chameleon extension cable.
    /// </summary>
    public class CableChameleon : CableComponent
    {
        /// <summary>
        /// Fits the sensors whose cable ends in an adaptor plug, other than the Bently ones.
        /// </summary>
        public override bool MatchesSensor(BaseComponent sensor)
        {
            return sensor is EddyCurrentSensor_Cable cableSensor && cableSensor.HasAdaptorPlug && !(sensor is BentlyEddyCurrentSensor_Cable);
        }
    }
}
