/*
 * Calls CredentialValidationHelper.ValidateLoginName directly. A valid name passes by not
 * throwing, and each rejected name must raise the stated exception type.
 */
using System;
using SyvaTec.Commands.TelterenCmds;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace CommonTest.Services.Telteren.User
{
    [TestClass]
    public class TestCheckLoginNames
    {
        [TestMethod]
        public void TestLoginNames()
        {
            CredentialValidationHelper.ValidateLoginName("Helloworld");
            CredentialValidationHelper.ValidateLoginName("JonasEbert");
            CredentialValidationHelper.ValidateLoginName("jebert");
            CredentialValidationHelper.ValidateLoginName("admin");
            // Exactly 30 ASCII characters is accepted and the 31-character variant below is
            // rejected, so 30 is the upper bound.
            CredentialValidationHelper.ValidateLoginName("DieserLoginNameHatGenau30Bytes");
            CredentialValidationHelper.ValidateLoginName("MaxMustermann");
            // An empty name, a surrogate-pair emoji and an unpaired high surrogate each raise
            // ArgumentException, while null raises ArgumentNullException.
            Assert.ThrowsException<ArgumentException>(() => CredentialValidationHelper.ValidateLoginName(""));
            Assert.ThrowsException<ArgumentException>(() => CredentialValidationHelper.ValidateLoginName("💻"));
            Assert.ThrowsException<ArgumentException>(() => CredentialValidationHelper.ValidateLoginName("\uD83D"));
            Assert.ThrowsException<ArgumentNullException>(() => CredentialValidationHelper.ValidateLoginName(null));
            Assert.ThrowsException<ArgumentException>(() => CredentialValidationHelper.ValidateLoginName("DieserLoginNameHatGenau31Bytes_"));
        }
    }
}
