/*
 * Tests ChangeUserPasswordCmd. Valid inputs must produce command id 1719 and a 68-byte payload
 * whose fields are checked byte by byte, and bad login names or passwords must throw from the
 * constructor. The payload holds the ASCII login name in the first 32 bytes, the UTF-8 password in
 * the next 32, and the force-change flag at index 64.
 */
using Microsoft.VisualStudio.TestTools.UnitTesting;
using System;
using System.Text;
using ByteSerializer;
using SyvaTec.Commands.TelterenCmds;

namespace CommonTest.Services.Telteren.User
{
	[TestClass]
	public class TestChangeUserPasswordCmd
	{

		[TestMethod]
		public void TestRequestPayloads()
		{
			TestRequestPayload("Franz", "Sicher1234!", 1);
			TestRequestPayload("admin", "Sicher1234!", 0);
			// Both strings here are 30 characters long, the longest accepted. The 31-character
			// login below throws ArgumentException, while the 31-character password throws
			// ArgumentOutOfRangeException.
			TestRequestPayload("sicher123456789012345678912345", "sicher12345678901234567891234!", 1);
			// tests for exception cases
			Assert.ThrowsException<ArgumentException>(() => new ChangeUserPasswordCmd("t/berge", "Sicher1234!", 1));
			Assert.ThrowsException<ArgumentException>(() => new ChangeUserPasswordCmd("0123456789012345678901234567890", "Sicher1234!", 1));
			// The password ends in an unpaired UTF-16 surrogate, which has no valid UTF-8 form,
			// and is rejected with ArgumentException.
			Assert.ThrowsException<ArgumentException>(() => new ChangeUserPasswordCmd("tberge", "sicher123\uD83D", 1));
			Assert.ThrowsException<ArgumentOutOfRangeException>(() => new ChangeUserPasswordCmd("tberge", "sicher12345678901234567891234!0", 1));
			Assert.ThrowsException<ArgumentNullException>(() => new ChangeUserPasswordCmd(null, "sicher123!", 0));
			Assert.ThrowsException<ArgumentNullException>(() => new ChangeUserPasswordCmd("admin", null, 1));
			Assert.ThrowsException<ArgumentNullException>(() => new ChangeUserPasswordCmd(null, null, 0));
		}

		private void TestRequestPayload(string loginName, string newPassword, byte forcePasswordChange)
		{
			ChangeUserPasswordCmd cmdToTest = new ChangeUserPasswordCmd(loginName, newPassword, forcePasswordChange);
			Assert.AreEqual(1719, cmdToTest.GetCmdId());
			byte[] serialzedPayload = cmdToTest.ToByte();
			// parameter are as defined by Telteren Modbus security System.
			Assert.AreEqual(68, serialzedPayload.Length);
			// check each position in the byte array.
			// start at beginning of array because login Name is first in the buffer;
			int offset = 0;
			// name length byte
			int MaxNameLength = (32 - 2);
			// 2 byte length field
			int payloadLengthFieldsBytes = 2;
			byte[] loginNameAsBytes = Encoding.ASCII.GetBytes(loginName);
			CheckPayloadString(serialzedPayload, offset, MaxNameLength, payloadLengthFieldsBytes, loginNameAsBytes);

			// The password field starts 32 bytes in, right after the login name field.
			offset += 32;
			MaxNameLength = (32 - 2);
			byte[] firstNameAsBytes = Encoding.UTF8.GetBytes(newPassword);
			CheckPayloadString(serialzedPayload, offset, MaxNameLength, payloadLengthFieldsBytes, firstNameAsBytes);

			// check force password change
			offset += (MaxNameLength + payloadLengthFieldsBytes);
			// The offset is now 32 + 30 + 2 = 64. Bytes 65 to 67 are not checked.
			Assert.AreEqual(serialzedPayload[offset], forcePasswordChange);
		}

		/// <summary>
		/// Checks one 32-byte field. The leading bytes must equal the encoded string, cut at
		/// maxNameLength, and every byte from the string's end up to maxNameLength + fillbytes must
		/// be zero. For "admin", bytes 0 to 4 must match and bytes 5 to 31 must be 0.
		/// </summary>
		private void CheckPayloadString(byte[] payload, int offset, int maxNameLength, int fillbytes, byte[] nameAsBytes)
		{
			for (int i = 0; i < nameAsBytes.Length && i < maxNameLength; i++)
			{
				Assert.AreEqual(nameAsBytes[i], payload[i + offset]);
			}

			for (int i = nameAsBytes.Length; i < maxNameLength + (fillbytes); i++)
			{
				Assert.AreEqual(0x00, payload[i + offset]);
			}

		}
	}
}
