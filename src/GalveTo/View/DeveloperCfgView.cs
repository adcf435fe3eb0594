using System.Windows.Controls;

namespace GalveTo.View
{
    /// <summary>
    /// Developer tab of the temperature/process card's configuration; the code only names it.
    /// </summary>
    public class DeveloperCfgView : UserControl
    {
    }
}
