using System.Windows;

namespace GenericUIModule.Views.Widgets.RunUpRunDownWidget
{
    /// <summary>
    /// The DataTemplates of the RunUpRunDownWidget.
    /// </summary>
    public partial class RunUpRunDownWidgetTemplate : ResourceDictionary
    {
    }
}
