using CommonDeviceInterfaces.ComponentsDatabase;

namespace CommonDeviceInterface.ComponentsDatabase
{
    /// <summary>
    /// A Bently eddy-current sensor with its fixed cable.
    /// </summary>
    public class BentlyEddyCurrentSensor_Cable : EddyCurrentSensor_Cable
    {
        public BentlyEddyCurrentSensor_Cable(BentlyEddyCurrentSensor sensor, double cableLength, bool hasAdaptorPlug = false) : base(sensor, cableLength, hasAdaptorPlug)
        {
        }
    }
}
