/*
 * Two digital-output subpart view models. The first writes OPC metadata for eight interval bands
 * into a BSON document under a path taken from the feeder. ApplyOPCMetaDataToContainer calls
 * WriteAlarmInformation once for each of bands 1 to 8. Each band gets either live data sources
 * from the monitoring blocks or constant disabled values. The method then adds a combined alert
 * and danger entry backed by the two OR logic blocks. The second class changes only where the
 * operation-mode simulation value is read from.
 */
using DravaRia.AtgCommunication;
using PelraVia;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using BsonParser;
using DixonProfileModule.Common;
using DixonProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.DigitalOutputSubparts;
using System;
using WendyProfileModule.Interfaces;

namespace ElroNor.Profile.DigitalOutputSubparts
{
    /// <summary>
    /// Unlike the plain interval-band model, each band is enabled separately, so used bands get
    /// data sources while unused ones get constants in the same pass.
    /// </summary>
    public class Dixon6EnergyInBandByOrdersLimitsDigitalOutputSubpartViewModel : EnergyInBandByOrdersLimitsDigitalOutputSubpartViewModel
    {
        /// <summary>
        /// Passes every argument to the base class and adds no state of its own.
        /// </summary>
        public Dixon6EnergyInBandByOrdersLimitsDigitalOutputSubpartViewModel(IMeasurement feeder, IOutputSettings[] configs, int number) : base(feeder, configs, number)
        {
        }
        /// <summary>
        /// A new array is built on each access, so callers may modify the returned array without
        /// affecting later reads.
        /// </summary>
        public override string[] DisplayNameLblParts => new string[] { "lblIntervalBandByOrdersAnalysis" };
        public override string[] LocalizationLabels => new string[] { "lblIntervalBandByOrdersAnalysis", "lblIntervalBandByOrders" };

        /// <summary>
        /// The cast throws InvalidCastException if the feeder does not implement IAnalysisGap.
        /// Every key written below starts with the feeder's gap path plus ".Analysis".
        /// </summary>
        protected override void ApplyOPCMetaDataToContainer(BsonDocument bson,
                                                            Monitoring[] monitoringBlks, LogicBlock alertOr, LogicBlock dangerOr)
        {
            // return prefix path for bandAndEnvelopeLimits
            // interval band measurement
            string pathPrefix = ((IAnalysisGap)feeder).MetaDataDataPathAnalysisGap + ".Analysis";
            // Bands are written before the null check so that, with no monitoring blocks, each
            // band still gets its disabled constants.
            WriteAlarmInformation(bson, pathPrefix, monitoringBlks, Band1Used, 1);
            // Each call reads its own BandNUsed flag, so enabling bands 1 and 3 only gives data
            // sources to those two and constants to the other six.
            WriteAlarmInformation(bson, pathPrefix, monitoringBlks, Band2Used, 2);
            WriteAlarmInformation(bson, pathPrefix, monitoringBlks, Band3Used, 3);
            WriteAlarmInformation(bson, pathPrefix, monitoringBlks, Band4Used, 4);
            WriteAlarmInformation(bson, pathPrefix, monitoringBlks, Band5Used, 5);
            WriteAlarmInformation(bson, pathPrefix, monitoringBlks, Band6Used, 6);
            WriteAlarmInformation(bson, pathPrefix, monitoringBlks, Band7Used, 7);
            WriteAlarmInformation(bson, pathPrefix, monitoringBlks, Band8Used, 8);
            // With no monitoring blocks the combined alert and danger entries are left out, since
            // the OR blocks have no source to point at.
            if (monitoringBlks == null)
            {
                // AlarmEnabled is false here even when some BandNUsed flags are true, because no
                // block exists to back them.
                bson.SetElement(pathPrefix + ".AlarmEnabled.C", false);
                return;
            }
            // AlarmEnabled is set true whenever blocks exist, even if every BandNUsed flag is
            // false.
            bson.SetElement(pathPrefix + ".AlarmEnabled.C", true);
            // Only outputs 1 and 2 carry a combined alarm; other numbers get per-band entries
            // only.
            switch (Number)
            {
                // Output 1 points its combined alert at the result of alertOr and its combined
                // danger at the result of dangerOr. Both use the channel 1 event constants.
                case 1:
                    bson.SetElement(pathPrefix + ".IntervalBandCombined.AlertState.DS",
                                    LogicBlockDataSourceHelper.CreateLogicResultBDS(alertOr.Index));
                    // The event id is looked up from the channel constant through GetIDEventID
                    // rather than written directly.
                    bson.SetElement(pathPrefix + ".IntervalBandCombined.AlertState.EVT",
                                    WendyProfileModule.Common.EventIdHelper.GetIDEventID(
                                        WendyProfileModule.Common.EventIdHelper.BAND_WARNING_CH1
                                    ));
                    bson.SetElement(pathPrefix + ".IntervalBandCombined.AlertState.IV", true);
                    bson.SetElement(pathPrefix + ".IntervalBandCombined.DangerState.DS",
                                    LogicBlockDataSourceHelper.CreateLogicResultBDS(dangerOr.Index));
                    bson.SetElement(pathPrefix + ".IntervalBandCombined.DangerState.EVT",
                                    WendyProfileModule.Common.EventIdHelper.GetIDEventID(
                                        WendyProfileModule.Common.EventIdHelper.BAND_DANGER_CH1
                                        ));
                    bson.SetElement(pathPrefix + ".IntervalBandCombined.DangerState.IV", true);
                    // IDA is written only for the danger state. The alert state gets IV but no
                    // IDA.
                    bson.SetElement(pathPrefix + ".IntervalBandCombined.DangerState.IDA", true);
                    break;

                // Mirrors case 1 with the same OR blocks; only the event constants change to the
                // channel 2 ones.
                case 2:
                    bson.SetElement(pathPrefix + ".IntervalBandCombined.AlertState.DS",
                                    LogicBlockDataSourceHelper.CreateLogicResultBDS(alertOr.Index));
                    bson.SetElement(pathPrefix + ".IntervalBandCombined.AlertState.EVT",
                                    WendyProfileModule.Common.EventIdHelper.GetIDEventID(
                                        WendyProfileModule.Common.EventIdHelper.BAND_WARNING_CH2
                                        ));
                    bson.SetElement(pathPrefix + ".IntervalBandCombined.AlertState.IV", true);
                    bson.SetElement(pathPrefix + ".IntervalBandCombined.DangerState.DS",
                                    LogicBlockDataSourceHelper.CreateLogicResultBDS(dangerOr.Index));
                    bson.SetElement(pathPrefix + ".IntervalBandCombined.DangerState.EVT",
                                    WendyProfileModule.Common.EventIdHelper.GetIDEventID(
                                        WendyProfileModule.Common.EventIdHelper.BAND_DANGER_CH2
                                        ));
                    bson.SetElement(pathPrefix + ".IntervalBandCombined.DangerState.IV", true);
                    bson.SetElement(pathPrefix + ".IntervalBandCombined.DangerState.IDA", true);
                    break;
            }
        }

