/*
 * Band analysis settings for eight bands, with separate activation flags for band analysis and
 * energy-in-band analysis. Measuring range and low-frequency flag come from ICommonBandAnalysis.
 */
using DravaRia.AtgCommunication;
using BsonParser;

namespace DixonProfileModule.Interfaces
{
    public interface IBandAnalysis : ICommonBandAnalysis
    {
        bool BandAnalysisActiv { get; }
        bool EnergyInBandAnalysisActiv { get; }

        /// <summary>
        /// Band N is described by BandNRangeMin/Max, BandNSource and BandNBlockDataSource; the
        /// numbering lines up across the three groups.
        /// </summary>
        float Band1RangeMin { get; }
        float Band1RangeMax { get; }
        float Band2RangeMin { get; }
        float Band2RangeMax { get; }
        float Band3RangeMin { get; }
        float Band3RangeMax { get; }
        float Band4RangeMin { get; }
        float Band4RangeMax { get; }
        float Band5RangeMin { get; }
        float Band5RangeMax { get; }
        float Band6RangeMin { get; }
        float Band6RangeMax { get; }
        float Band7RangeMin { get; }
        float Band7RangeMax { get; }
        float Band8RangeMin { get; }
        float Band8RangeMax { get; }

        /// <summary>
        /// All members are read-only, so implementers decide how these addresses and data sources
        /// are produced.
        /// </summary>
        BlockAddress Band1Source { get; }
        BlockAddress Band2Source { get; }
        BlockAddress Band3Source { get; }
        BlockAddress Band4Source { get; }
        BlockAddress Band5Source { get; }
        BlockAddress Band6Source { get; }
        BlockAddress Band7Source { get; }
        BlockAddress Band8Source { get; }

        BlockDataSource Band1BlockDataSource { get; }
        BlockDataSource Band2BlockDataSource { get; }
        BlockDataSource Band3BlockDataSource { get; }
        BlockDataSource Band4BlockDataSource { get; }
        BlockDataSource Band5BlockDataSource { get; }
        BlockDataSource Band6BlockDataSource { get; }
        BlockDataSource Band7BlockDataSource { get; }
        BlockDataSource Band8BlockDataSource { get; }

        /// <summary>
        /// Unit ids are strings, one for band values and one for energy-in-band values.
        /// </summary>
        string BandUnitId { get; }
        string EnergyInBandUnitId { get; }
    }
}
