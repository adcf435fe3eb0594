namespace CommonDeviceInterface.DeviceFunctions
{
    public enum AuthenticationAttemptResult
    {
        /// <summary>
        /// Aborted and Failed are separate outcomes, so a cancelled attempt is not reported as a
        /// failure.
        /// </summary>
        Success,

        Aborted,

        Failed
    }
}
