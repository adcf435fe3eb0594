/*
 * Scalar measurement with two read-only test-value flags.
 */
namespace WendyProfileModule.Interfaces
{
    public interface IScalarMeasurementTestValue : IScalarMeasurement
    {
        bool TestValueEnabled { get; }

        bool TestValueToCurrentOutEnabled { get; }
    }
}
