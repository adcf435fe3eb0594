/*
 * Packs an ASCII license key into the set-license command's stream fields: a reserved byte, a
 * format byte, a length and a fixed 300-byte buffer.
 */
using ByteSerializer;
using WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol;
using System;
using System.Text;

namespace SeldaRen.Commands
{
    public
    class SetLicense : IWendyCommand, ByteSerializable
    {
        [IncludeInStream]
        byte _reserved;
        [IncludeInStream]
        byte _licenseFileFormat;
        [IncludeInStream]
        ushort _licenseLength;
        [IncludeInStream]
        byte[] _licenseData = new byte[300];

        public SetLicense(string key)
        {
            byte[] kb = System.Text.Encoding.ASCII.GetBytes(key);
            // The length is capped at the buffer size, so a 350-character key reports 300 and its
            // last 50 bytes are dropped.
            _licenseLength = (ushort)Math.Min(kb.Length, _licenseData.Length);
            _licenseFileFormat = 1;// text license file
            Array.Clear(_licenseData, 0, _licenseData.Length);
            // ASCII gives one byte per character, so a key of up to 300 characters fits whole, and
            // the cleared tail stays zero.
            Array.Copy(kb, 0, _licenseData, 0, Math.Min(kb.Length, 300));
        }

        public ushort GetCmdId()
        {
            return SystemCardCommandIds.SET_LICENSE;
        }
    }
}
