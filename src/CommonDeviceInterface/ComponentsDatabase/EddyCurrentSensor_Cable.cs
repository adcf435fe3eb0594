namespace CommonDeviceInterface.ComponentsDatabase
{
    /// <summary>
    /// An eddy-current sensor with its fixed cable of CableLength metres; the short cables end in an
    /// adaptor plug for an extension cable.
    /// </summary>
    public class EddyCurrentSensor_Cable : SubComponent<AbstractEZEddyCurrentSensor>
    {
        public EddyCurrentSensor_Cable(AbstractEZEddyCurrentSensor sensor, double cableLength, bool hasAdaptorPlug = false) : base(sensor)
        {
            CableLength = cableLength;
            HasAdaptorPlug = hasAdaptorPlug;
        }

        public double CableLength { get; }

        public bool HasAdaptorPlug { get; }
    }
}
