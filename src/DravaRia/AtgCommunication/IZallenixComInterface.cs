using CommonDeviceInterface;
using CommonDeviceInterface.DeviceFunctions;
using System;

namespace DravaRia.AtgCommunication
{
  /// <summary>
  /// a physical layer, which handles the low level communication to cards behind the concentrator
  /// </summary>
  public interface IAtgComInterface
  {
    /// <summary>
    /// establishes a virtual socket to a card behind the concentrator
    /// </summary>
    /// <param name="addr">address of card: 8bit for rack no + 8bit for slot no</param>
    /// <returns>virtual socket to a card behind the concentrator</returns>
    IAtgSocket GetCardConnection(ushort addr);
    /// <summary>
    /// Same as the ushort overload, with rack in the high byte and slot in the low byte.
    /// </summary>
    IAtgSocket GetCardConnection(byte rackNo, byte slotNo);
    void CardDisconnection(ushort addr);
    void CardDisconnection(byte rackNo, byte slotNo);
    /// <summary>
    /// Waiting variant of CardDisconnection.
    /// </summary>
    void CardWaitDisconnection(ushort addr);
    void CardWaitDisconnection(byte rackNo, byte slotNo);

    String ConnectionName { get; }

    IPhysicalLayer PhysicalLayer { get; }

    event EventHandler OnConnectionEstablished;
    void Connect();
    void Disconnect();
    /// <summary>
    /// Check run against the remote end; returning false rejects the partner.
    /// </summary>
    Func<IAtgComInterface, bool> VerifyCommunicationPartner { get; set; }
    /// <summary>
    /// Informs if a connection has been established and that we are communicating with a device
    /// This does not inform if an authentication was successful
    /// </summary>
    ConnectionStateEnum ConnectionState { get; }
    IAuthenticateStrategy AuthenticateStrategy { get; }
    /// <summary>
    /// Replaces the strategy used by ForceAuthentication.
    /// </summary>
    void UpdateAuthenticateStrategy(IAuthenticateStrategy authenticateStrategy);

    AuthenticationAttemptResult ForceAuthentication(ICredentials credentials = null);
    /// <summary>
    /// True when the link runs over the FTDI USB physical layer rather than TCP.
    /// </summary>
    bool IsConnectedViaFtdi();
    IUserInfo CurrentUser { get; set; }
  }
}
