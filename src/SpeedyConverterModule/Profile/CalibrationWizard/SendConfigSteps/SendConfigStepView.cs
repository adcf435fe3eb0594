using System.Windows.Controls;

namespace SpeedyConverterModule.Profile.CalibrationWizard.SendConfigSteps
{
    /// <summary>
    /// View of SendConfigStep; the code only names the view, so it is the plainest one: a UserControl whose
    /// DataContext is set by its creator.
    /// </summary>
    public class SendConfigStepView : UserControl
    {
    }
}
