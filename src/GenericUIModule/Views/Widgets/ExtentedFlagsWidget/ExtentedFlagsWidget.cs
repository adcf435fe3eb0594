/*
 * Exported widget for status nodes whose UIType.Name text is "FlagsExt". It hands out horizontal
 * and vertical data templates from one lazily created template object and builds an
 * ExtentedFlagsWidgetState only for nodes that pass Compatible.
 */
using GenericUIModule.ViewModels;
using System.ComponentModel.Composition;
using System.Windows;

namespace GenericUIModule.Views.Widgets.ExtentedFlagsWidget
{
    [Export(typeof(IWidget))]
    public class ExtentedFlagsWidget : IWidgetWithHorizontalAndVerticalDataTemplate
    {
        private ExtentedFlagsWidgetTemplate template;
        /// <summary>
        /// Created and initialized once on first read; later reads return the same object.
        /// </summary>
        private ExtentedFlagsWidgetTemplate Template
        {
            get
            {
                if (template == null)
                {
                    template = new ExtentedFlagsWidgetTemplate();
                    template.InitializeComponent();
                }
                return template;
            }
        }

        public DataTemplate HorizontalDataTemplate
        {
            get { return Template["HorizontalFlagsExt"] as DataTemplate; }
        }

        public DataTemplate VerticalDataTemplate
        {
            get { return Template["VerticalFlagsExt"] as DataTemplate; }
        }

        public bool Compatible(StatusNodeElement widgetRoot)
        {
            // A null root, a missing entry or a non-text entry all give false.
            return (widgetRoot?["UIType.Name"] as TextStatusValueElement)?.Value == "FlagsExt";
        }

        public AbstractWidgetState CreateWidgetState(StatusNodeElement widgetRoot)
        {
            // A failed compatibility check, including a null root, returns null instead of a
            // state.
            return Compatible(widgetRoot) ? new ExtentedFlagsWidgetState(widgetRoot) : null;
        }
    }
}
