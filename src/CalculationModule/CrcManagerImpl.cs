/*
 * Computes a 16-bit CRC over a byte array or over a whole stream, using the same bitwise algorithm
 * for both. The parameters are polynomial 0x1021, start value 0xFFFF, most significant bit first
 * and no final XOR, those of the CRC-16/CCITT-FALSE variant. Both overloads give the same value
 * for the same bytes.
 */
using System.ComponentModel.Composition;
using System.IO;

namespace CalculationModule
{
    // ReSharper disable once InconsistentNaming
    [Export(typeof(CommonCalculationInterface.ICrcManager))]
    public class CrcManagerImpl : CommonCalculationInterface.ICrcManager
    {
        public ushort CalcCRC(byte[] data)
        {
            // Empty input returns this start value unchanged.
            ushort wCRC = 0xffff;

            foreach (byte t in data)
            {
                // Each byte is XORed into the high byte and then shifted out over eight steps. The
                // polynomial is XORed in whenever a 1 leaves bit 15.
                wCRC = (ushort)(wCRC ^ (t << 8));
                for (int j = 8; j > 0; j--)
                {
                    if ((wCRC & 0x8000) == 0x8000)
                    {
                        wCRC = (ushort)((wCRC << 1) ^ 0x1021);
                    }
                    else
                    {
                        wCRC <<= 1;
                    }
                }
            }
            return wCRC;
        }

        public ushort CalcCRC(Stream stream)
        {
            // A seekable stream is rewound so its whole content is covered, and the caller's
            // position is restored afterwards. A non-seekable stream is read from where it stands
            // to its end.
            long position = 0;
            if (stream.CanSeek)
            {
                position = stream.Position;
                stream.Position = 0;
            }


            ushort wCRC = 0xffff;
            byte[] buffer = new byte[4096];
            int len;
            while ((len = stream.Read(buffer, 0, buffer.Length)) > 0)
            {
                for (int i = 0; i < len; i++)
                {
                    wCRC = (ushort)(wCRC ^ (buffer[i] << 8));
                    for (int j = 8; j > 0; j--)
                    {
                        if ((wCRC & 0x8000) == 0x8000)
                        {
                            wCRC = (ushort)((wCRC << 1) ^ 0x1021);
                        }
                        else
                        {
                            wCRC <<= 1;
                        }
                    }
                }
            }
            if (stream.CanSeek)
            {
                stream.Position = position;
            }
            return wCRC;
        }
    }
}
