/*
 * Code-behind of the material-info step view; the constructor only builds the layout its XAML
 * defines.
 */
using System.Windows.Controls;

namespace ComponentsDatabaseModule.CreateNewComponentWizzard
{
    /// <summary>
    /// Interaction logic for ShowMaterialInfoStepView.xaml
    /// </summary>
    public partial class ShowMaterialInfoStepView : UserControl
    {
        public ShowMaterialInfoStepView()
        {
            this.InitializeComponent();
        }
    }
}
