/*
 * Code-behind of a WPF user control; the constructor loads its XAML layout and adds no logic.
 */
using System.Windows.Controls;

namespace WendyProfileModule
{
    /// <summary>
    /// Interaction logic for WendyMonitorProfileOverview.xaml
    /// </summary>
    public partial class WendyMonitorProfileOverview : UserControl
    {
        public WendyMonitorProfileOverview()
        {
            this.InitializeComponent();
        }
    }
}
