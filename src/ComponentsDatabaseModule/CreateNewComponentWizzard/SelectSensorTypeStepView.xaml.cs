/*
 * Code-behind of the sensor-type selection step; the constructor only builds the layout from its
 * XAML.
 */
using System.Windows.Controls;

namespace ComponentsDatabaseModule.CreateNewComponentWizzard
{
    /// <summary>
    /// Interaction logic for SelectSensorTypeStepView.xaml
    /// </summary>
    public partial class SelectSensorTypeStepView : UserControl
    {
        public SelectSensorTypeStepView()
        {
            this.InitializeComponent();
        }
    }
}
