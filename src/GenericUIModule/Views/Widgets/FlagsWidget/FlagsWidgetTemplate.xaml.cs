using System.Windows;

namespace GenericUIModule.Views.Widgets.FlagsWidget
{
    /// <summary>
    /// The DataTemplates of the FlagsWidget.
    /// </summary>
    public partial class FlagsWidgetTemplate : ResourceDictionary
    {
    }
}
