namespace DixonProfileModule.ProfileDixon.DigitalOutputSubparts
{
    /// <summary>
    /// Marks the settings that enable the alarm sources of a digital output; each source reads its
    /// own settings interface.
    /// </summary>
    public interface IOutputSettings
    {
    }
}
