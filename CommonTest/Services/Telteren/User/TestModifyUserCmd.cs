/*
 * Tests ModifyUserCmd. Valid inputs must give command id 1713 and a 100-byte payload, and null or
 * badly formed arguments must throw from the constructor. The payload holds three zero-padded
 * 32-byte string fields: the ASCII login name, then the UTF-8 first and last names. They are
 * followed by the role byte at 96 and the account-enabled byte at 97.
 */
using Microsoft.VisualStudio.TestTools.UnitTesting;
using System;
using System.Text;
using ByteSerializer;
using SyvaTec.Commands.TelterenCmds;

namespace CommonTest.Services.Telteren.User
{
	[TestClass]
	public class TestModifyUserCmd
	{

		[TestMethod]
		public void TestRequestPayloads()
		{
			// "Müller" has six characters but seven UTF-8 bytes, since ü takes two. The check
			// compares encoded bytes, so the padding starts at index 7 of the field.
			TestRequestPayload("myOperator", "Peter", "Müller", 2, 1);
			TestRequestPayload("t_berger", "Tobias", "Berge", 1, 0);

			// A null in any of the three strings, alone or together, gives ArgumentNullException.
			Assert.ThrowsException<ArgumentNullException>(() => new ModifyUserCmd(null, "Tobias", "Berger", 2, 1));
			Assert.ThrowsException<ArgumentNullException>(() => new ModifyUserCmd("tberger", null, "Berger", 1, 1));
			Assert.ThrowsException<ArgumentNullException>(() => new ModifyUserCmd("tberger", "Tobias", null, 1, 0));
			Assert.ThrowsException<ArgumentNullException>(() => new ModifyUserCmd(null, null, null, 1, 1));
			// invalid Special Characters in login name
			Assert.ThrowsException<ArgumentException>(() => new ModifyUserCmd("t/berger", "tobias", "berge", 2, 1));
		}

		private void TestRequestPayload(string loginName, string firstName, string lastName, byte role, byte accountEnabled)
		{
			ModifyUserCmd cmdToTest = new ModifyUserCmd(loginName, firstName, lastName, role, accountEnabled);
			Assert.AreEqual(1713, cmdToTest.GetCmdId());
			byte[] serialzedPayload = cmdToTest.ToByte();
			// parameter are as defined by Telteren Modbus security System.
			Assert.AreEqual(100, serialzedPayload.Length);
			// check each position in the byte array.
			// start at beginning of array because login Name is first in the buffer;
			int offset = 0;
			// name length byte
			int MaxNameLength = (32 - 2);
			// 2 byte length field
			int payloadLengthFieldsBytes = 2;
			byte[] loginNameAsBytes = Encoding.ASCII.GetBytes(loginName);
			CheckPayloadString(serialzedPayload, offset, MaxNameLength, payloadLengthFieldsBytes, loginNameAsBytes);

			//check first name
			offset += 32;
			MaxNameLength = (32 - 2);
			byte[] firstNameAsBytes = Encoding.UTF8.GetBytes(firstName);
			CheckPayloadString(serialzedPayload, offset, MaxNameLength, payloadLengthFieldsBytes, firstNameAsBytes);

			// check last name
			offset += 32;
			MaxNameLength = (32 - 2);
			byte[] lastNameAsBytes = Encoding.UTF8.GetBytes(lastName);
			CheckPayloadString(serialzedPayload, offset, MaxNameLength, payloadLengthFieldsBytes, lastNameAsBytes);

			// check role and account enabeld
			offset += (MaxNameLength + payloadLengthFieldsBytes);
			// The offset is now 64 + 30 + 2 = 96. Bytes 98 and 99 are not checked.
			Assert.AreEqual(serialzedPayload[offset], role);
			Assert.AreEqual(serialzedPayload[offset + 1], accountEnabled);

		}

		/// <summary>
		/// Works like the check in the password test: encoded bytes first, cut at maxNameLength,
		/// then zeros up to maxNameLength + fillbytes, which is 32.
		/// </summary>
		private void CheckPayloadString(byte[] payload, int offset, int maxNameLength, int fillbytes, byte[] nameAsBytes)
		{
			for (int i = 0; i < nameAsBytes.Length && i < maxNameLength; i++)
			{
				Assert.AreEqual(nameAsBytes[i], payload[i + offset]);
			}

			for (int i = nameAsBytes.Length; i < maxNameLength + (fillbytes); i++)
			{
				Assert.AreEqual(payload[i + offset], 0x00);
			}

		}
	}
}
