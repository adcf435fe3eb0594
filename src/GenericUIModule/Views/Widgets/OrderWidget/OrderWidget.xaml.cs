/*
 * Exports a widget for status nodes whose UIType.Name is exactly "Order". It serves horizontal and
 * vertical templates from a resource holder initialized on first use, and builds no state object.
 */
using GenericUIModule.ViewModels;
using System.ComponentModel.Composition;
using System.Windows;

namespace GenericUIModule.Views.Widgets.OrderWidget
{
    [Export(typeof(IWidget))]
    public class OrderWidget : IWidgetWithHorizontalAndVerticalDataTemplate
    {
        private OrderWidgetTemplate template;
        private OrderWidgetTemplate Template
        {
            get
            {
                if (template == null)
                {
                    template = new OrderWidgetTemplate();
                    template.InitializeComponent();
                }
                return template;
            }
        }

        public DataTemplate HorizontalDataTemplate => Template["HorizontalOrder"] as DataTemplate;
        public DataTemplate VerticalDataTemplate => Template["VerticalOrder"] as DataTemplate;

        /// <summary>
        /// Returns false for a null root, or when UIType.Name is absent or is not a text element.
        /// </summary>
        public bool Compatible(StatusNodeElement widgetRoot)
        {
            var t = widgetRoot?["UIType.Name"] as TextStatusValueElement;
            return t!=null && t.Value=="Order";
        }

        /// <summary>
        /// Returns null for every root, including compatible ones.
        /// </summary>
        public AbstractWidgetState CreateWidgetState(StatusNodeElement widgetRoot)
        {
            return null;
        }
    }
}
