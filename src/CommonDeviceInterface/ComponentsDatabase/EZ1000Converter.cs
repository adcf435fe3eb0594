namespace CommonDeviceInterface.ComponentsDatabase
{
    /// <summary>
    /// EZ 1000 converter.
    /// </summary>
    public class EZ1000Converter : AbstractConverterComponent
    {
    }
}
