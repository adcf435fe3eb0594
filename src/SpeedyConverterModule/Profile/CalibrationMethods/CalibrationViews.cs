using System.Windows.Controls;
using System.Windows.Data;

namespace SpeedyConverterModule.Profile.CalibrationMethods
{
    /// <summary>
    /// View of the calibration methods of a Speedy profile, the plainest one: its DataContext is the
    /// calibration view model (set by its creator), and its one button starts the calibration wizard
    /// of ShowCalibrationMethod.
    /// </summary>
    public class CalibrationViews : UserControl
    {
        public CalibrationViews()
        {
            var startWizard = new Button();
            startWizard.SetBinding(ContentControl.ContentProperty, new Binding("ShowCalibrationMethod.CalibrationDisplayNameId"));
            startWizard.SetBinding(Button.CommandProperty, new Binding("ShowCalibrationMethod.StartWizardCmd"));
            Content = startWizard;
        }
    }
}
