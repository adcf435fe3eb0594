/*
 * Gap voltage settings: a settable active flag, plus its source address and block data source.
 */
using DravaRia.AtgCommunication;
using BsonParser;

namespace DixonProfileModule.Interfaces
{
    public interface IGapVoltageSource : IAnalysisGap
    {
        bool GapVoltageActive { get; set; }

        BlockAddress GapVoltageSource { get; }

        BlockDataSource GapVoltageBlockDataSource { get; }
    }
}
