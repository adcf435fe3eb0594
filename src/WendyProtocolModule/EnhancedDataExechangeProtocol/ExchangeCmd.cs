namespace WendyProtocolModule.EnhancedDataExechangeProtocol
{
  /// <summary>
  /// Protocol id of the data exchange packets on the socket (command execution uses 17,
  /// notifications 19).
  /// </summary>
  public enum DataType : ushort
  {
    EnhancedDataExechange = 18
  }

  /// <summary>
  /// Command ids of the data exchange. 10 unregisters a notification (UnRegister*Cmd), 20 sets
  /// several blocks at once (Dixon).
  /// </summary>
  public enum ExchangeCmd : ushort
  {
    Fi_GetBlock = 1,
    Fi_SetBlock = 2,
    Fi_GetContainer = 3,
    Fi_SetContainer = 4,
    Fi_GetCardInfo = 5,
    Fi_RegisterNotification = 9,
    Fi_ListFiles = 11,
    Fi_GetFileData = 12,
    Fi_Delete = 13
  }
}
