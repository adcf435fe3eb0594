/*
 * Exports a widget for status nodes whose UIType.Name is exactly "RunUpDown". It serves one shared
 * template for both orientations and creates no state object.
 */
using GenericUIModule.ViewModels;
using System.ComponentModel.Composition;
using System.Windows;

namespace GenericUIModule.Views.Widgets.RunUpRunDownWidget
{
    [Export(typeof(IWidget))]
    public class RunUpRunDownWidget : IWidgetWithHorizontalAndVerticalDataTemplate
    {
        private RunUpRunDownWidgetTemplate template;
        private RunUpRunDownWidgetTemplate Template
        {
            get
            {
                if (template == null)
                {
                    template = new RunUpRunDownWidgetTemplate();
                    template.InitializeComponent();
                }
                return template;
            }
        }

        /// <summary>
        /// Both the horizontal and the vertical property return the "RunUpDown" resource.
        /// </summary>
        public DataTemplate HorizontalDataTemplate => Template["RunUpDown"] as DataTemplate;
        public DataTemplate VerticalDataTemplate => Template["RunUpDown"] as DataTemplate;

        public bool Compatible(StatusNodeElement widgetRoot)
        {
            var t = widgetRoot?["UIType.Name"] as TextStatusValueElement;
            // The match string is "RunUpDown", not the class name, so a node typed "RunUpRunDown"
            // is not accepted.
            return t!=null && t.Value=="RunUpDown";
        }

        /// <summary>
        /// Returns null for any root.
        /// </summary>
        public AbstractWidgetState CreateWidgetState(StatusNodeElement widgetRoot)
        {
            return null;
        }
    }
}
