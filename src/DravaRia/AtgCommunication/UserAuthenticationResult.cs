/*
 * Immutable pair of an authentication outcome and the user it belongs to. The user defaults to
 * null, which DefaultAuthentificationStrategy relies on for NotAuthenticated.
 */
using CommonDeviceInterface.DeviceFunctions;

namespace DravaRia.AtgCommunication
{
  public class UserAuthenticationResult
  {
    public UserAuthenticationResult(AuthenticationAttemptResult authenticationAttemptResult, IUserInfo username = null)
    {
      AuthenticationAttemptResult = authenticationAttemptResult;
      User = username;
    }

    public AuthenticationAttemptResult AuthenticationAttemptResult { get; }
    public IUserInfo User { get; }
  }
}
