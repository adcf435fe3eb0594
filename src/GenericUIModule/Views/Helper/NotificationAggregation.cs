/*
 * Hidden helper element that reports whether any notification flag under a group node is set.
 * Setting NotificationGroupNode removes the watches on the previous node's flags. Then, for each
 * status node in its Childern, it collects the boolean values at the paths State.1.State through
 * State.8.State and subscribes weakly to their Value changes. On each such change, and after each
 * node change, State becomes Visible when at least one watched value is true and Collapsed
 * otherwise.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using CommonUIInterface.UiTaskHandler;
using GenericUIModule.ViewModels;

namespace GenericUIModule.Views.Helper;

public class NotificationAggregation : FrameworkElement
{
    public static readonly DependencyProperty NotificationGroupNodeProperty = DependencyProperty.Register(
        "NotificationGroupNode", typeof(object), typeof(NotificationAggregation),
        new PropertyMetadata(null, OnNotificationGroupNodePropertyChanged));

    /// <summary>
    /// The default of Collapsed keeps the notification hidden until a node with a set flag arrives.
    /// </summary>
    public static readonly DependencyProperty StateProperty = DependencyProperty.Register(
        "State", typeof(Visibility), typeof(NotificationAggregation)
        , new PropertyMetadata(Visibility.Collapsed));

    /// <summary>
    /// Holds every value currently subscribed to, so ClearWatch can remove exactly those handlers
    /// and the result can be recomputed from it.
    /// </summary>
    private readonly List<BoolStatusValueElement> watchList = new();

    public NotificationAggregation()
    {
        // Never shown; the element exists only to compute State for bindings.
        Visibility = Visibility.Hidden;
    }

    public object NotificationGroupNode
    {
        get => GetValue(NotificationGroupNodeProperty);
        set => SetValue(NotificationGroupNodeProperty, value);
    }

    public Visibility State
    {
        get => (Visibility)GetValue(StateProperty);
        set => SetValue(StateProperty, value);
    }

    private static void OnNotificationGroupNodePropertyChanged(DependencyObject source,
        DependencyPropertyChangedEventArgs e)
    {
        var _this = source as NotificationAggregation;
        // Unsubscribing first keeps the previous node's flags from affecting State afterwards.
        _this.ClearWatch();
        if (e.NewValue is StatusNodeElement node) _this.Parse(node);

        // Called with null arguments to set State for the new node at once.
        _this.Widget_PropertyChanged(null, null);
    }

    private void ClearWatch()
    {
        foreach (var elem in watchList)
            PropertyChangedEventManager.RemoveHandler(elem, Widget_PropertyChanged, "Value");

        watchList.Clear();
        // Resets to hidden, which also holds when the new value is not a StatusNodeElement.
        State = Visibility.Collapsed;
    }

    private void Parse(StatusNodeElement node)
    {
        // Entries in Childern that are not status nodes are skipped.
        foreach (var statusNodeElement in node.Childern.OfType<StatusNodeElement>())
        {
            // A path that is missing, or that holds something other than a BoolStatusValueElement,
            // gives null and is not watched, so a child without any of the eight slots adds
            // nothing.
            var stateSlot1 = statusNodeElement["State.1.State"] as BoolStatusValueElement;
            var stateSlot2 = statusNodeElement["State.2.State"] as BoolStatusValueElement;
            var stateSlot3 = statusNodeElement["State.3.State"] as BoolStatusValueElement;
            var stateSlot4 = statusNodeElement["State.4.State"] as BoolStatusValueElement;
            var stateSlot5 = statusNodeElement["State.5.State"] as BoolStatusValueElement;
            var stateSlot6 = statusNodeElement["State.6.State"] as BoolStatusValueElement;
            var stateSlot7 = statusNodeElement["State.7.State"] as BoolStatusValueElement;
            var stateSlot8 = statusNodeElement["State.8.State"] as BoolStatusValueElement;

            // Each slot found is both kept in watchList and subscribed to, which ClearWatch relies
            // on to unsubscribe it later.
            if (stateSlot1 != null)
            {
                watchList.Add(stateSlot1);
                PropertyChangedEventManager.AddHandler(stateSlot1, Widget_PropertyChanged, "Value");
            }

            if (stateSlot2 != null)
            {
                watchList.Add(stateSlot2);
                PropertyChangedEventManager.AddHandler(stateSlot2, Widget_PropertyChanged, "Value");
            }

            if (stateSlot3 != null)
            {
                watchList.Add(stateSlot3);
                PropertyChangedEventManager.AddHandler(stateSlot3, Widget_PropertyChanged, "Value");
            }

            if (stateSlot4 != null)
            {
                watchList.Add(stateSlot4);
                PropertyChangedEventManager.AddHandler(stateSlot4, Widget_PropertyChanged, "Value");
            }

            if (stateSlot5 != null)
            {
                watchList.Add(stateSlot5);
                PropertyChangedEventManager.AddHandler(stateSlot5, Widget_PropertyChanged, "Value");
            }

            if (stateSlot6 != null)
            {
                watchList.Add(stateSlot6);
                PropertyChangedEventManager.AddHandler(stateSlot6, Widget_PropertyChanged, "Value");
            }

            if (stateSlot7 != null)
            {
                watchList.Add(stateSlot7);
                PropertyChangedEventManager.AddHandler(stateSlot7, Widget_PropertyChanged, "Value");
            }

            if (stateSlot8 != null)
            {
                watchList.Add(stateSlot8);
                PropertyChangedEventManager.AddHandler(stateSlot8, Widget_PropertyChanged, "Value");
            }
        }
    }

    private void Widget_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        // For example, watched values false, false and true give Visible, and an empty list gives
        // Collapsed.
        var newState = watchList.Any(x => x.Value) ? Visibility.Visible : Visibility.Collapsed;
        // State is a dependency property, so the write goes through UiTaskHandler.DoInGUISync
        // rather than being set directly from whichever thread raised the change.
        UiTaskHandler.DoInGUISync(() => State = newState, false, TimeSpan.FromSeconds(1));
    }
}
