using System.Windows;

namespace GenericUIModule.Views.Widgets.FallbackWidget
{
    /// <summary>
    /// The DataTemplates of the FallbackWidget.
    /// </summary>
    public partial class FallbackWidgetTemplate : ResourceDictionary
    {
    }
}
