/*
 * Checks that ChangeOwnPasswordCmd serializes to 96 bytes. The payload is three 32-byte slots for
 * login name, old password and new password, each holding up to 30 content bytes followed by zero
 * padding. TestRequestPayloads runs the valid cases through TestRequestPayload, which compares the
 * login slot as ASCII and the password slots as UTF-8 via CheckPayloadString. The remaining cases
 * are expected to raise exceptions.
 */
using System;
using System.Text;
using SyvaTec.Commands.TelterenCmds;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace CommonTest.Services.Telteren.User
{
    [TestClass]
    public class TestChangeOwnPasswordCmd
    {
        [TestMethod]
        public void TestRequestPayloads()
        {
            TestRequestPayload("Jonas", "Secret123!", "Secret1234!");
            // Either password, or both, may be empty; an empty slot must then be all zeros.
            TestRequestPayload("admin123", "Secret123!", string.Empty);
            TestRequestPayload("admin123", string.Empty, "Secret123!");
            TestRequestPayload("Jonas", string.Empty, string.Empty);

            // A "你" in either password raises ArgumentException. The whole helper is wrapped, so
            // the exception may come from construction or from serialization.
            Assert.ThrowsException<ArgumentException>(() => TestRequestPayload("Jonas", "123", "你"));
            Assert.ThrowsException<ArgumentException>(() => TestRequestPayload("Jonas", "你", "123"));
            Assert.ThrowsException<ArgumentException>(() => TestRequestPayload("Jonas", "这是个测试", "123"));
            Assert.ThrowsException<ArgumentException>(() => TestRequestPayload("\uD83D", "Secret123!", "123"));
            Assert.ThrowsException<ArgumentException>(() => TestRequestPayload("\uD83A", "Secret123!", "123"));
            // A 34-character login name raises ArgumentException, while an old password of the
            // same length raises ArgumentOutOfRangeException.
            Assert.ThrowsException<ArgumentException>(() => TestRequestPayload("Superkalifragilistikexpialigetisch", "Secret123!", "123"));
            Assert.ThrowsException<ArgumentOutOfRangeException>(() => TestRequestPayload("Jonas", "Superkalifragilistikexpialigetisch", "123"));
        }

        private void TestRequestPayload(string loginName, string oldPassword, string newPassword)
        {
            var data = ByteSerializer.ByteSerializer.ToByte(new ChangeOwnPasswordCmd(loginName, oldPassword, newPassword));

            Assert.AreEqual(96, data.Length);

            int Offset = 0;
            int MaxLength = 30;
            int DelimeterOffset = 2;
            byte[] Bytes = Encoding.ASCII.GetBytes(loginName);
            CheckPayloadString(data, Offset, MaxLength, DelimeterOffset, Bytes);

            // Offsets step by 32, so the slots start at 0, 32 and 64.
            Offset += MaxLength + DelimeterOffset;
            MaxLength = 30;
            Bytes = Encoding.UTF8.GetBytes(oldPassword);
            CheckPayloadString(data, Offset, MaxLength, DelimeterOffset, Bytes);

            Offset += MaxLength + DelimeterOffset;
            MaxLength = 30;
            Bytes = Encoding.UTF8.GetBytes(newPassword);
            CheckPayloadString(data, Offset, MaxLength, DelimeterOffset, Bytes);
        }

        private void CheckPayloadString(byte[] payload, int offset, int maxNameLength, int fillbytes, byte[] nameAsBytes)
        {
            // The zero check runs from the string's byte length up to 32, so a 30-byte string
            // still needs bytes 30 and 31 of its slot to be zero.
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
