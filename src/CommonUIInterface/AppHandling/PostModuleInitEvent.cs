/*
 * Prism aggregator event with an untyped object payload, published after module initialization.
 */
using Prism.Events;

namespace CommonUIInterface.AppHandling
{
    public class PostModuleInitEvent : PubSubEvent<object>
    {
    }
}
