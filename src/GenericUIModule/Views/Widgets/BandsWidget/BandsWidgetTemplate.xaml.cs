using System.Windows;

namespace GenericUIModule.Views.Widgets.BandsWidget
{
    /// <summary>
    /// The DataTemplates of the BandsWidget.
    /// </summary>
    public partial class BandsWidgetTemplate : ResourceDictionary
    {
    }
}
