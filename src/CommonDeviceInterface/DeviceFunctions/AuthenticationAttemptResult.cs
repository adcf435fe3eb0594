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

        Failed,

        /// <summary>
        /// No authentication took place, e.g. no strategy can sign in to the card.
        /// </summary>
        NotAuthenticated
    }
}
