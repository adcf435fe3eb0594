/*
 * Code-behind of a WPF user control; the constructor loads its XAML layout and adds no logic.
 */
using System.Windows.Controls;

namespace WendyProfileModule
{
    /// <summary>
    /// Interaction logic for WendyMonitorDigitalInputView.xaml
    /// </summary>
    public partial class WendyMonitorDigitalInputView : UserControl
    {
        public WendyMonitorDigitalInputView()
        {
            this.InitializeComponent();
        }
    }
}
