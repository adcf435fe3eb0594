using System;
using CommonServiceLocator;

namespace CommonUIInterface.UiTaskHandler
{
    /// <summary>
    /// Static front of the exported <see cref="IUiTaskHandler"/>, so any class can run work on the
    /// UI thread.
    /// </summary>
    public static class UiTaskHandler
    {
        private static IUiTaskHandler Handler => ServiceLocator.Current.GetInstance<IUiTaskHandler>();

        public static void DoInGUISync(Action action, bool throwException = true, TimeSpan? timeout = null)
        {
            Handler.DoInGUISync(action, throwException, timeout);
        }

        public static T DoInGUISync<T>(Func<T> action, bool throwException = true, TimeSpan? timeout = null)
        {
            return Handler.DoInGUISync(action, throwException, timeout);
        }

        public static void DoInGUIASync(Action action)
        {
            Handler.DoInGUIASync(action);
        }
    }
}
