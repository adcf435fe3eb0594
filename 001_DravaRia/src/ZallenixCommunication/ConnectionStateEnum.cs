namespace DravaRia.ZallenixCommunication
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
