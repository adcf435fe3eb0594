using System.Windows.Controls;

namespace NavigationModule
{
    /// <summary>
    /// Shows the headline of the active main view; its HeadlineViewModel follows the main region.
    /// </summary>
    public partial class HeadlineView : UserControl
    {
        public HeadlineView()
        {
            InitializeComponent();
        }
    }
}
