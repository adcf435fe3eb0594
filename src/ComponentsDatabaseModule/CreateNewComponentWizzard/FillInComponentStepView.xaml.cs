/*
 * Code-behind of the fill-in-component step view; the constructor just builds the layout defined
 * in XAML.
 */
using System.Windows.Controls;

namespace ComponentsDatabaseModule.CreateNewComponentWizzard
{
    /// <summary>
    /// Interaction logic for FillInComponentStepView.xaml
    /// </summary>
    public partial class FillInComponentStepView : UserControl
    {
        public FillInComponentStepView()
        {
            this.InitializeComponent();
        }
    }
}
