/*
 * Not-first-order analysis settings: activation, double measuring range, unit, data source
 * address, block data source and evaluation kind.
 */
using DravaRia.AtgCommunication;
using BsonParser;
using DixonProfileModule.ProfileDixon;

namespace DixonProfileModule.Interfaces
{
    public interface INotFirstOrderAnalysis : IAnalysisGap
    {
        bool NotFirstOrderAnalysisActiv { get; }
        double NotFirstOrderMeasuringRangeMin { get; }
        double NotFirstOrderMeasuringRangeMax { get; }
        /// <summary>
        /// The only settable member here; the rest are read-only.
        /// </summary>
        string NotFirstOrderUnit { get; set; }
        BlockAddress NotFirstOrderDataSource { get; }
        BlockDataSource NotFirstOrderBlockDataSource { get; }
        NotFirstOrderEvalEnum NotFirstOrderEvaluation { get; }
    }
}
