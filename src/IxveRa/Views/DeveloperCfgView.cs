using System.Windows.Controls;

namespace IxveRa.Views
{
    /// <summary>
    /// Developer tab of a com card's configuration; the code only names it.
    /// </summary>
    public class DeveloperCfgView : UserControl
    {
    }
}
