/*
 * Code-behind of the component-type selection step; the constructor only loads the layout from its
 * XAML.
 */
using System.Windows.Controls;

namespace ComponentsDatabaseModule.CreateNewComponentWizzard
{
    /// <summary>
    /// Interaction logic for SelectComponentTypeStepView.xaml
    /// </summary>
    public partial class SelectComponentTypeStepView : UserControl
    {
        public SelectComponentTypeStepView()
        {
            this.InitializeComponent();
        }
    }
}
