/*
 * Exports a widget for status nodes typed "PeakPhase" and folds eight alarm nodes plus a
 * nominal-speed flag into one device state. The alarm nodes are the alert and danger alarms for
 * the phase and the peak of two selected orders. The state object resolves all nodes once in its
 * constructor and subscribes to Value changes on those it finds. It then recomputes State from
 * scratch at construction and on every change.
 */
using CommonDeviceInterface;
using Device = CommonDeviceInterface.Device;
using GenericUIModule.ViewModels;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows;

namespace GenericUIModule.Views.Widgets.PeakPhaseWidget
{
    [Export(typeof(IWidget))]
    public class PeakPhaseWidget : IWidgetWithHorizontalAndVerticalDataTemplate
    {
        private PeakPhaseWidgetTemplate template;
        private PeakPhaseWidgetTemplate Template
        {
            get
            {
                if (template == null)
                {
                    template = new PeakPhaseWidgetTemplate();
                    template.InitializeComponent();
                }
                return template;
            }
        }

        public DataTemplate HorizontalDataTemplate => Template["HorizontalPeakPhase"] as DataTemplate;
        public DataTemplate VerticalDataTemplate => Template["VerticalPeakPhase"] as DataTemplate;

        public bool Compatible(StatusNodeElement widgetRoot)
        {
            var t = widgetRoot?["UIType.Name"] as TextStatusValueElement;
            return t!=null && t.Value=="PeakPhase";
        }

        public AbstractWidgetState CreateWidgetState(StatusNodeElement widgetRoot)
        {
            if (Compatible(widgetRoot))
                return new PeakPhaseWidgetState(widgetRoot);
            return null;
        }
    }

    public class PeakPhaseWidgetState : AbstractWidgetState
    {
        /// <summary>
        /// Number of alarm pairs. Indexes 0 and 1 hold the phase alarms of orders 1 and 2, and
        /// indexes 2 and 3 hold their peak alarms.
        /// </summary>
        const int Cnt = 4;
        private BoolStatusValueElement[] alertNode = new BoolStatusValueElement[Cnt];
        private BoolStatusValueElement[] dangerNode = new BoolStatusValueElement[Cnt];
        /// <summary>
        /// Gates the alarm evaluation. When this node is missing or false, the state is Ok whatever
        /// the alarms say.
        /// </summary>
        private BoolStatusValueElement runsAtNominalSpeed;


        public PeakPhaseWidgetState(StatusNodeElement node)
        {
            alertNode[0] = node["SelectedOrder1.Phase.AlertAlarm.State"] as BoolStatusValueElement;
            dangerNode[0] = node["SelectedOrder1.Phase.DangerAlarm.State"] as BoolStatusValueElement;

            alertNode[1] = node["SelectedOrder2.Phase.AlertAlarm.State"] as BoolStatusValueElement;
            dangerNode[1] = node["SelectedOrder2.Phase.DangerAlarm.State"] as BoolStatusValueElement;

            alertNode[2] = node["SelectedOrder1.Peak.AlertAlarm.State"] as BoolStatusValueElement;
            dangerNode[2] = node["SelectedOrder1.Peak.DangerAlarm.State"] as BoolStatusValueElement;

            alertNode[3] = node["SelectedOrder2.Peak.AlertAlarm.State"] as BoolStatusValueElement;
            dangerNode[3] = node["SelectedOrder2.Peak.DangerAlarm.State"] as BoolStatusValueElement;

            runsAtNominalSpeed = node["RunsAtNominalSpeed"] as BoolStatusValueElement;

            // Subscribed as well, so a change in speed alone re-evaluates the state.
            if(runsAtNominalSpeed!=null)
                PropertyChangedEventManager.AddHandler(runsAtNominalSpeed, Node_PropertyChanged, "Value");

            for (var i = 0; i < Cnt; i++)
            {
                if (alertNode[i] != null)
                    PropertyChangedEventManager.AddHandler(alertNode[i], Node_PropertyChanged, "Value");
                if (dangerNode[i] != null)
                    PropertyChangedEventManager.AddHandler(dangerNode[i], Node_PropertyChanged, "Value");
            }

            Node_PropertyChanged(null, null);
        }

        private void Node_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Stays Stopped when running at nominal speed but no alarm node was found at all.
            var state=Device.StateEnum.Stopped;
            if(runsAtNominalSpeed!=null && runsAtNominalSpeed.Value)
            {
                // Each pair can only raise the running state. Error stops further checks, while
                // Warning blocks a later Ok but still lets a later danger upgrade it. Example:
                // pair 0 alert true gives Warning, pair 1 all false leaves Warning, pair 2 danger
                // true gives Error, and pair 3 is skipped.
                for (var i = 0; i < Cnt; i++)
                {
                    if (state != Device.StateEnum.Error)
                    {
                        if (dangerNode[i] != null && dangerNode[i].Value)
                        {
                            state = Device.StateEnum.Error;
                            // Skips this pair's alert check, since Error already outranks any
                            // alert.
                            continue;
                        }
                        if (state != Device.StateEnum.Warning)
                        {
                            if (alertNode[i] != null && alertNode[i].Value)
                                state = Device.StateEnum.Warning;
                            else if (alertNode[i] != null || dangerNode[i] != null)//We have at least one alarm in a family - set state to ok
                                state = Device.StateEnum.Ok;

                        }
                    }
                }
            }
            else
                state = Device.StateEnum.Ok;
            // Assigned once after the loop, so intermediate values never reach State.
            State = state;
        }
    }
}
