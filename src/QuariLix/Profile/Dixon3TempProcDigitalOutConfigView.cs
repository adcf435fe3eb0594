using System.Windows.Controls;

namespace QuariLix.Profile
{
    /// <summary>
    /// Configuration view of the Dixon3 temperature/process card's digital outputs; the code only names it.
    /// </summary>
    public class Dixon3TempProcDigitalOutConfigView : UserControl
    {
    }
}
