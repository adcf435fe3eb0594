/*
 * Stages of a connection, exposed through the ConnectionState property of IAtgComInterface.
 */
namespace DravaRia.AtgCommunication
{
  public enum ConnectionStateEnum
  {
    DISCONNECTED,
    CONNECTING_PHYSICAL,
    CONNECTING_BASIC,
    UP_AND_RUNNING,
    RECONNECTING,
    DISCONNECT_REQUESTED
  }
}
