/*
 * Contract for running work behind a busy indicator. A queued task gets an ITaskInfo for progress
 * reports and abort polling, and its exception or result comes back through a callback. The
 * DoBusyAction overloads take a plain action, or a function whose value they return.
 */
using System;
using System.Threading.Tasks;

namespace CommonUIInterface.BusyIndicator
{
    public interface IBusyIndicator
    {
        void QueueBusyTask<T>(Func<ITaskInfo, T> task, Action<Exception, T> callback, object msg = null, bool canAbort = false, bool reportsProgress = false);
        void QueueBusyTask<Treturn, Tparam>(Tparam param, Func<ITaskInfo, Tparam, Treturn> task, Action<Exception, Treturn> callback, object msg, bool canAbort, bool reportsProgress);
        void DoBusyAction(Action act);
        T DoBusyAction<T>(Func<T> act);
        void QueueBusyTask(Task act, object msg);
    }
}
