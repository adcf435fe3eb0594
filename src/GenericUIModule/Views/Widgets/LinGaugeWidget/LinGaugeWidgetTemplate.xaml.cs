using System.Windows;

namespace GenericUIModule.Views.Widgets.LinGaugeWidget
{
    /// <summary>
    /// The DataTemplates of the LinGaugeWidget.
    /// </summary>
    public partial class LinGaugeWidgetTemplate : ResourceDictionary
    {
    }
}
