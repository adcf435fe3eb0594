/*
 * Answers, for a component name, whether a converter is found.
 */
namespace CommonDeviceInterface.ComponentsDatabase
{
    public interface IConverterFilter
    {
        bool FindConverter(string compName);
    }
}
