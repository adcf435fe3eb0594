namespace DravaRia.AtgCommunication
{
  /// <summary>
  /// Link state only; it says nothing about whether sign-in succeeded.
  /// </summary>
  public enum ConnectionStateEnum
  {
    Disconnected,
    InitialConnecting,
    Connecting,
    Connected,
    Reconnecting,
    Disconnecting
  }
}
