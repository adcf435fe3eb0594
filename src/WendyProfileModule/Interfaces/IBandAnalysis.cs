/*
 * Read-only view of a band analysis measurement. It exposes two activity flags, eight numbered
 * bands that each have a float min/max range, a block address and a block data source, and an
 * overall double measuring range with unit ids.
 */
using DravaRia.AtgCommunication;
using BsonParser;
using System.ComponentModel;

namespace WendyProfileModule.Interfaces
{
    public interface IBandAnalysis : IAnalysis, IMeasurement, INotifyPropertyChanged
    {
        /// <summary>
        /// Two separate flags: one for band analysis and one for energy in band analysis.
        /// </summary>
        bool BandAnalysisActiv { get; }
        bool EnergyInBandAnalysisActiv { get; }

        /// <summary>
        /// The range bounds are float, while the overall measuring range below is double.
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
        /// The same eight numbers appear in each group, so adding a band means adding a member to
        /// the range, address and data source groups.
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

        double BandMeasuringRangeMin { get; }
        double BandMeasuringRangeMax { get; }

        /// <summary>
        /// Two unit ids, one for each of the two analyses flagged above.
        /// </summary>
        string BandUnitId { get; }
        string EnergyInBandUnitId { get; }
    }
}
