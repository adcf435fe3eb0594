namespace CommonDAVFramework.View
{
    /// <summary>
    /// Turns a value, usually an enum item carrying a LedColor attribute, into the brush of its
    /// LED.
    /// </summary>
    public interface ILedColorConverter : System.Windows.Data.IValueConverter
    {
    }
}
