/*
 * Exports a widget for status nodes typed "LinGaugeStatic" and derives a device state from up to
 * four boolean alarm nodes under the widget root: positive and negative alert, and positive and
 * negative danger. The widget checks compatibility and builds the state object. The state object
 * looks up the alarm nodes once, subscribes to their Value changes, and recomputes State when it
 * is built and on every change.
 */
using GenericUIModule.ViewModels;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows;
using CommonDeviceInterface;
using Device = CommonDeviceInterface.Device;

namespace GenericUIModule.Views.Widgets.LinGaugeStaticWidget
{
    [Export(typeof(IWidget))]
    public class LinGaugeStaticWidget : IWidgetWithHorizontalAndVerticalDataTemplate
    {
        private LinGaugeStaticWidgetTemplate template;
        /// <summary>
        /// Created and initialized once, then reused by both template properties. A missing key or
        /// a non-template resource yields null.
        /// </summary>
        private LinGaugeStaticWidgetTemplate Template
        {
            get
            {
                if (template == null)
                {
                    template = new LinGaugeStaticWidgetTemplate();
                    template.InitializeComponent();
                }
                return template;
            }
        }

        public DataTemplate HorizontalDataTemplate => Template["HorizontalLinGaugeStatic"] as DataTemplate;
        public DataTemplate VerticalDataTemplate => Template["VerticalLinGaugeStatic"] as DataTemplate;

        public bool Compatible(StatusNodeElement widgetRoot)
        {
            var t = widgetRoot?["UIType.Name"] as TextStatusValueElement;
            return t!=null && t.Value=="LinGaugeStatic";
        }

        public AbstractWidgetState CreateWidgetState(StatusNodeElement widgetRoot)
        {
            if (Compatible(widgetRoot))
                return new LinGaugeStaticWidgetState(widgetRoot);
            return null;
        }
    }

    public class LinGaugeStaticWidgetState : AbstractWidgetState
    {
        /// <summary>
        /// Each of these four fields stays null when the root lacks that path or holds a
        /// non-boolean element there, and a null field counts as absent.
        /// </summary>
        private BoolStatusValueElement posAlertNode;
        private BoolStatusValueElement posDangerNode;
        private BoolStatusValueElement negAlertNode;
        private BoolStatusValueElement negDangerNode;

        public LinGaugeStaticWidgetState(StatusNodeElement node)
        {
            // TrimStart turns ".PosAlertAlarm.State" into the relative path "PosAlertAlarm.State"
            // used for the lookup.
            posAlertNode = node[".PosAlertAlarm.State".TrimStart('.')]as BoolStatusValueElement;
            posDangerNode = node[".PosDangerAlarm.State".TrimStart('.')]as BoolStatusValueElement;
            negAlertNode = node[".NegAlertAlarm.State".TrimStart('.')]as BoolStatusValueElement;
            negDangerNode = node[".NegDangerAlarm.State".TrimStart('.')]as BoolStatusValueElement;

            // Only Value changes trigger a recompute. The weak-event manager does not keep this
            // state object alive through the source's event.
            if (posAlertNode != null)
                PropertyChangedEventManager.AddHandler(posAlertNode, Node_PropertyChanged, "Value");
            if (posDangerNode != null)
                PropertyChangedEventManager.AddHandler(posDangerNode, Node_PropertyChanged, "Value");
            if (negAlertNode != null)
                PropertyChangedEventManager.AddHandler(negAlertNode, Node_PropertyChanged, "Value");
            if (negDangerNode != null)
                PropertyChangedEventManager.AddHandler(negDangerNode, Node_PropertyChanged, "Value");

            // Sets the initial State. The handler ignores both arguments, so passing nulls is
            // harmless.
            Node_PropertyChanged(null, null);
        }

        private void Node_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Danger is checked before alert, so posAlert true with negDanger true gives Error. If
            // every present node is false the result is Ok, and Stopped is used only when none of
            // the four nodes was found.
            if (posDangerNode != null && posDangerNode.Value)
                State = Device.StateEnum.Error;
            else if (negDangerNode != null && negDangerNode.Value)
                State = Device.StateEnum.Error;
            else if (posAlertNode != null && posAlertNode.Value)
                State = Device.StateEnum.Warning;
            else if (negAlertNode != null && negAlertNode.Value)
                State = Device.StateEnum.Warning;
            else if (negAlertNode != null || posAlertNode != null || negDangerNode != null || posDangerNode != null)//We have at least one alarm in a family - set state to ok
                State = Device.StateEnum.Ok;
                else
                State = Device.StateEnum.Stopped;
        }
    }
}
