namespace DravaRia.AtgCommunication
{
  /// <summary>
  /// A low lever communication interface abstraction
  /// </summary>
  public interface IPhysicalLayer
  {
    /// <summary>
    /// Read returns up to len bytes.
    /// </summary>
    void Write(byte[] buffer);
    byte[] Read(int len);
    bool Connected { get; }

    bool Connect();
    bool Disconnect();
    /// <summary>
    /// Returns false on failure instead of throwing.
    /// </summary>
    bool Reconnect();

    string ConnectionName { get; }
    /// <summary>
    /// Determines the connection quality. In case of a TCP connection it will always be 'FullConnectivity', 
    /// in case of FTDI(USB) it reflects the strength and quality of the USB-Connection of connected A6500CP Card
    /// </summary>
    ConnectionQualityEnum ConnectionQuality { get; }
  }
}
