/*
 * Exported widget that claims status nodes whose UIType.Name text is "Bands". It supplies
 * horizontal and vertical data templates from one lazily built template object and creates a
 * BandsWidgetState for matching nodes.
 */
using GenericUIModule.ViewModels;
using System.ComponentModel.Composition;
using System.Windows;

namespace GenericUIModule.Views.Widgets.BandsWidget
{
    [Export(typeof(IWidget))]
    public class BandsWidget : IWidgetWithHorizontalAndVerticalDataTemplate
    {
        private BandsWidgetTemplate template;
        /// <summary>
        /// Built and initialized on first access, then reused, so both template properties read
        /// from the same instance.
        /// </summary>
        private BandsWidgetTemplate Template
        {
            get
            {
                if (template == null)
                {
                    template = new BandsWidgetTemplate();
                    template.InitializeComponent();
                }
                return template;
            }
        }

        public DataTemplate HorizontalDataTemplate
        {
            get { return Template["HorizontalBandLinGauge"] as DataTemplate; }
        }

        public DataTemplate VerticalDataTemplate
        {
            get { return Template["VerticalBandLinGauge"] as DataTemplate; }
        }

        public bool Compatible(StatusNodeElement widgetRoot)
        {
            // A null root, a missing "UIType.Name" entry or a non-text entry all give false.
            return (widgetRoot?["UIType.Name"] as TextStatusValueElement)?.Value == "Bands";
        }

        public AbstractWidgetState CreateWidgetState(StatusNodeElement widgetRoot)
        {
            // Rechecks compatibility, so a non-matching or null root yields null.
            return Compatible(widgetRoot) ? new BandsWidgetState(widgetRoot) : null;
        }
    }
}
