/*
 * Tests GetUserCmd in both directions. The request payload is the login name as ASCII in a
 * zero-padded 32-byte block, and the response parser turns a 68-byte block into a
 * GetUserCmdResult. The response tests build a block by hand and check the decoded names and flag
 * bytes. They then feed in truncated, one-byte and null arrays to see which exception each one
 * raises.
 */
using Microsoft.VisualStudio.TestTools.UnitTesting;
using System;
using System.Text;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using ByteSerializer;
using SyvaTec.Commands.TelterenCmds;

namespace CommonTest.Services.Telteren.User
{
	[TestClass]
	public class TestGetUserCmd
	{

		[TestMethod]
		public void TestRequestPayloads()
		{
			TestRequestPayload("Tobias");
			TestRequestPayload("TobiasBerger");
			// Thirty characters is the longest login name accepted. The 31-character name below
			// throws ArgumentException, and so does the unpaired surrogate.
			TestRequestPayload("012345678901234567890123456789");
			// exception cases:
			Assert.ThrowsException<ArgumentException>(() => TestRequestPayload("0123456789012345678901234567890"));
			Assert.ThrowsException<ArgumentException>(() => TestRequestPayload("\uD83D"));
			// These exceptions come from the GetUserCmd constructor, which runs before any
			// encoding in the helper.
			Assert.ThrowsException<ArgumentNullException>(() => TestRequestPayload(null));
		}

		private void TestRequestPayload(string loginName)
		{
			byte[] serialzedPayload = new GetUserCmd(loginName).ToByte();
			Assert.AreEqual(32, serialzedPayload.Length);

			// This holds only when each character encodes as one ASCII byte, which lets the
			// zero-padding loop below start at the character count.
			Assert.AreEqual(Encoding.ASCII.GetByteCount(loginName), loginName.Length);
			byte[] loginNameAsBytes = Encoding.ASCII.GetBytes(loginName);
			for (int i = 0; i < loginNameAsBytes.Length && i < 30; i++)
			{
				Assert.AreEqual(loginNameAsBytes[i], serialzedPayload[i]);
			}

			for (int i = loginName.Length; i < serialzedPayload.Length; i++)
			{
				Assert.AreEqual(serialzedPayload[i], 0x00);
			}
		}

		[TestMethod]
		public void TestHandleResponses()
		{
			// creating a byte array that has the contents defined by GetUserCmdResult
			byte[] readWordsFromPlc;
			// The layout used here is: first name from byte 0, last name from byte 32, then the
			// role, account-enabled and force-change bytes at 64, 65 and 66. Every other byte
			// stays zero, and the asserts expect each name to end at its first zero byte.
			readWordsFromPlc = new byte[68];
			// FirstName
			readWordsFromPlc[0] = 0x62;
			readWordsFromPlc[1] = 0x62;
			readWordsFromPlc[2] = 0x63;
			// LastName
			readWordsFromPlc[32] = 0x65;
			readWordsFromPlc[33] = 0x67;
			readWordsFromPlc[34] = 0x61;
			readWordsFromPlc[35] = 0x62;
			// Role, Accountenabeld, PwChange
			readWordsFromPlc[64] = 0x02;
			readWordsFromPlc[65] = 0x01;
			readWordsFromPlc[66] = 0x01;
			SyvaTec.Commands.TelterenCmds.GetUserCmdResult response;

			response = TestHandleResponse(readWordsFromPlc);

			Assert.AreEqual(response.FirstName, "bbc");
			Assert.AreEqual(response.LastName, "egab");
			Assert.AreEqual(response.Role, 0x02);
			Assert.AreEqual(response.AccountEnabled, 0x01);
			Assert.AreEqual(response.ForcePasswordChange, 0x01);

			// ToArray gives a copy, so the first array keeps its values. Only the first name's
			// first byte and the three flag bytes change.
			byte[] readWordsFromPlc2 = readWordsFromPlc.ToArray();
			readWordsFromPlc2[0] = 0x49;
			readWordsFromPlc2[64] = 0x03;
			readWordsFromPlc2[65] = 0x00;
			readWordsFromPlc2[66] = 0x00;
			response = TestHandleResponse(readWordsFromPlc2);
			Assert.AreEqual(response.FirstName, "Ibc");
			Assert.AreEqual(response.LastName, "egab");
			Assert.AreEqual(response.Role, 0x03);
			Assert.AreEqual(response.AccountEnabled, 0x00);
			Assert.AreEqual(response.ForcePasswordChange, 0x00);

			// exception cases
			byte[] responseWithMissingBytes1 = CopyArrayButWithMissingBytes(readWordsFromPlc2, 1, 0);
			Assert.ThrowsException<IndexOutOfRangeException>(() => TestHandleResponse(responseWithMissingBytes1));
			byte[] responseWithMissingBytes2 = CopyArrayButWithMissingBytes(readWordsFromPlc2, 1, 1);
			Assert.ThrowsException<IndexOutOfRangeException>(() => TestHandleResponse(responseWithMissingBytes2));
			byte[] responseWithMissingBytes3 = CopyArrayButWithMissingBytes(readWordsFromPlc2, 0, 1);
			Assert.ThrowsException<IndexOutOfRangeException>(() => TestHandleResponse(responseWithMissingBytes3));
			byte[] responseWithMissingBytes4 = CopyArrayButWithMissingBytes(readWordsFromPlc2, 0, 12);
			Assert.ThrowsException<ArgumentOutOfRangeException>(() => TestHandleResponse(responseWithMissingBytes4));
			Assert.ThrowsException<ArgumentOutOfRangeException>(() => TestHandleResponse(new byte[]{123}));
			Assert.ThrowsException<ArgumentNullException>(() => TestHandleResponse(null));
		}

		/// <summary>
		/// The login name given to the command is fixed, and only the response bytes vary between
		/// calls.
		/// </summary>
		private GetUserCmdResult TestHandleResponse(byte[] responsePayload)
		{
			return new GetUserCmd("admin123").HandleResponsePayload(responsePayload);
		}

		/// <summary>
		/// Copies the source without frontMissing leading bytes and endMissing trailing bytes. For
		/// 68 bytes with 1 and 1, the result holds source bytes 1 to 66, which is 66 bytes in all.
		/// The two counts together must not exceed the source length.
		/// </summary>
		byte[] CopyArrayButWithMissingBytes(byte[] srcArray, uint frontMissing, uint endMissing)
		{
			byte[] dstArray =  new byte[srcArray.Length - frontMissing - endMissing];
			Array.Copy(srcArray, frontMissing, dstArray, 0, srcArray.Length - frontMissing - endMissing);
			return dstArray;
		}
	}
}
