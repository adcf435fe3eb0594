/*
 * Builds the fixed 52-byte SET_PASSWORD payload from an old and a new password. Serialize puts the
 * new password in the first 32 bytes and a SHA-1 hash of new followed by old in the last 20, so
 * the old password goes out only inside the hash. GetByteLength reports the same 52 bytes.
 */
using ByteSerializer;
using System;
using System.Security.Cryptography;
using System.Text;
using WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol;

namespace IxveRa.Commands
{
    public class SetPassword : IWendyCommand, ByteSerializable, CustomByteSerializable
    {
        private const int PayloadLen = 52;
        private string _oldPassword;
        private string _newPassword;
        public SetPassword(string oldPassword, string newPassword)
        {
            _oldPassword = oldPassword;
            _newPassword = newPassword;
        }

        public ushort GetCmdId()
        {
            return ComCardCommandIds.SET_PASSWORD;
        }

        public int GetByteLength(IncludeInStreamAttribute info)
        {
            return PayloadLen;
        }

        public byte[] Serialize(IncludeInStreamAttribute info)
        {
            byte[] ret = new byte[PayloadLen];

            // Both strings are cut to at most 31 UTF-8 bytes and written back to the fields, so
            // the hash and the 32-byte field see the same shortened text, and later calls start
            // from it.
            _oldPassword = ByteSerializer.ByteSerializer.LimitByteLength(_oldPassword, 31, Encoding.UTF8);
            _newPassword = ByteSerializer.ByteSerializer.LimitByteLength(_newPassword, 31, Encoding.UTF8);

            SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider();
            // Hash input is the new password then the old one, e.g. new "ab" and old "cd" hash
            // "abcd"; reversing the order gives a different hash.
            byte[] hash = sha1.ComputeHash(Encoding.UTF8.GetBytes(_newPassword + _oldPassword));

            Array.Copy(
                ByteSerializer.ByteSerializer.ToByteArray(_newPassword, 32, Encoding.UTF8, true),
                0,
                ret,
                0,
                32
            );
            // The 20-byte SHA-1 result starts at offset 32, right after the password field,
            // filling the payload exactly: 32 + 20 = 52.
            Array.Copy(
                hash,
                0,
                ret,
                32,
                20
            );

            return ret;
        }

        public void Deserialize(byte[] intput, IncludeInStreamAttribute info)
        {
        }
    }

}
