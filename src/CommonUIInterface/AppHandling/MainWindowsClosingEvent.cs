/*
 * Prism aggregator event with a CancelEventArgs payload, so subscribers can set Cancel while main
 * windows are closing.
 */
using Prism.Events;
using System.ComponentModel;

namespace CommonUIInterface.AppHandling
{
    public class MainWindowsClosingEvent : PubSubEvent<CancelEventArgs>
    {
    }
}
