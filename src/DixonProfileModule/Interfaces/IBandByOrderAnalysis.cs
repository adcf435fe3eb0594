/*
 * Energy-in-band-by-orders settings: one activation flag, eight per-band Used flags, and a
 * BlockAddress and BlockDataSource for each band. It adds an extra pair for result validity, the
 * AC acquisition upper cut-off frequency and a unit id.
 */
using DravaRia.AtgCommunication;
using BsonParser;

namespace DixonProfileModule.Interfaces
{
    public interface IBandByOrderAnalysis : ICommonBandAnalysis
    {
        bool EnergyInBandByOrdersAnalysisActiv { get; }

        /// <summary>
        /// BandByOrdersBandNUsed pairs with BandByOrdersNSource and BandByOrdersNBlockDataSource
        /// through the same N.
        /// </summary>
        bool BandByOrdersBand1Used { get; }
        bool BandByOrdersBand2Used { get; }
        bool BandByOrdersBand3Used { get; }
        bool BandByOrdersBand4Used { get; }
        bool BandByOrdersBand5Used { get; }
        bool BandByOrdersBand6Used { get; }
        bool BandByOrdersBand7Used { get; }
        bool BandByOrdersBand8Used { get; }

        BlockAddress BandByOrders1Source { get; }
        BlockAddress BandByOrders2Source { get; }
        BlockAddress BandByOrders3Source { get; }
        BlockAddress BandByOrders4Source { get; }
        BlockAddress BandByOrders5Source { get; }
        BlockAddress BandByOrders6Source { get; }
        BlockAddress BandByOrders7Source { get; }
        BlockAddress BandByOrders8Source { get; }

        /// <summary>
        /// The validity source sits outside the eight numbered bands and has its own
        /// BlockDataSource below.
        /// </summary>
        BlockAddress IsBandByOrdersValidSource { get; }

        BlockDataSource BandByOrders1BlockDataSource { get; }
        BlockDataSource BandByOrders2BlockDataSource { get; }
        BlockDataSource BandByOrders3BlockDataSource { get; }
        BlockDataSource BandByOrders4BlockDataSource { get; }
        BlockDataSource BandByOrders5BlockDataSource { get; }
        BlockDataSource BandByOrders6BlockDataSource { get; }
        BlockDataSource BandByOrders7BlockDataSource { get; }
        BlockDataSource BandByOrders8BlockDataSource { get; }
        BlockDataSource IsBandByOrdersValidBlockDataSource { get; }

        /// <summary>
        /// A plain float here, while the inherited measuring ranges are doubles.
        /// </summary>
        float AcqUpperCutOffFrequencyAC { get; }
        string EnergyInBandByOrdersUnitId { get; }
    }
}
