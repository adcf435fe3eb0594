using System.Windows.Controls;

namespace SpeedyConverterModule.Profile
{
    /// <summary>
    /// View of a Speedy profile's config group; the code only names the view, so it is the plainest one: a UserControl whose
    /// DataContext is set by its creator.
    /// </summary>
    public class GeneralConfigGroupView : UserControl
    {
    }
}
