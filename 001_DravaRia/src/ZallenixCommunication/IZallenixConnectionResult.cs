namespace DravaRia.ZallenixCommunication
{
  /// <summary>
  /// When the result is ERROR, Exception carries the cause.
  /// </summary>
  public interface IZallenixConnectionResult
  {
    ConnectionResults ConnectionResult { get; }
    ZallenixConnectionException Exception { get; }
  }
}
