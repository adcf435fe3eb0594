/*
 * Implements IInvokingUser with a fixed answer: each call returns a new list holding one
 * placeholder SimpleUser.
 */
using CommonAdministrativeInterface.Reporting;
using System.Collections.Generic;

namespace ReportingModule
{
    public class InvokingUserStub : IInvokingUser
    {
        public List<ISimpleUser> InvokingUser() => new List<ISimpleUser>()
        {
            new SimpleUser("This is a test user")
        };
    }
}
