/*
 * Order analysis settings for five orders, Na to Ne, each with the same set of peak and phase
 * members. It adds an activation flag, a peak measuring range and unit, a nominal-speed source and
 * a result-validity data source.
 */
using DravaRia.AtgCommunication;
using BsonParser;

namespace DixonProfileModule.Interfaces
{
    public interface IOrderAnalysis : IAnalysisGap
    {
        bool OrderAnalysisActiv { get; }
        double PeakMeasuringRangeMin { get; }
        double PeakMeasuringRangeMax { get; }
        string PeakUnitId { get; }

        /// <summary>
        /// A single source shared by all five orders, unlike the per-order members below.
        /// </summary>
        BlockAddress RunsAtNominalSpeedSource { get; }
        /// <summary>
        /// Per order: peak and phase source addresses, settable peak and phase reference values,
        /// addresses for those references, and block data sources for the measured peak and phase.
        /// </summary>
        BlockAddress NaOrderPeakSource { get; }
        BlockAddress NaOrderPhaseSource { get; }
        /// <summary>
        /// Reference values are the only writable members of this interface.
        /// </summary>
        double NaOrderPeakRefValue { get; set; }
        double NaOrderPhaseRefValue { get; set; }
        BlockAddress NaOrderPeakRefSource { get; }
        BlockAddress NaOrderPhaseRefSource { get; }

        BlockDataSource NaOrderPeakValueSource { get; }
        BlockDataSource NaOrderPhaseValueSource { get; }

        /// <summary>
        /// Nb to Ne repeat the Na layout member for member; when one group changes, keep all five
        /// in step.
        /// </summary>
        BlockAddress NbOrderPeakSource { get; }
        BlockAddress NbOrderPhaseSource { get; }
        double NbOrderPeakRefValue { get; set; }
        double NbOrderPhaseRefValue { get; set; }
        BlockAddress NbOrderPeakRefSource { get; }
        BlockAddress NbOrderPhaseRefSource { get; }

        BlockDataSource NbOrderPeakValueSource { get; }
        BlockDataSource NbOrderPhaseValueSource { get; }

        BlockAddress NcOrderPeakSource { get; }
        BlockAddress NcOrderPhaseSource { get; }
        double NcOrderPeakRefValue { get; set; }
        double NcOrderPhaseRefValue { get; set; }
        BlockAddress NcOrderPeakRefSource { get; }
        BlockAddress NcOrderPhaseRefSource { get; }

        BlockDataSource NcOrderPeakValueSource { get; }
        BlockDataSource NcOrderPhaseValueSource { get; }

        BlockAddress NdOrderPeakSource { get; }
        BlockAddress NdOrderPhaseSource { get; }
        double NdOrderPeakRefValue { get; set; }
        double NdOrderPhaseRefValue { get; set; }
        BlockAddress NdOrderPeakRefSource { get; }
        BlockAddress NdOrderPhaseRefSource { get; }

        BlockDataSource NdOrderPeakValueSource { get; }
        BlockDataSource NdOrderPhaseValueSource { get; }

        BlockAddress NeOrderPeakSource { get; }
        BlockAddress NeOrderPhaseSource { get; }
        double NeOrderPeakRefValue { get; set; }
        double NeOrderPhaseRefValue { get; set; }
        BlockAddress NeOrderPeakRefSource { get; }
        BlockAddress NeOrderPhaseRefSource { get; }

        BlockDataSource NeOrderPeakValueSource { get; }
        BlockDataSource NeOrderPhaseValueSource { get; }

        /// <summary>
        /// Validity is given only as a BlockDataSource, with no matching BlockAddress member.
        /// </summary>
        BlockDataSource IsOrderResultValidValueSource { get; }
    }
}
