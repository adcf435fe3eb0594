/*
 * Prism aggregator event that hands the WPF MouseButtonEventArgs of a mouse-down to subscribers.
 */
using Prism.Events;
using System.Windows.Input;

namespace CommonUIInterface.AppHandling
{

    public class GlobalMouseDownEvent : PubSubEvent<MouseButtonEventArgs>
    {
    }
}
