using System.Windows.Controls;

namespace JalbeVex.View
{
    /// <summary>
    /// Developer tab of the relay card's configuration; the code only names it.
    /// </summary>
    public class DeveloperCfgView : UserControl
    {
    }
}
