using System.Windows.Controls;

namespace SpeedyConverterModule.Profile
{
    /// <summary>
    /// View of the multipoint linearization (position over voltage); the code only names the view, so it is the plainest one: a UserControl whose
    /// DataContext is set by its creator.
    /// </summary>
    public class LinearizationViewSwappedAxes : UserControl
    {
    }
}
