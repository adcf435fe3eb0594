using System.Windows;

namespace GenericUIModule.Views.Widgets.LinGaugeStaticWidget
{
    /// <summary>
    /// The DataTemplates of the LinGaugeStaticWidget.
    /// </summary>
    public partial class LinGaugeStaticWidgetTemplate : ResourceDictionary
    {
    }
}
