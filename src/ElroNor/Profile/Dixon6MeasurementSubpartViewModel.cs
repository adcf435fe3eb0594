using DravaRia.AtgCommunication;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using DixonProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.SMax;

namespace ElroNor.Profile
{
    /// <summary>
    /// Channel subpart of the SMax and absolute shaft vibration measurements on this card: band
    /// results are read from the band/order status block and shown in the units of this card's
    /// analysis unit helper, as in the dual-channel measurements.
    /// </summary>
    public class Dixon6MeasurementSubpartViewModel : MeasurementSubpartViewModel
    {
        public Dixon6MeasurementSubpartViewModel(ISensorInputExt feeder, AbstractAnalysisViewModel analysisViewModel, IMeasurementParent parentViewModel)
            : base(feeder, analysisViewModel, parentViewModel)
        {
        }

        protected override AnalysisUnitHelper AnalysisUnitHelper => Dixon6AnalysisUnitHelper.Instance;

        protected override void InitBandValueBlockDataSources()
        {
            // Block 34 of the channel holds the band results; bands 1 to 8 are _BandValues[0] to [7].
            BlockAddress ba_AnalysisBand = new BlockAddress(BlockAddress.COMPONENT_ANALYSIS_STATUS, ChannelNumber, 0);
            _band1BlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<AnalysisBandOrderStatus, float>(ba_AnalysisBand, blk => blk._BandValues[0]);
            _band2BlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<AnalysisBandOrderStatus, float>(ba_AnalysisBand, blk => blk._BandValues[1]);
            _band3BlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<AnalysisBandOrderStatus, float>(ba_AnalysisBand, blk => blk._BandValues[2]);
            _band4BlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<AnalysisBandOrderStatus, float>(ba_AnalysisBand, blk => blk._BandValues[3]);
            _band5BlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<AnalysisBandOrderStatus, float>(ba_AnalysisBand, blk => blk._BandValues[4]);
            _band6BlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<AnalysisBandOrderStatus, float>(ba_AnalysisBand, blk => blk._BandValues[5]);
            _band7BlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<AnalysisBandOrderStatus, float>(ba_AnalysisBand, blk => blk._BandValues[6]);
            _band8BlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<AnalysisBandOrderStatus, float>(ba_AnalysisBand, blk => blk._BandValues[7]);
        }
    }
}
