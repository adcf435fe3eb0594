/*
 * Read-only view of a PeakVue analysis: scalar sources, an activity flag, a double measuring
 * range, a unit, and both a block address and a block data source.
 */
using DravaRia.AtgCommunication;
using BsonParser;
using System.Collections.Generic;
using System.ComponentModel;

namespace WendyProfileModule.Interfaces
{
    public interface IPeakVueAnalysis : IAnalysis, IMeasurement, INotifyPropertyChanged
    {
        /// <summary>
        /// Same signature as IScalarMeasurement.ScalarSources, although this interface does not
        /// inherit it.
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
