/*
 * Exports a widget for status nodes typed "LinGauge" and maps one alert node and one danger alarm
 * node to a device state. CreateWidgetState checks compatibility first. The state object
 * subscribes to Value changes on whichever alarm nodes exist and recomputes State both at
 * construction and on each change.
 */
using GenericUIModule.ViewModels;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows;
using CommonDeviceInterface;
using Device = CommonDeviceInterface.Device;

namespace GenericUIModule.Views.Widgets.LinGaugeWidget
{
    [Export(typeof(IWidget))]
    public class LinGaugeWidget : IWidgetWithHorizontalAndVerticalDataTemplate
    {
        private LinGaugeWidgetTemplate template;
        /// <summary>
        /// Resource holder created on first use and shared by both template getters. A missing key
        /// or a non-template resource gives null.
        /// </summary>
        private LinGaugeWidgetTemplate Template
        {
            get
            {
                if (template == null)
                {
                    template = new LinGaugeWidgetTemplate();
                    template.InitializeComponent();
                }
                return template;
            }
        }

        public DataTemplate HorizontalDataTemplate => Template["HorizontalLinGauge"] as DataTemplate;
        public DataTemplate VerticalDataTemplate => Template["VerticalLinGauge"] as DataTemplate;

        public bool Compatible(StatusNodeElement widgetRoot)
        {
            var t = widgetRoot?["UIType.Name"] as TextStatusValueElement;
            return t!=null && t.Value=="LinGauge";
        }

        public AbstractWidgetState CreateWidgetState(StatusNodeElement widgetRoot)
        {
            if (Compatible(widgetRoot))
                return new LinGaugeWidgetState(widgetRoot);
            return null;
        }
    }

    public class LinGaugeWidgetState : AbstractWidgetState
    {
        private BoolStatusValueElement alertNode;
        private BoolStatusValueElement dangerNode;

        public LinGaugeWidgetState(StatusNodeElement node)
        {
            // The paths resolve to "AlertAlarm.State" and "DangerAlarm.State". A missing or
            // non-boolean node leaves its field null and is treated as absent.
            alertNode = node[".AlertAlarm.State".TrimStart('.')]as BoolStatusValueElement;
            dangerNode = node[".DangerAlarm.State".TrimStart('.')] as BoolStatusValueElement;

            if (alertNode != null)
                PropertyChangedEventManager.AddHandler(alertNode, Node_PropertyChanged, "Value");
            if (dangerNode != null)
                PropertyChangedEventManager.AddHandler(dangerNode, Node_PropertyChanged, "Value");

            // Runs the evaluation once, so State is correct before any change arrives.
            Node_PropertyChanged(null, null);
        }

        private void Node_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Danger outranks alert. Both true gives Error, only alert true gives Warning, and
            // both false gives Ok. Stopped results only when neither node exists.
            if (dangerNode != null && dangerNode.Value)
                State = Device.StateEnum.Error;
            else if (alertNode != null && alertNode.Value)
                State = Device.StateEnum.Warning;
            else if (alertNode != null || dangerNode!=null)//We have at least one alarm in a family - set state to ok
                State = Device.StateEnum.Ok;
                else
                State = Device.StateEnum.Stopped;
        }
    }
}
