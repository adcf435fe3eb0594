using CommonDeviceInterface.DeviceFunctions;
using System;

namespace DravaRia.AtgCommunication
{
  /// <summary>
  /// Virtual channel to one card, multiplexing packets by protocol id.
  /// </summary>
  public interface IAtgSocket
  {
    ushort ConnectedAddr { get; }
    /// <summary>
    /// Handlers are selected by protocol id; removal is by delegate only, so keep the same instance
    /// to unregister.
    /// </summary>
    void AddPacketHandler(ushort protocolId, Action<byte[]> packetHandler);
    void RemovePacketHandler(Action<byte[]> packetHandler);
    /// <summary>
    /// Gets raised when the connection to a card behind the concentrator is lost. 
    /// If you have an active DCP connection (see IDcpProtocol interface) and you receive this event,
    /// you must also close any active DCP connection
    /// because the connection is lost and you will get no response from the DCP.
    /// You need to disconnect normally with the Disconnect() method, which is a blocking method -
    /// it blocks util the disconnection is finished.
    /// </summary>
    event EventHandler<Exception> ConnectionLost;
    /// <summary>
    /// Gets raised when a user want to disconnect the connection to a card behind the concentrator normally.
    /// </summary>
    event EventHandler WaitDisconnect;
    void SendPacket(ushort protocolId, byte[] packet);
    /// <summary>
    /// The answer arrives asynchronously through PingResponse.
    /// </summary>
    void Ping();
    event EventHandler PingResponse;
    AuthenticationAttemptResult ForceAuthentication(ICredentials credentials = null);

    /// <summary>
    /// Connection quality of the USB Connection of connected A6500CP
    /// </summary>
    ConnectionQualityEnum ConnectionQuality { get; }

    /// <summary>
    /// Gives per-connection shared state of type T, creating it if absent.
    /// </summary>
    T GetSharedData<T>() where T : class, new();
    IUserInfo CurrentUser { get; }
    event EventHandler CurrentUserChanged;
  }
}
