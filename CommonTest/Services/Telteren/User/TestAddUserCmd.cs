/*
 * Checks that AddUserCmd serializes to a fixed 132-byte payload and that its constructor rejects
 * bad arguments. TestRequestPayloads passes valid argument sets to TestRequestPayload. That helper
 * serializes the command with ByteSerializer and walks the result slot by slot, handing each
 * string slot to CheckPayloadString. The other calls expect a given exception type straight from
 * the constructor. The layout is four 32-byte string slots (login name, first name, last name,
 * password) followed by the role, accountEnabled and forcePasswordChange bytes.
 */
using System;
using System.Text;
using SyvaTec.Commands.TelterenCmds;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace CommonTest.Services.Telteren.User
{
    [TestClass]
    public class TestAddUserCmd
    {
        [TestMethod]
        public void TestRequestPayloads()
        {
            TestRequestPayload("jebert", "Jonas", "Ebert", "Sicher123", 1, 1, 0);
            TestRequestPayload("myOperator", "Peter", "Müller", "Sicher1234!", 2, 0, 1);
            // Empty first name, last name and password are accepted; each of their slots must then
            // be 32 zero bytes.
            TestRequestPayload("admin123", "", "", "", 3, 1, 0);
            TestRequestPayload("jebert", "你", "Müller", "Sicher1234!", 2, 0, 1);
            TestRequestPayload("jebert", "Peter", "你", "Sicher1234!", 2, 0, 1);
            // Role 4 is accepted here with forcePasswordChange 0, while the calls below show the
            // same role with 1 or 255 rejected.
            TestRequestPayload("jebert", "你", "Müller", "Sicher1234!", 4, 0, 0);

            Assert.ThrowsException<ArgumentException>(() => new AddUserCmd("jebert", "Peter", "123", "你", 3, 0, 1));
            // A 31-character login name, one more than the 30 content bytes of its slot, raises
            // ArgumentException.
            Assert.ThrowsException<ArgumentException>(() => new AddUserCmd("0123456789012345678901234567890", "Peter", "123", "你", 3, 0, 1));
            
            Assert.ThrowsException<ArgumentException>(() => new AddUserCmd("jebert", "你", "Müller", "Sicher1234!", 4, 0, 1));
            Assert.ThrowsException<ArgumentException>(() => new AddUserCmd("jebert", "你", "Müller", "Sicher1234!", 4, 0, 255));
            // Overlong first name, last name and password raise ArgumentOutOfRangeException rather
            // than the ArgumentException seen for an overlong login name.
            Assert.ThrowsException<ArgumentOutOfRangeException>(() => new AddUserCmd("jebert", "0123456789012345678901234567890", "0123456789012345678901234567890", "0123456789012345678901234567890", 3, 0, 1));

            // A null in any string argument, and all four null at once, raises
            // ArgumentNullException.
            Assert.ThrowsException<ArgumentNullException>(() => new AddUserCmd(null, "Jonas", "Ebert", "Sicher123", 2, 1, 1));
            Assert.ThrowsException<ArgumentNullException>(() => new AddUserCmd("jebert", null, "Ebert", "Sicher123", 2, 1, 1));
            Assert.ThrowsException<ArgumentNullException>(() => new AddUserCmd("jebert", "Jonas", null, "Sicher123", 2, 1, 1));
            Assert.ThrowsException<ArgumentNullException>(() => new AddUserCmd("jebert", "Jonas", "Ebert", null, 2, 1, 1));
            Assert.ThrowsException<ArgumentNullException>(() => new AddUserCmd(null, null, null, null, 2, 1, 1));

            // invalid passwords
            Assert.ThrowsException<ArgumentException>(() => new AddUserCmd("LoginNameOK", "FirstNameOK", "LastNameOK", "passwordNotOK1§", 3, 0, 1));
            Assert.ThrowsException<ArgumentException>(() => new AddUserCmd("LoginNameOK", "FirstNameOK", "LastNameOK", "passwordNotOK2ß", 3, 0, 1));
            
            // invalid login name
            Assert.ThrowsException<ArgumentException>(() => new AddUserCmd("j/ebert", "Jonas", "Ebert", "Sicher123", 2, 1, 1));
            // An unpaired high surrogate in the login name is rejected as well.
            Assert.ThrowsException<ArgumentException>(() => new AddUserCmd("\uD83D", "Peter", "Müller", "Sicher1234!", 2, 0, 1));
        }

        private void TestRequestPayload(string loginName, string firstName, string lastName, string password, byte role, byte accountEnabled, byte forcePasswordChange)
        {
            var data = ByteSerializer.ByteSerializer.ToByte(new AddUserCmd(loginName, firstName, lastName, password, role, accountEnabled, forcePasswordChange));

            // Four 32-byte string slots plus three flag bytes give 131 bytes; the 132nd byte is
            // not inspected here.
            Assert.AreEqual(132, data.Length);

            int Offset = 0;
            int MaxLength = 30;
            int DelimeterOffset = 2;
            // Only the login name is compared as ASCII; the other three strings are compared as
            // UTF-8, so "Müller" takes 7 bytes of its slot and "你" takes 3.
            byte[] Bytes = Encoding.ASCII.GetBytes(loginName);
            CheckPayloadString(data, Offset, MaxLength, DelimeterOffset, Bytes);

            // Each slot moves the offset by 30 + 2 = 32, so the slots start at 0, 32, 64 and 96
            // and the flag bytes start at 128.
            Offset += MaxLength + DelimeterOffset;
            MaxLength = 30;
            Bytes = Encoding.UTF8.GetBytes(firstName);
            CheckPayloadString(data, Offset, MaxLength, DelimeterOffset, Bytes);

            Offset += MaxLength + DelimeterOffset;
            MaxLength = 30;
            Bytes = Encoding.UTF8.GetBytes(lastName);
            CheckPayloadString(data, Offset, MaxLength, DelimeterOffset, Bytes);

            Offset += MaxLength + DelimeterOffset;
            MaxLength = 30;
            Bytes = Encoding.UTF8.GetBytes(password);
            CheckPayloadString(data, Offset, MaxLength, DelimeterOffset, Bytes);

            Offset += MaxLength + DelimeterOffset;
            // Role, accountEnabled and forcePasswordChange are single bytes at 128, 129 and 130.
            Assert.AreEqual(data[Offset], role);
            Assert.AreEqual(data[Offset + 1], accountEnabled);
            Assert.AreEqual(data[Offset + 2], forcePasswordChange);
        }

        /// <summary>
        /// Compares the first min(length, 30) bytes of the expected string with the payload at
        /// offset, then requires zeros from the string's byte length up to offset + 32. For
        /// "jebert" (6 bytes), bytes 0–5 must match and bytes 6–31 must be zero; a string of 32
        /// bytes or more skips the zero check.
        /// </summary>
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
