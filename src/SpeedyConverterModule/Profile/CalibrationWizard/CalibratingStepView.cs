using System.Windows.Controls;

namespace SpeedyConverterModule.Profile.CalibrationWizard
{
    /// <summary>
    /// View of CalibratingStep; the code only names the view, so it is the plainest one: a UserControl whose
    /// DataContext is set by its creator.
    /// </summary>
    public class CalibratingStepView : UserControl
    {
    }
}
