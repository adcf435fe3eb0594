/*
 * Checks that DeleteUserCmd serializes to a single 32-byte slot holding the ASCII login name
 * followed by zero bytes. It also checks that overlong names, unpaired surrogates and null are
 * rejected with the stated exception types.
 */
using System;
using System.Text;
using SyvaTec.Commands.TelterenCmds;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace CommonTest.Services.Telteren.User
{
    [TestClass]
    public class TestDeleteUserCmd
    {
        [TestMethod]
        public void TestRequestPayloads()
        {
            TestRequestPayload("Jonas");
            TestRequestPayload("JonasEbert");
            // Thirty characters is the longest accepted name; thirty-one is rejected on the next
            // call.
            TestRequestPayload("012345678901234567890123456789");
            Assert.ThrowsException<ArgumentException>(() => TestRequestPayload("0123456789012345678901234567890"));
            Assert.ThrowsException<ArgumentException>(() => TestRequestPayload("\uD83D"));
            Assert.ThrowsException<ArgumentNullException>(() => TestRequestPayload(null));
        }

        private void TestRequestPayload(string loginName)
        {
            var data = ByteSerializer.ByteSerializer.ToByte(new DeleteUserCmd(loginName));

            Assert.AreEqual(32, data.Length);
            // This guards the zero check below, which starts at loginName.Length and so relies on
            // one byte per character.
            Assert.AreEqual(Encoding.ASCII.GetByteCount(loginName), loginName.Length);
            var bytes = Encoding.ASCII.GetBytes(loginName);
            for (int i = 0; i < bytes.Length && i < 30; i++)
            {
                Assert.AreEqual(bytes[i], data[i]);
            }

            // For "Jonas", bytes 5–31 must be zero.
            for (int i = loginName.Length; i < data.Length; i++)
            {
                Assert.AreEqual(0, data[i]);
            }

        }
    }
}
