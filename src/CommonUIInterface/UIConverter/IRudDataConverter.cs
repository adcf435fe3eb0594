using System.Windows.Data;

namespace CommonUIInterface.UIConverter
{
    /// <summary>
    /// Marks the converter of run-up/run-down data.
    /// </summary>
    public interface IRudDataConverter : IMultiValueConverter
    {
    }
}
