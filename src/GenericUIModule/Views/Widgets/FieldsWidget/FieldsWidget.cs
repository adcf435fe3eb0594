/*
 * Exported widget that claims status nodes whose UIType.Name text is "Fields". It provides
 * horizontal and vertical data templates from one lazily built template object and creates a
 * FieldsWidgetState for matching nodes.
 */
using GenericUIModule.ViewModels;
using System.Windows;
using System.ComponentModel.Composition;

namespace GenericUIModule.Views.Widgets.FieldsWidget
{
    [Export(typeof(IWidget))]
    public class FieldsWidget : IWidgetWithHorizontalAndVerticalDataTemplate
    {
        private FieldsWidgetTemplate template;
        /// <summary>
        /// Built and initialized on first access, then reused, so both template properties read
        /// from the same instance.
        /// </summary>
        private FieldsWidgetTemplate Template
        {
            get 
            {
                if (template == null)
                {
                    template = new FieldsWidgetTemplate();
                    template.InitializeComponent();
                }
                return template; 
            }
        }

        public DataTemplate HorizontalDataTemplate
        {
            get { return Template["HorizontalFields"] as DataTemplate; }
        }

        public DataTemplate VerticalDataTemplate
        {
            get { return Template["VerticalFields"] as DataTemplate; }
        }

        public bool Compatible(StatusNodeElement widgetRoot)
        {
            // A null root, a missing "UIType.Name" entry or a non-text entry all give false.
            return (widgetRoot?["UIType.Name"] as TextStatusValueElement)?.Value == "Fields";
        }

        public AbstractWidgetState CreateWidgetState(StatusNodeElement widgetRoot)
        {
            // Rechecks compatibility, so a non-matching or null root yields null.
            return Compatible(widgetRoot) ? new FieldsWidgetState(widgetRoot) : null;
        }
    }
}
