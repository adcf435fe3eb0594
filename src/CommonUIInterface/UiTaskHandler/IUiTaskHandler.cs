using System;


namespace CommonUIInterface.UiTaskHandler
{
    public interface IUiTaskHandler
    {
        /// <summary>
        /// throwException selects whether a failure of the action reaches the caller.
        /// </summary>
        void DoInGUISync(Action action, bool throwException, TimeSpan? timeout = null);
        T DoInGUISync<T>(Func<T> action, bool throwException, TimeSpan? timeout = null);

        // JUST DONE IN DISPATCH.. Dispatch returns TASK which act similar to AGRP-Async
        void DoInGUIASync(Action action);
    }
}
