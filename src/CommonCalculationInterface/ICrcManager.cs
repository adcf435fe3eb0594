using System.IO;

namespace CommonCalculationInterface
{
    /// <summary>
    /// CRC-16 of data (implemented by CalculationModule.CrcManagerImpl).
    /// </summary>
    public interface ICrcManager
    {
        ushort CalcCRC(byte[] data);

        ushort CalcCRC(Stream stream);
    }
}
