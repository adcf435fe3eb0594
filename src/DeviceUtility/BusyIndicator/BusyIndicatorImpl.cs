/*
 * Tracks work with a counter: Enqueue and DoBusyAction raise it when work begins and lower it when
 * the work ends, and IsBusy reads it. Queued work is chained onto one Task with ContinueWith under
 * a lock, so items run in queue order on the thread pool, each after the previous one has finished
 * or failed. Begin and End set the per-task display state (message, progress, abort) that TaskInfo
 * updates and polls while the task runs; DoBusyAction sets none of it.
 */
using System;
using System.ComponentModel.Composition;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using CommonUIInterface.BusyIndicator;
using Prism.Commands;
using Prism.Mvvm;

namespace DeviceUtility.BusyIndicator
{
    /// <summary>
    /// The program's busy state, bound by the shell. Queued tasks run one after another on a
    /// worker thread; each callback runs on the thread that queued the task (the UI thread, when
    /// called from there) before the next task starts. IsBusy is true from queueing until the
    /// last task is done, and while a busy action runs.
    /// </summary>
    [Export]
    [Export(typeof(IBusyIndicator))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class BusyIndicatorImpl : BindableBase, IBusyIndicator
    {
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);

        private readonly object _queueLock = new object();
        /// <summary>
        /// Tail of the chain; it starts completed, so the first item runs at once.
        /// </summary>
        private Task _queue = Task.CompletedTask;
        /// <summary>
        /// Changed only through Interlocked in ChangeBusyCount; it counts queued, running and
        /// DoBusyAction work.
        /// </summary>
        private int _busyCount;
        private object _busyContent;
        private int _progress;
        private bool _canAbort;
        private bool _reportsProgress;
        /// <summary>
        /// Set by AbortCmd and read from the worker thread through ShouldAbort.
        /// </summary>
        private volatile bool _abortRequested;

        public BusyIndicatorImpl()
        {
            // Enabled only while the running task was queued with canAbort; the CanAbort setter
            // re-queries it.
            AbortCmd = new DelegateCommand(() => _abortRequested = true, () => CanAbort);
        }

        public bool IsBusy => _busyCount > 0;

        public object BusyContent
        {
            get { return _busyContent; }
            private set { SetProperty(ref _busyContent, value); }
        }

        public int Progress
        {
            get { return _progress; }
            private set { SetProperty(ref _progress, value); }
        }

        public bool ReportsProgress
        {
            get { return _reportsProgress; }
            private set { SetProperty(ref _reportsProgress, value); }
        }

        public bool CanAbort
        {
            get { return _canAbort; }
            private set
            {
                SetProperty(ref _canAbort, value);
                // Runs on every set, even when the value does not change.
                AbortCmd.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Asks the running task to stop; the task polls ITaskInfo.ShouldAbort.
        /// </summary>
        public DelegateCommand AbortCmd { get; }

        public void QueueBusyTask<T>(Func<ITaskInfo, T> task, Action<Exception, T> callback, object msg = null, bool canAbort = false, bool reportsProgress = false)
        {
            // Captured on the queueing thread so the callback can return to it; on a thread
            // without a context it is null, and the callback then runs on the queue's worker
            // thread.
            var context = SynchronizationContext.Current;
            Enqueue(() =>
            {
                Exception error = null;
                T result = default(T);
                // Begin clears the abort flag, so an abort requested for an earlier task does not
                // carry over.
                Begin(msg, canAbort, reportsProgress);
                try
                {
                    result = task(new TaskInfo(this));
                }
                catch (Exception exception)
                {
                    logger.Error("Error in busy task " + msg, exception);
                    error = exception;
                }
                finally
                {
                    // End runs before the callback, so abort is off while the callback runs, but
                    // the busy count includes this item until the callback returns.
                    End();
                }

                // On failure result stays default(T), e.g. null or 0, and error holds the
                // exception; RunOn waits for the callback, so the next queued task waits too.
                RunOn(context, () => callback?.Invoke(error, result));
            });
        }

        public void QueueBusyTask<Treturn, Tparam>(Tparam param, Func<ITaskInfo, Tparam, Treturn> task, Action<Exception, Treturn> callback, object msg, bool canAbort, bool reportsProgress)
        {
            QueueBusyTask(taskInfo => task(taskInfo, param), callback, msg, canAbort, reportsProgress);
        }

        public void QueueBusyTask(Task act, object msg)
        {
            Enqueue(() =>
            {
                Begin(msg, false, false);
                try
                {
                    // Only a task that has not been started is started here; one that is already
                    // running or done is just awaited.
                    if (act.Status == TaskStatus.Created)
                        act.Start();
                    // Wait rethrows a failure as an AggregateException, which is logged and not
                    // passed on; this overload has no callback.
                    act.Wait();
                }
                catch (Exception exception)
                {
                    logger.Error("Error in busy task " + msg, exception);
                }
                finally
                {
                    End();
                }
            });
        }

        public void DoBusyAction(Action act)
        {
            DoBusyAction<object>(() =>
            {
                act();
                return null;
            });
        }

        /// <summary>
        /// Runs the action at once on the calling thread; its exceptions reach the caller.
        /// </summary>
        public T DoBusyAction<T>(Func<T> act)
        {
            // Counted on the calling thread without queueing, so it can overlap a queued task.
            ChangeBusyCount(1);
            try
            {
                return act();
            }
            finally
            {
                ChangeBusyCount(-1);
            }
        }

        private void Enqueue(Action work)
        {
            // Counted before queueing, so IsBusy turns true as soon as work is queued, not only
            // when it starts.
            ChangeBusyCount(1);
            lock (_queueLock)
            {
                // The antecedent's status is ignored, and TaskScheduler.Default keeps the chain
                // off the caller's context.
                _queue = _queue.ContinueWith(_ =>
                {
                    try
                    {
                        work();
                    }
                    finally
                    {
                        ChangeBusyCount(-1);
                    }
                }, CancellationToken.None, TaskContinuationOptions.None, TaskScheduler.Default);
            }
        }

        private void Begin(object msg, bool canAbort, bool reportsProgress)
        {
            _abortRequested = false;
            BusyContent = msg;
            Progress = 0;
            ReportsProgress = reportsProgress;
            CanAbort = canAbort;
        }

        private void End()
        {
            CanAbort = false;
        }

        private void ChangeBusyCount(int delta)
        {
            Interlocked.Add(ref _busyCount, delta);
            // Raised on whichever thread changed the count, pool threads included.
            RaisePropertyChanged(nameof(IsBusy));
        }

        /// <summary>
        /// Sends the action to the context and waits for it; without a context it runs here.
        /// </summary>
        private static void RunOn(SynchronizationContext context, Action action)
        {
            try
            {
                if (context == null)
                    action();
                else
                    context.Send(_ => action(), null);
            }
            catch (Exception exception)
            {
                // Callback exceptions are only logged, so the queue keeps running.
                logger.Error("Error in busy task callback", exception);
            }
        }

        private class TaskInfo : ITaskInfo
        {
            private readonly BusyIndicatorImpl _owner;

            public TaskInfo(BusyIndicatorImpl owner)
            {
                _owner = owner;
            }

            public void ReportProgress(int percentage)
            {
                // The percentage is stored as given, with no range check.
                _owner.Progress = percentage;
            }

            public void ReportProgress(string msg, int percentage)
            {
                _owner.BusyContent = msg;
                _owner.Progress = percentage;
            }

            /// <summary>
            /// Reads the live flag, so the task sees an abort as soon as AbortCmd sets it.
            /// </summary>
            public bool ShouldAbort => _owner._abortRequested;
        }
    }
}
