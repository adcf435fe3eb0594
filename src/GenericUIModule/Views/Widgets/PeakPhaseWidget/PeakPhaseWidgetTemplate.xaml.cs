using System.Windows;

namespace GenericUIModule.Views.Widgets.PeakPhaseWidget
{
    /// <summary>
    /// The DataTemplates of the PeakPhaseWidget.
    /// </summary>
    public partial class PeakPhaseWidgetTemplate : ResourceDictionary
    {
    }
}
