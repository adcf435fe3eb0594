using System.Windows;

namespace GenericUIModule.Views.Widgets.OrderWidget
{
    /// <summary>
    /// The DataTemplates of the OrderWidget.
    /// </summary>
    public partial class OrderWidgetTemplate : ResourceDictionary
    {
    }
}
