using System.Windows.Controls;

namespace GalveTo.Profile
{
    /// <summary>
    /// Configuration view of the composite values; the code only names it.
    /// </summary>
    public class TempProcCompositeView : UserControl
    {
    }
}
