/*
 * Exports a widget for status nodes whose UIType.Name is exactly "PeakVueWaveform". It serves its
 * templates from a resource holder initialized on first use and creates no state object.
 */
using GenericUIModule.ViewModels;
using System.ComponentModel.Composition;
using System.Windows;

namespace GenericUIModule.Views.Widgets.PeakVueWaveformWidget
{
    [Export(typeof(IWidget))]
    public class PeakVueWaveformWidget : IWidgetWithHorizontalAndVerticalDataTemplate
    {
        private PeakVueWaveformWidgetTemplate template;
        private PeakVueWaveformWidgetTemplate Template
        {
            get
            {
                if (template == null)
                {
                    template = new PeakVueWaveformWidgetTemplate();
                    template.InitializeComponent();
                }
                return template;
            }
        }

        /// <summary>
        /// Both orientations resolve the same "PeakVueWaveform" resource, so the layout is the same
        /// whichever orientation is asked for.
        /// </summary>
        public DataTemplate HorizontalDataTemplate => Template["PeakVueWaveform"] as DataTemplate;
        public DataTemplate VerticalDataTemplate => Template["PeakVueWaveform"] as DataTemplate;

        public bool Compatible(StatusNodeElement widgetRoot)
        {
            var t = widgetRoot?["UIType.Name"] as TextStatusValueElement;
            return t!=null && t.Value=="PeakVueWaveform";
        }

        /// <summary>
        /// Returns null for any root, including compatible ones.
        /// </summary>
        public AbstractWidgetState CreateWidgetState(StatusNodeElement widgetRoot)
        {
            return null;
        }
    }
}
