namespace WendyProtocolModule.EnhancedNotificationProtocol
{
  /// <summary>
  /// Type of a notification packet (protocol id 19, type in bytes 0-3). Each matches the event
  /// type that was registered for it (WendyBaseInterface...EventTypes).
  /// </summary>
  public enum EventTypes : uint
  {
    Eventlog = 1,
    BlockModified = 2,
    DataStreaming = 4,
    StateVariableBlockModified = 5,
    BlockModifiedContainer = 6,
    BlockRemoved = 7,
    ChangeIp = 9,
    ExtendedLogEvent = 0xD,
    UserRightsChanged = 0xE
  }
}
