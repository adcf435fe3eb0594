/*
 * Result of IAtgConnector.Connect: a ConnectionResults value plus the exception, if there is one.
 */
namespace DravaRia.AtgCommunication
{
  public interface IAtgConnectionResult
  {
    ConnectionResults ConnectionResult { get; }
    AtgConnectionException Exception { get; }
  }
}
