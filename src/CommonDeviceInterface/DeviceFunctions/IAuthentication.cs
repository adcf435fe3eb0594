/*
 * Runs an authentication attempt, with optional credentials, and reports its outcome.
 */
namespace CommonDeviceInterface.DeviceFunctions
{
    public interface IAuthentication
    {
        AuthenticationAttemptResult DoAuthentication(ICredentials credentials = null);
    }
}
