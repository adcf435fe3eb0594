/*
 * Exported widget for status nodes whose UIType.Name text is "FFT". It serves the same "FFT" data
 * template for both horizontal and vertical layouts from a lazily built template object.
 */
using GenericUIModule.ViewModels;
using System.ComponentModel.Composition;
using System.Windows;

namespace GenericUIModule.Views.Widgets.FFTWidget
{
    [Export(typeof(IWidget))]
    public class FFTWidget : IWidgetWithHorizontalAndVerticalDataTemplate
    {
        private FFTWidgetTemplate template;
        /// <summary>
        /// Built and initialized on first access, then reused.
        /// </summary>
        private FFTWidgetTemplate Template
        {
            get
            {
                if (template == null)
                {
                    template = new FFTWidgetTemplate();
                    template.InitializeComponent();
                }
                return template;
            }
        }

        public DataTemplate HorizontalDataTemplate
        {
            get { return Template["FFT"] as DataTemplate; }
        }

        public DataTemplate VerticalDataTemplate
        {
            get { return Template["FFT"] as DataTemplate; }
        }

        public bool Compatible(StatusNodeElement widgetRoot)
        {
            // A null root or a missing or non-text entry gives false.
            return (widgetRoot?["UIType.Name"] as TextStatusValueElement)?.Value == "FFT";
        }

        /// <summary>
        /// Returns null for every root, matching or not, so this widget carries no state object.
        /// </summary>
        public AbstractWidgetState CreateWidgetState(StatusNodeElement widgetRoot)
        {
            return null;
        }
    }
}
