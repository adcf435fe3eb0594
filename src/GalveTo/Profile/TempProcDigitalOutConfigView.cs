using System.Windows.Controls;

namespace GalveTo.Profile
{
    /// <summary>
    /// Configuration view of the temperature/process cards' digital outputs (045, 072); the code only names it.
    /// </summary>
    public class TempProcDigitalOutConfigView : UserControl
    {
    }
}
