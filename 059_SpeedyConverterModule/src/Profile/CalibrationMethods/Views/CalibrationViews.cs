using System.Windows.Controls;

namespace SpeedyConverterModule.Profile.CalibrationMethods
{
    /// <summary>
    /// View of the calibration methods of a Speedy profile; the code only names the view, so it is the plainest one: a UserControl whose
    /// DataContext is set by its creator.
    /// </summary>
    public class CalibrationViews : UserControl
    {
    }
}
