/*
 * Lets an implementer add its log events to a given AtgContainer.
 */
using DravaRia.AtgCommunication;

namespace DixonProfileModule.Common
{
    public interface ILogEventSource
    {
        void AddLogEvents(AtgContainer container);
    }
}
