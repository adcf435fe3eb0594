using System.Windows.Controls;

namespace MelbeNia.Tooltip
{
    /// <summary>
    /// Tooltip of a Wendy device: its name.
    /// </summary>
    public partial class ToolTipView : UserControl
    {
        public ToolTipView()
        {
            InitializeComponent();
        }
    }
}
