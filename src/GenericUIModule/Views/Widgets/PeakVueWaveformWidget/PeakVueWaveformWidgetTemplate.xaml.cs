using System.Windows;

namespace GenericUIModule.Views.Widgets.PeakVueWaveformWidget
{
    /// <summary>
    /// The DataTemplates of the PeakVueWaveformWidget.
    /// </summary>
    public partial class PeakVueWaveformWidgetTemplate : ResourceDictionary
    {
    }
}
