/*
 * Hidden helper element that reduces a status node to one summary string in State. Setting
 * WidgetNode first drops the watches on the previous node's widget states. It then asks each
 * IWidget from the service locator whether it is compatible with the new node, keeps every widget
 * state those widgets create and subscribes weakly to its State changes. Each such change, and
 * each node change, recomputes the most severe state across the kept widget states on the UI
 * thread and writes its name to State, or null when none is known.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using CommonDeviceInterface;
using Device = CommonDeviceInterface.Device;
using CommonServiceLocator;
using GenericUIModule.ViewModels;
using GenericUIModule.Views.Widgets;

namespace GenericUIModule.Views.Helper;

public class FlagAggregation : FrameworkElement
{
    public static readonly DependencyProperty WidgetNodeProperty = DependencyProperty.Register(
        "WidgetNode", typeof(object), typeof(FlagAggregation),
        new PropertyMetadata(null, OnWidgetNodePropertyChanged));

    public static readonly DependencyProperty StateProperty = DependencyProperty.Register(
        "State", typeof(string), typeof(FlagAggregation), new PropertyMetadata(null));

    /// <summary>
    /// Stays empty when the service locator is not set up or throws, and then no node yields any
    /// widget states.
    /// </summary>
    private IEnumerable<IWidget> _widgetsList = new List<IWidget>();

    private readonly List<AbstractWidgetState> widgetList = new();

    public FlagAggregation()
    {
        // Never shown; the element exists only to compute State for bindings.
        Visibility = Visibility.Hidden;
        try
        {
            _widgetsList = ServiceLocator.Current.GetAllInstances<IWidget>();
        }
        catch
        {
            // ignored
        }
    }

    public object WidgetNode
    {
        get => GetValue(WidgetNodeProperty);
        set => SetValue(WidgetNodeProperty, value);
    }

    public string State
    {
        get => (string)GetValue(StateProperty);
        set => SetValue(StateProperty, value);
    }

    private static void OnWidgetNodePropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
    {
        var _this = source as FlagAggregation;
        // Old subscriptions go first, so a widget state of the previous node can no longer change
        // State.
        _this.ClearWidgetWatch();
        if (e.NewValue is StatusNodeElement node) _this.ParseWidget(node);

        // Called with null arguments so that State is computed for the new node at once instead of
        // waiting for a widget to change.
        _this.Widget_PropertyChanged(null, null);
    }

    private void ClearWidgetWatch()
    {
        foreach (var widget in widgetList)
            PropertyChangedEventManager.RemoveHandler(widget, Widget_PropertyChanged, "State");

        widgetList.Clear();
        // Resets the summary, so a node with no compatible widgets leaves State null.
        State = null;
    }

    private void AddWidgetWatch(AbstractWidgetState widget)
    {
        widgetList.Add(widget);
        PropertyChangedEventManager.AddHandler(widget, Widget_PropertyChanged, "State");
    }

    private void ParseWidget(StatusNodeElement node)
    {
        foreach (var widget in _widgetsList)
            if (widget.Compatible(node))
            {
                var widgetState = widget.CreateWidgetState(node);
                // A widget may decline to create a state, and that null is not watched.
                if (widgetState != null) AddWidgetWatch(widgetState);
            }
    }

    private void Widget_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        // The change may be raised on another thread, and State, as a dependency property, must be
        // set on this element's own thread, so the call is queued on its dispatcher.
        if (!Dispatcher.CheckAccess())
        {
            Dispatcher.BeginInvoke(new System.Action(() => Widget_PropertyChanged(sender, e)));
            return;
        }

        // Severity order is Danger, Warning, ChNotOk, Ok, then Undefined. For example, with widget
        // states Ok, Warning and ChNotOk, the first gives Ok, the second raises it to Warning, and
        // the third is skipped by the continue, so the result is Warning.
        var tmpState = Device.StateEnum.Undefined;
        foreach (var widget in widgetList)
        {
            // Nothing outranks Danger, so the loop stops.
            if (tmpState == Device.StateEnum.Danger) break;
            if (widget.State == Device.StateEnum.Danger) tmpState = Device.StateEnum.Danger;
            if (tmpState == Device.StateEnum.Warning) continue;
            if (widget.State == Device.StateEnum.Warning) tmpState = Device.StateEnum.Warning;
            if (tmpState == Device.StateEnum.ChNotOk) continue;
            if (widget.State == Device.StateEnum.ChNotOk) tmpState = Device.StateEnum.ChNotOk;

            if (tmpState != Device.StateEnum.Ok && widget.State == Device.StateEnum.Ok)
                tmpState = Device.StateEnum.Ok;
        }

        // Undefined, reached when the list is empty or no widget reports one of the four states,
        // clears State to null.
        switch (tmpState)
        {
            case Device.StateEnum.Danger:
                State = "Danger";
                break;
            case Device.StateEnum.Warning:
                State = "Warning";
                break;
            case Device.StateEnum.ChNotOk:
                State = "ChNotOk";
                break;
            case Device.StateEnum.Ok:
                State = "Ok";
                break;
            default:
                State = null;
                break;
        }
    }
}
