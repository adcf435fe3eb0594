namespace DravaRia.AtgCommunication
{
  /// <summary>
  /// Sign-in results as reported by the device; the values are wire codes.
  /// </summary>
  public enum AuthenticateResultEnum
  {
    /// <summary>
		/// authentication successful
		/// </summary>
    Ok = 0,

    /// <summary>
    /// authentication failed, client not permitted to connect via usb port
    /// </summary>
    InvalidClientType = 1,

    /// <summary>
    /// authentication failed, user locked out
    /// </summary>
    InvalidUserLevel = 2,

    /// <summary>
    /// authentication failed, hash missmatch
    /// </summary>
    InvalidHash = 3,

		/// <summary>
		/// An Unknown error has appeared
		/// </summary>
    UnknownErrorCode = 998,
		
		/// <summary>
		/// Authentication Timeout
		/// </summary>
    TimeOut = 999
  }
}
