/*
 * Extends the base Modbus service with a full-range flag that is fixed at construction, and
 * reports a metadata limit of 32760 bytes through GetMetaDataMaxBytes.
 */
using GenericUIModule.ViewModels;
using log4net;
using System.IO.Compression;
using WendyBaseInterface.Modbus;
using WendyBaseInterface.WendySystem;
using SeldaRen.SdCardEvents;


namespace SeldaRen.Services.ModbusService
{
    public class ModbusServiceImplExt : ModbusServiceImpl
    {
        public ModbusServiceImplExt(IWendySystem system, bool allowFullRange) : base(system)
        {
            AllowFullRangeModbus = allowFullRange;
        }

        public bool AllowFullRangeModbus { get; }

        public override int GetMetaDataMaxBytes()
        {
            return 32760;
        }
    }
}
