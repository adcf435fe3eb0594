/*
 * Exported widget that supplies horizontal and vertical fallback data templates from a lazily
 * built template object but matches no status node and creates no state.
 */
using GenericUIModule.ViewModels;
using System.ComponentModel.Composition;
using System.Windows;

namespace GenericUIModule.Views.Widgets.FallbackWidget
{
    [Export(typeof(IWidget))]
    public class FallbackWidget : IWidgetWithHorizontalAndVerticalDataTemplate
    {
        private FallbackWidgetTemplate template;
        /// <summary>
        /// Created and initialized once, on first read, then reused.
        /// </summary>
        private FallbackWidgetTemplate Template
        {
            get
            {
                if (template == null)
                {
                    template = new FallbackWidgetTemplate();
                    template.InitializeComponent();
                }
                return template;
            }
        }

        public DataTemplate HorizontalDataTemplate
        {
            get { return Template["HorizontalFallback"] as DataTemplate; }
        }

        public DataTemplate VerticalDataTemplate
        {
            get { return Template["VerticalFallback"] as DataTemplate; }
        }

        public bool Compatible(StatusNodeElement widgetRoot)
        {
            // Returns false for every input, including null, so this widget never claims a node
            // through Compatible.
            return false;
        }

        public AbstractWidgetState CreateWidgetState(StatusNodeElement widgetRoot)
        {
            return null;
        }
    }
}
