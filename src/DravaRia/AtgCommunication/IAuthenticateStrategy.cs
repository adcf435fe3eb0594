/*
 * Pluggable authentication that an IAtgComInterface swaps in with UpdateAuthenticateStrategy; Init
 * binds it to that interface and CleanUp releases it.
 */
using CommonDeviceInterface.DeviceFunctions;

namespace DravaRia.AtgCommunication
{
  public interface IAuthenticateStrategy
  {
    void Init(IAtgComInterface comInterface);
    UserAuthenticationResult ForceAuthentication(ICredentials credentials = null);
    void CleanUp();
    bool CanAuthenticate(AbstractBlock cardInfoBlock);
    void HandleCanceledLogin(IAtgComInterface comInterface);
  }
}
