namespace DravaRia.AtgCommunication
{
  /// <summary>
  /// Determined by the strength and quality of connection between the laptop and the cards
  /// </summary>
  public enum ConnectionQualityEnum
  {
    /// <summary>
    /// Good Bandwidth
    /// </summary>
    FullConnectivity,

    /// <summary>
    /// Poor Bandwidth -> when increasing UART Baud remove data bits
    /// </summary>
    LimitedConnectivity,

    /// <summary>
    /// Names under which the Wendy monitor card states (WendyMonitorModule) read the qualities above.
    /// </summary>
    OK = FullConnectivity,

    Bad = LimitedConnectivity
  }
}
