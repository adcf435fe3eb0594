/*
 * Runs delegates on the WPF application's dispatcher thread. The sync variants call the action
 * directly when already on that thread; otherwise they queue it with BeginInvoke and wait up to
 * the given timeout or a 10-second default. An exception from the action is logged, carried back
 * in the return value and rethrown on the caller's thread only when throwException is true. The
 * async variant queues with InvokeAsync and only logs failures. With no Application or dispatcher,
 * every method does nothing and the generic one returns default(T).
 */
using log4net;
using CommonUIInterface.UiTaskHandler;
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Threading;

namespace UIMessageModule
{
    [Export(typeof(IUiTaskHandler))]
    public class UiTaskHandlerImpl : IUiTaskHandler
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(UiTaskHandlerImpl));

        public void DoInGUISync(Action action, bool throwException, TimeSpan? timeout = null)
        {
            if (Application.Current != null && Application.Current.Dispatcher != null)
            {
                // Returning the exception instead of letting it escape lets the direct path and
                // the dispatched path handle failures the same way after the call.
                Func<Exception> f = () =>
                {
                    try
                    {
                        action();
                        return null;
                    }
                    catch (Exception ex)
                    {
                        log.Error("Error while DoInGUISync", ex);
                        return ex;
                    }
                };

                if (Application.Current.Dispatcher.CheckAccess())
                {
                    var ex = f();
                    if (ex != null && throwException) { throw ex; }
                }
                else
                {
                    var op = Application.Current.Dispatcher.BeginInvoke(f);
                    // Wait returns the operation's status once it finishes or the timeout expires;
                    // Completed means the action has run, even if it failed.
                    switch (op.Wait(timeout ?? DoInGUISyncTimeout))
                    {
                        case DispatcherOperationStatus.Completed:
                            var exResult = op.Result as Exception;
                            if (exResult != null && throwException) { throw exResult; }
                            break;
                        // Aborted, and still Pending or Executing, are all reported as
                        // TimeoutException when throwException is set; otherwise the method
                        // returns without any signal to the caller.
                        case DispatcherOperationStatus.Aborted:
                            if (throwException) { throw new TimeoutException(); }
                            break;
                        case DispatcherOperationStatus.Executing:
                        case DispatcherOperationStatus.Pending:
                            // Abort only cancels an operation that has not started yet; one that
                            // is already Executing keeps running on the UI thread after this
                            // method returns.
                            op.Abort();
                            if (throwException) { throw new TimeoutException(); }
                            break;
                    }
                }
            }
        }

        public void DoInGUIASync(Action action)
        {
            if (Application.Current != null && Application.Current.Dispatcher != null)
            {
                Action f = () =>
                {
                    try
                    {
                        action();
                    }
                    catch (Exception e)
                    {
                        log.Error("Error while DoInGUIASync", e);
                    }
                };

                // InvokeAsync returns immediately, so the caller never learns the action's
                // outcome.
                Application.Current.Dispatcher.InvokeAsync(f);
            }
        }

        public T DoInGUISync<T>(Func<T> action, bool throwException, TimeSpan? timeout = null)
        {
            if (Application.Current != null && Application.Current.Dispatcher != null)
            {
                Func<Tuple<T, Exception>> f = () =>
                {
                    try
                    {
                        return Tuple.Create(action(), (Exception)null);
                    }
                    catch (Exception ex)
                    {
                        log.Error("Error while DoInGUISync", ex);
                        return Tuple.Create(default(T), ex);
                    }
                };


                if (Application.Current.Dispatcher.CheckAccess())
                {
                    var result = f();
                    // f always returns a tuple, so this branch always returns. The final
                    // default(T) is reached only on timeouts, aborts or a missing dispatcher.
                    if (result != null)
                    {
                        if (result.Item2 != null && throwException) { throw result.Item2; }
                        return result.Item1;
                    }
                }
                else
                {
                    var op = Application.Current.Dispatcher.BeginInvoke(f);
                    switch (op.Wait(timeout ?? DoInGUISyncTimeout))
                    {
                        case DispatcherOperationStatus.Completed:
                            var result = op.Result as Tuple<T, Exception>;
                            if (result != null)
                            {
                                if (result.Item2 != null && throwException) { throw result.Item2; }
                                return result.Item1;
                            }
                            break;
                        case DispatcherOperationStatus.Aborted:
                            if (throwException) { throw new TimeoutException(); }
                            break;
                        case DispatcherOperationStatus.Executing:
                        case DispatcherOperationStatus.Pending:
                            op.Abort();
                            if (throwException) { throw new TimeoutException(); }
                            break;
                    }
                }
            }

            return default(T);
        }

        /// <summary>
        /// Wait used when the caller passes no timeout.
        /// </summary>
        private TimeSpan DoInGUISyncTimeout = new TimeSpan(0,0,10);
    }
}
