/*
 * Code-behind of the confirm step view; its constructor only builds the layout its XAML defines.
 */
using System.Windows.Controls;

namespace ComponentsDatabaseModule.CreateNewComponentWizzard
{
    /// <summary>
    /// Interaction logic for ConfirmStepView.xaml
    /// </summary>
    public partial class ConfirmStepView : UserControl
    {
        public ConfirmStepView()
        {
            this.InitializeComponent();
        }
    }
}
