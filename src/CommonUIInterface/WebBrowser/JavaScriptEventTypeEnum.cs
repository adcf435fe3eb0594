namespace CommonUIInterface.WebBrowser
{
    /// <summary>
    /// Event types of the logic editor page's calls (JavaScriptEventArgs.EventType). Type 5 is the
    /// PNG screenshot the off-screen browser asks for.
    /// </summary>
    public static class JavaScriptEventTypeEnum
    {
        public const int SET_CONFIG_BLOCK = 0;
        public const int SET_DIRTY_FLAG = 1;
        public const int SET_VALIDATION_ERROR = 2;
        public const int RESET_VALIDATION_ERROR = 3;
        public const int SET_NETWORK_HAS_ERRORS = 4;
        public const int SET_BUSY = 6;
    }
}
