namespace WendyProfileModule.Interfaces
{
    /// <summary>
    /// The "off" choice among the scalar measurements, named on digital outputs by its own key.
    /// </summary>
    public interface IScalarMeasurementOff : IScalarMeasurement, IDigitalOutNameSettings
    {
    }
}
