/*
 * PeakVue analysis settings: scalar sources, activation, double measuring range, unit, data source
 * address and block data source.
 */
using DravaRia.AtgCommunication;
using BsonParser;
using System.Collections.Generic;
using WendyProfileModule.Interfaces;

namespace DixonProfileModule.Interfaces
{
    public interface IPeakVueAnalysis : IAnalysisGap
    {
        /// <summary>
        /// An enumerable of abstract scalar sources; the interface fixes no element count.
        /// </summary>
        IEnumerable<AbstractScalarSource> ScalarSources { get; }
        bool PeakVueAnalysisActiv { get; }
        double PeakVueMeasuringRangeMin { get; }
        double PeakVueMeasuringRangeMax { get; }
        string PeakVueUnit { get; }
        BlockAddress PeakVueDataSource { get; }
        BlockDataSource PeakVueBlockDataSource { get; }
    }
}
