using System.Windows.Controls;

namespace NavigationModule
{
    /// <summary>
    /// Back and forward buttons and the path to the active main view.
    /// </summary>
    public partial class BreadCrumbNavigationView : UserControl
    {
        public BreadCrumbNavigationView()
        {
            InitializeComponent();
        }
    }
}
