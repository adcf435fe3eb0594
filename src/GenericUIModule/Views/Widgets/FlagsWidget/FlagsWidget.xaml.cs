/*
 * Exports a widget (through MEF, as IWidget) for status nodes whose UIType.Name text is exactly
 * "Flags". It serves horizontal and vertical data templates from a resource holder that is loaded
 * on first use, and wraps compatible nodes in a FlagsWidgetState.
 */
using GenericUIModule.ViewModels;
using System.ComponentModel.Composition;
using System.Windows;

namespace GenericUIModule.Views.Widgets.FlagsWidget
{
    [Export(typeof(IWidget))]
    public class FlagsWidget : IWidgetWithHorizontalAndVerticalDataTemplate
    {
        private FlagsWidgetTemplate template;
        /// <summary>
        /// Built on first access. InitializeComponent must run before the keyed lookups below can
        /// find their templates.
        /// </summary>
        private FlagsWidgetTemplate Template
        {
            get
            {
                if (template == null)
                {
                    template = new FlagsWidgetTemplate();
                    template.InitializeComponent();
                }
                return template;
            }
        }

        public DataTemplate HorizontalDataTemplate => Template["HorizontalFlags"] as DataTemplate;
        public DataTemplate VerticalDataTemplate => Template["VerticalFlags"] as DataTemplate;

        public bool Compatible(StatusNodeElement widgetRoot)
        {
            // A null root, a missing UIType.Name or a non-text element there all make this return
            // false.
            var t = widgetRoot?["UIType.Name"] as TextStatusValueElement;
            return t!=null && t.Value=="Flags";
        }

        public AbstractWidgetState CreateWidgetState(StatusNodeElement widgetRoot)
        {
            if (Compatible(widgetRoot))
                return new FlagsWidgetState(widgetRoot);
            return null;
        }
    }
}
