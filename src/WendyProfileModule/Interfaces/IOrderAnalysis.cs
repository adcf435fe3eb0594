/*
 * Read-only view of an order analysis measurement. It has an activity flag, a peak measuring range
 * with unit, a nominal-speed address, and five orders named Na to Ne. Each order has the same
 * eight members, covering peak and phase. For each of peak and phase there is a source address, a
 * settable reference value, a reference source address and a value data source. The reference
 * values are the only writable members.
 */
using DravaRia.AtgCommunication;
using BsonParser;
using System.ComponentModel;

namespace WendyProfileModule.Interfaces
{
    public interface IOrderAnalysis : IAnalysis, IMeasurement, INotifyPropertyChanged
    {
        bool OrderAnalysisActiv { get; }

        /// <summary>
        /// Peak range bounds are double, unlike the float band ranges elsewhere.
        /// </summary>
        double PeakMeasuringRangeMin { get; }
        double PeakMeasuringRangeMax { get; }

        string PeakUnitId { get; }

        BlockAddress RunsAtNominalSpeedSource { get; }
        BlockAddress NaOrderPeakSource { get; }
        BlockAddress NaOrderPhaseSource { get; }

        /// <summary>
        /// Peak reference value of order na.
        /// </summary>
        double NaOrderPeakRefValue { get; set; }

        /// <summary>
        /// Phase reference value of order na.
        /// </summary>
        double NaOrderPhaseRefValue { get; set; }

        /// <summary>
        /// The reference addresses are separate from the settable reference values above, so a
        /// value and its address are exposed independently.
        /// </summary>
        BlockAddress NaOrderPeakRefSource { get; }
        BlockAddress NaOrderPhaseRefSource { get; }

        BlockDataSource NaOrderPeakValueSource { get; }
        BlockDataSource NaOrderPhaseValueSource { get; }
        /// <summary>
        /// Orders Nb to Ne repeat the Na layout member for member, without doc comments; keep that
        /// order and the set and get pattern when adding an order.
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
        /// A single validity data source covers all five orders.
        /// </summary>
        BlockDataSource IsOrderResultValidValueSource{ get; }
    }
}
