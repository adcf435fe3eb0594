using CommonDeviceInterface.ComponentsDatabase;

namespace CommonDeviceInterfaces.ComponentsDatabase
{
    /// <summary>
    /// CON converter of the PR 64xx eddy-current sensors.
    /// </summary>
    public class ConverterComponent : AbstractConverterComponent
    {
    }
}
