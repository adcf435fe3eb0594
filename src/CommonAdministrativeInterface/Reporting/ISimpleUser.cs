/*
 * Minimal user contract exposing only a read-only user name string.
 */
namespace CommonAdministrativeInterface.Reporting
{
    public interface ISimpleUser
    {
        string UserName { get; }
    }
}
