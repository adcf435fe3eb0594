namespace DravaRia.AtgCommunication
{
  /// <summary>
  /// USB link of a com card (FTDI description "A6500-CC").
  /// </summary>
  public interface IComCardFtdiPhysicalLayerFactory : IFtdiPhysicalLayerFactory
  {
  }
}
