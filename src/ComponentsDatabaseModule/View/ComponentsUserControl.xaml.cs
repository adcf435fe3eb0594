/*
 * Code-behind of the components user control; the constructor only builds its XAML-defined layout.
 */
using System.Windows.Controls;

namespace ComponentsDatabaseModule.View
{
    /// <summary>
    /// Interaction logic for ComponentsUserControl.xaml
    /// </summary>
    public partial class ComponentsUserControl : UserControl
    {
        public ComponentsUserControl()
        {
            this.InitializeComponent();
        }
    }
}
