using System.Windows.Controls;

namespace SpeedyConverterModule.CaliVeriWizard
{
    /// <summary>
    /// View of PrepareCaliVeriStep; the code only names the view, so it is the plainest one: a UserControl whose
    /// DataContext is set by its creator.
    /// </summary>
    public class PrepareCaliVeriView : UserControl
    {
    }
}
