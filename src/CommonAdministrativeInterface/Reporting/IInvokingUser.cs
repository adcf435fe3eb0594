/*
 * Supplies a list of ISimpleUser entries through the InvokingUser method.
 */
using System.Collections.Generic;

namespace CommonAdministrativeInterface.Reporting
{
    public interface IInvokingUser
    {
        List<ISimpleUser> InvokingUser();
    }
}
