namespace WendyProtocolModule
{
  /// <summary>Defines some global used constants</summary>
  internal static class WendyProtocolConstants
  {
    #region Constants
    /// <summary>
    /// General timeout
    /// </summary>
    public const int GENERAL_TIMEOUT = 5000; // [ms]
    #endregion
  }
}
