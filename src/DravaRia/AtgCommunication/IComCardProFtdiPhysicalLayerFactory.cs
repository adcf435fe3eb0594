namespace DravaRia.AtgCommunication
{
  /// <summary>
  /// USB link of a com card pro (FTDI description "A6500-CP").
  /// </summary>
  public interface IComCardProFtdiPhysicalLayerFactory : IFtdiPhysicalLayerFactory
  {
  }
}
