using System.Windows.Controls;

namespace GalveTo.Profile
{
    /// <summary>
    /// Configuration view of the temperature/process cards' digital outputs (GalveTo, LanviVia); the code only names it.
    /// </summary>
    public class TempProcDigitalOutConfigView : UserControl
    {
    }
}
