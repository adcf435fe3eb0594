/*
 * Holds a user name that is given at construction and that callers may later replace.
 */
using CommonAdministrativeInterface.Reporting;

namespace ReportingModule
{
  public class SimpleUser : ISimpleUser
  {
    private string _userName = "";
    public SimpleUser(string userName)
    {
      _userName = userName;
    }

    public string UserName { get => _userName; set => _userName = value; }
  }
}