        /// <summary>
        /// Bands are numbered from 1; band 1 uses block 0 for alert and block 8 for danger, and
        /// band 8 uses blocks 7 and 15.
        /// </summary>
        protected override void WriteAlarmInformation(BsonDocument bson, string pathPrefix, Monitoring[] monitoringBlks, bool bandEnabled, int band)
        {
            // For band 3 and prefix P, this yields "P.IntervalBand3.", and every key for that band
            // is appended to it.
            string intervallPath = pathPrefix + ".IntervalBand" + band.ToString() + ".";

            // A disabled band falls through to the constant values even when blocks exist, so its
            // metadata never points at an unused block.
            if (bandEnabled && monitoringBlks != null)
            {
                // Band 5 gives alert index 4 and danger index 12. Band 8 reaches index 15, so the
                // array needs at least 16 entries when band 8 is enabled.
                int alertBlkIdx = band - 1;
                int dangerBlkIdx = 8 + band - 1;

                // State entries use the block's Index to read its NOK result. Limit entries use
                // the block's Address to read the threshold's upper limit as a float.
                bson.SetElement(intervallPath + "AlertState.DS",
                                MonitoringBlockDataSourceHelper.CreateMonitoringNokBDS(monitoringBlks[alertBlkIdx].Index));
                bson.SetElement(intervallPath + "AlertLimit.DS",
                                BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringBlks[alertBlkIdx].Address,
                                                                                                    blk => blk._Threshold._UpperLimitValue));
                // Alert and danger limits share one unit, converted from the feeder's
                // EnergyInBandByOrdersUnitId by _i18nManager.
                bson.SetElement(intervallPath + "AlertLimit.U", _i18nManager.GetUnitId(feeder.EnergyInBandByOrdersUnitId));
                bson.SetElement(intervallPath + "DangerState.DS",
                                MonitoringBlockDataSourceHelper.CreateMonitoringNokBDS(monitoringBlks[dangerBlkIdx].Index));
                bson.SetElement(intervallPath + "DangerLimit.DS",
                                BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringBlks[dangerBlkIdx].Address,
                                                                                                    blk => blk._Threshold._UpperLimitValue));
                bson.SetElement(intervallPath + "DangerLimit.U", _i18nManager.GetUnitId(feeder.EnergyInBandByOrdersUnitId));
                // An enabled band therefore carries only DS keys for its states and limits, and
                // never the C keys written below.
                return;
            }
            // A disabled band gets false states and 0 limits. The unit keys are still written, so
            // each band path has the same set of limit and unit entries as an enabled one.
            bson.SetElement(intervallPath + "AlertState.C", false);
            bson.SetElement(intervallPath + "AlertLimit.C", 0f);
            bson.SetElement(intervallPath + "AlertLimit.U", _i18nManager.GetUnitId(feeder.EnergyInBandByOrdersUnitId));
            bson.SetElement(intervallPath + "DangerState.C", false);
            bson.SetElement(intervallPath + "DangerLimit.C", 0f);
            bson.SetElement(intervallPath + "DangerLimit.U", _i18nManager.GetUnitId(feeder.EnergyInBandByOrdersUnitId));
        }
    }
    /// <summary>
    /// Multi-threshold output that reads the operation-mode simulation value from slot 30 of the
    /// simulation status block.
    /// </summary>
    public class Dixon6MultiThresholdDigitalOutputSubpartViewModel : MultiThresholdDigitalOutputSubpartViewModel
    {
        /// <summary>
        /// The digital input feeder and basic operation-mode settings are passed straight to the
        /// base class.
        /// </summary>
        public Dixon6MultiThresholdDigitalOutputSubpartViewModel(IMeasurement feeder, IOutputSettings[] configs, int number, AbstractDigitalInViewModel _digitalInputFeeder, IBasicOperationModeSettings _basicFeeder)
            : base(feeder, configs, number, _digitalInputFeeder, _basicFeeder)
        {
        }
        protected override BlockDataSource GetOperationModeSimulationBDS()
        {
            // The value is read as a float from the block at ba_SimState. Moving to another slot
            // only needs the index in the lambda changed.
            return BlockDataSourceHelper.CreateBlockDataSource<SimulationStatusExt, float>(
                                  ba_SimState, blk => blk._Value[30]);
        }
    }
}
