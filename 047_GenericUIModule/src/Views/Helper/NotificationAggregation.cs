using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using CommonUIInterface.UiTaskHandler;
using GenericUIModule.ViewModels;

namespace GenericUIModule.Views.Helper;

/// <summary>
/// Shows Visible when any child node of the bound group reports an active notification in slots
/// State.1 to State.8, otherwise Collapsed.
/// </summary>
public class NotificationAggregation : FrameworkElement
{
    public static readonly DependencyProperty NotificationGroupNodeProperty = DependencyProperty.Register(
        "NotificationGroupNode", typeof(object), typeof(NotificationAggregation),
        new PropertyMetadata(null, OnNotificationGroupNodePropertyChanged));

    public static readonly DependencyProperty StateProperty = DependencyProperty.Register(
        "State", typeof(Visibility), typeof(NotificationAggregation)
        , new PropertyMetadata(Visibility.Collapsed));

    private readonly List<BoolStatusValueElement> watchList = new();

    public NotificationAggregation()
    {
        // Not rendered itself; the result is read through State.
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

    /// <summary>
    /// Watches are rebuilt on every node change; old handlers are removed first so stale elements
    /// no longer update State.
    /// </summary>
    private static void OnNotificationGroupNodePropertyChanged(DependencyObject source,
        DependencyPropertyChangedEventArgs e)
    {
        var _this = source as NotificationAggregation;
        _this.ClearWatch();
        if (e.NewValue is StatusNodeElement node) _this.Parse(node);

        _this.Widget_PropertyChanged(null, null);
    }

    private void ClearWatch()
    {
        foreach (var elem in watchList)
            PropertyChangedEventManager.RemoveHandler(elem, Widget_PropertyChanged, "Value");

        watchList.Clear();
        State = Visibility.Collapsed;
    }

    /// <summary>
    /// Only direct StatusNodeElement children are scanned. Each may have up to eight slots; missing
    /// or non-bool ones are skipped.
    /// </summary>
    private void Parse(StatusNodeElement node)
    {
        foreach (var statusNodeElement in node.Childern.OfType<StatusNodeElement>())
        {
            var boolStatusValueElement1 = statusNodeElement["State.1.State"] as BoolStatusValueElement;
            var boolStatusValueElement2 = statusNodeElement["State.2.State"] as BoolStatusValueElement;
            var boolStatusValueElement3 = statusNodeElement["State.3.State"] as BoolStatusValueElement;
            var boolStatusValueElement4 = statusNodeElement["State.4.State"] as BoolStatusValueElement;
            var boolStatusValueElement5 = statusNodeElement["State.5.State"] as BoolStatusValueElement;
            var boolStatusValueElement6 = statusNodeElement["State.6.State"] as BoolStatusValueElement;
            var boolStatusValueElement7 = statusNodeElement["State.7.State"] as BoolStatusValueElement;
            var boolStatusValueElement8 = statusNodeElement["State.8.State"] as BoolStatusValueElement;

            if (boolStatusValueElement1 != null)
            {
                watchList.Add(boolStatusValueElement1);
                PropertyChangedEventManager.AddHandler(boolStatusValueElement1, Widget_PropertyChanged, "Value");
            }

            if (boolStatusValueElement2 != null)
            {
                watchList.Add(boolStatusValueElement2);
                PropertyChangedEventManager.AddHandler(boolStatusValueElement2, Widget_PropertyChanged, "Value");
            }

            if (boolStatusValueElement3 != null)
            {
                watchList.Add(boolStatusValueElement3);
                PropertyChangedEventManager.AddHandler(boolStatusValueElement3, Widget_PropertyChanged, "Value");
            }

            if (boolStatusValueElement4 != null)
            {
                watchList.Add(boolStatusValueElement4);
                PropertyChangedEventManager.AddHandler(boolStatusValueElement4, Widget_PropertyChanged, "Value");
            }

            if (boolStatusValueElement5 != null)
            {
                watchList.Add(boolStatusValueElement5);
                PropertyChangedEventManager.AddHandler(boolStatusValueElement5, Widget_PropertyChanged, "Value");
            }

            if (boolStatusValueElement6 != null)
            {
                watchList.Add(boolStatusValueElement6);
                PropertyChangedEventManager.AddHandler(boolStatusValueElement6, Widget_PropertyChanged, "Value");
            }

            if (boolStatusValueElement7 != null)
            {
                watchList.Add(boolStatusValueElement7);
                PropertyChangedEventManager.AddHandler(boolStatusValueElement7, Widget_PropertyChanged, "Value");
            }

            if (boolStatusValueElement8 != null)
            {
                watchList.Add(boolStatusValueElement8);
                PropertyChangedEventManager.AddHandler(boolStatusValueElement8, Widget_PropertyChanged, "Value");
            }
        }
    }

    /// <summary>
    /// The sender is ignored. Each change re-checks all watched values, so the order of events does
    /// not matter.
    /// </summary>
    private void Widget_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        var newState = watchList.Any(x => x.Value) ? Visibility.Visible : Visibility.Collapsed;
        // Value changes can arrive off the UI thread, so State is set through the GUI dispatcher
        // with a one-second timeout.
        UiTaskHandler.DoInGUISync(() => State = newState, false, TimeSpan.FromSeconds(1));
    }
}
