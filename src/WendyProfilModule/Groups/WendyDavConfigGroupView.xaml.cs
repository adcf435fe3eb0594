/*
 * Code-behind of a WPF user control whose constructor only loads the layout defined in its XAML.
 */
using System.Windows.Controls;

namespace WendyProfilModule.Groups
{
    /// <summary>
    /// Interaction logic for WendyDavConfigGroupView.xaml
    /// </summary>
    public partial class WendyDavConfigGroupView : UserControl
    {
        public WendyDavConfigGroupView()
        {
            this.InitializeComponent();
        }
    }
}
