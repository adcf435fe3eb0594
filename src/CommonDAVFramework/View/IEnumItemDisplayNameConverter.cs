/*
 * A WPF value converter that also carries a settable module identifier.
 */
using CommonDAVFramework.Attributes;

namespace CommonDAVFramework.View
{
    public interface IEnumItemDisplayNameConverter : System.Windows.Data.IValueConverter
    {
        string ModuleId { get; set; }
    }
}
