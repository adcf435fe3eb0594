using System.Windows.Controls;

namespace SpeedyConverterModule.Settings
{
    /// <summary>
    /// View of the Speedy settings page; the code only names the view, so it is the plainest one: a UserControl whose
    /// DataContext is set by its creator.
    /// </summary>
    public class SpeedySettingsView : UserControl
    {
    }
}
