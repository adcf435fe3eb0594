/*
 * No-op IAuthenticateStrategy: setup, cleanup and canceled-login handling do nothing,
 * CanAuthenticate rejects every card info block, and ForceAuthentication always reports
 * NotAuthenticated without looking at the credentials.
 */
using CommonDeviceInterface.DeviceFunctions;

namespace DravaRia.AtgCommunication
{
  public class DefaultAuthentificationStrategy : IAuthenticateStrategy
  {
    public void Init(IAtgComInterface comInterface)
    {
    }

    public void CleanUp()
    {
    }

    public UserAuthenticationResult ForceAuthentication(ICredentials credentials = null)
    {
      return new UserAuthenticationResult(AuthenticationAttemptResult.NotAuthenticated);
    }

    public bool CanAuthenticate(AbstractBlock cardInfoBlock)
    {
      return false;
    }

    public void HandleCanceledLogin(IAtgComInterface comInterface)
    {
      return;
    }
  }
}
