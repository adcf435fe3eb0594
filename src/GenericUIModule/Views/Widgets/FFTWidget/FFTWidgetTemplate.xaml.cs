using System.Windows;

namespace GenericUIModule.Views.Widgets.FFTWidget
{
    /// <summary>
    /// The DataTemplates of the FFTWidget.
    /// </summary>
    public partial class FFTWidgetTemplate : ResourceDictionary
    {
    }
}
