using System.Windows;

namespace GenericUIModule.Views.Widgets.ExtentedFlagsWidget
{
    /// <summary>
    /// The DataTemplates of the ExtentedFlagsWidget.
    /// </summary>
    public partial class ExtentedFlagsWidgetTemplate : ResourceDictionary
    {
    }
}
