using CommonDeviceInterfaces.ComponentsDatabase;

namespace CommonDeviceInterface.ComponentsDatabase
{
    /// <summary>
    /// Bently extension cable.
    /// </summary>
    public class CableBentley : CableComponent
    {
        /// <summary>
        /// Fits the Bently sensors.
        /// </summary>
        public override bool MatchesSensor(BaseComponent sensor)
        {
            return sensor is BentlyEddyCurrentSensor_Cable;
        }
    }
}
