using System.Windows;

namespace GenericUIModule.Views.Widgets.FieldsWidget
{
    /// <summary>
    /// The DataTemplates of the FieldsWidget.
    /// </summary>
    public partial class FieldsWidgetTemplate : ResourceDictionary
    {
    }
}
