/*
 * Checks that LoginViaCredentialsCmd serializes to 64 bytes. The payload is a 32-byte login slot
 * compared as ASCII and a 32-byte password slot compared as UTF-8, each with up to 30 content
 * bytes and zero padding. TestRequestPayloads sends the valid pairs through TestRequestPayload and
 * expects exceptions for the rest.
 */
using System;
using System.Text;
using SyvaTec.Commands.TelterenCmds;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace CommonTest.Services.Telteren.User
{
    [TestClass]
    public class TestLoginViaCredentialsCmd
    {
        [TestMethod]
        public void TestRequestPayloads()
        {
            TestRequestPayload("Jonas", "Ebert");
            // An empty password is accepted and leaves bytes 32–63 zero.
            TestRequestPayload("Jonas", string.Empty);
            // Non-ASCII passwords raise ArgumentException, even the 3-byte "你" that would fit in
            // the slot.
            Assert.ThrowsException<ArgumentException>(() => TestRequestPayload("Jonas", "你"));
            Assert.ThrowsException<ArgumentException>(() => TestRequestPayload("Jonas", "你好，这是个测试"));
            Assert.ThrowsException<ArgumentException>(() => TestRequestPayload("\uD83D", "Ebert"));
            // Unpaired surrogates are rejected even when they sit between ASCII digits.
            Assert.ThrowsException<ArgumentException>(() => TestRequestPayload("123\uD83D123\uD83D", "Ebert"));
            Assert.ThrowsException<ArgumentException>(() => TestRequestPayload("Superkalifragilistikexpialigetisch", "Ebert"));
            // An overlong login name raises ArgumentException, while an overlong password raises
            // ArgumentOutOfRangeException.
            Assert.ThrowsException<ArgumentOutOfRangeException>(() => TestRequestPayload("Jonas", "Superkalifragilistikexpialigetisch"));
        }

        private void TestRequestPayload(string loginName, string password)
        {
            var data = ByteSerializer.ByteSerializer.ToByte(new LoginViaCredentialsCmd(loginName, password));

            Assert.AreEqual(64, data.Length);

            int Offset = 0;
            int MaxLength = 30;
            int DelimeterOffset = 2;
            byte[] Bytes = Encoding.ASCII.GetBytes(loginName);
            CheckPayloadString(data, Offset, MaxLength, DelimeterOffset, Bytes);

            // The password slot starts at 30 + 2 = 32.
            Offset += MaxLength + DelimeterOffset;
            MaxLength = 30;
            Bytes = Encoding.UTF8.GetBytes(password);
            CheckPayloadString(data, Offset, MaxLength, DelimeterOffset, Bytes);
        }

        private void CheckPayloadString(byte[] payload, int offset, int maxNameLength, int fillbytes, byte[] nameAsBytes)
        {
            for (int i = 0; (i < nameAsBytes.Length) && (i < maxNameLength); i++)
            {
                Assert.AreEqual(nameAsBytes[i], payload[i + offset]);
            }

            for (int i = nameAsBytes.Length; i < maxNameLength + fillbytes; i++)
            {
                Assert.AreEqual(0, payload[i + offset]);
            }
        }
    }
}
