using System;

namespace CommonUIInterface.UiTimer
{
    /// <summary>
    /// seconds is a double, so fractions such as 0.5 give a half-second delay.
    /// </summary>
    public interface IUiTimer
    {
        /// <summary>
        /// execute callback after seconds
        /// </summary>
        /// <param name="seconds">delay in seconds</param>
        /// <param name="callback">function to execute handler to call on timeout</param>
        void AddTimeOut(double seconds, Action callback);

    }
}
