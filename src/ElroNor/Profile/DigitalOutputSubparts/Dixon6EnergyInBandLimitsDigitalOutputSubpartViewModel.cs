/*
 * Writes the OPC metadata for interval band analysis into a BSON document, under a path prefix
 * taken from the feeder's IAnalysisGap analysis path. When monitoring blocks are supplied, alarms
 * are enabled and each of eight bands gets data sources for its alert and danger state and limit,
 * read from the monitoring blocks. A combined alert and danger state is also bound to the two OR
 * logic blocks, with event IDs picked by the subpart's Number. When no monitoring blocks are
 * supplied, alarms are disabled and each band gets constant false states and zero limits. In both
 * cases the band limits carry the feeder's energy-in-band unit.
 */
using DravaRia.AtgCommunication;
using PelraVia;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using BsonParser;
using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using DixonProfileModule.Common;
using DixonProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon.DigitalOutputSubparts;
using WendyProfileModule.Interfaces;

namespace ElroNor.Profile.DigitalOutputSubparts
{
	public class Dixon6EnergyInBandLimitsDigitalOutputSubpartViewModel : EnergyInBandLimitsDigitalOutputSubpartViewModel
	{
		public Dixon6EnergyInBandLimitsDigitalOutputSubpartViewModel(IMeasurement feeder, IOutputSettings[] configs, int number) : base(feeder, configs, number)
		{
		}

		public override string[] DisplayNameLblParts => new string[] { "lblIntervalBandAnalysis" };
		public override string[] LocalizationLabels => new string[] { "lblIntervalBandAnalysis", "lblIntervalBand", "lblIntervalBandLimits", "lblIntervalBandAnalysis" };

		/// <summary>
		/// The cast of feeder to IAnalysisGap throws InvalidCastException if the feeder does not
		/// implement it. This happens before either branch runs.
		/// </summary>
		protected override void ApplyOPCMetaDataToContainer(BsonDocument bson,
															Monitoring[] monitoringBlks, LogicBlock alertOr, LogicBlock dangerOr)
		{
			// return prefix path for bandAndEnvelopeLimits
			// interval band measurement
			string pathPrefix = ((IAnalysisGap)feeder).MetaDataDataPathAnalysisGap + ".Analysis";
			// The unit ID for every limit is looked up through this manager from
			// feeder.EnergyInBandUnitId.
			Ii18nManager i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();

			if (monitoringBlks is not null)
			{
				bson.SetElement(pathPrefix + ".AlarmEnabled.C", true);

				// monitoringBlks holds the alert blocks at indices 0 to 7 and the danger blocks at
				// 8 to 15, so it needs at least 16 entries. For example, i = 2 writes
				// ".IntervalBand3." using alert block 2 and danger block 10.
				const int maxBands = 8;
				for (int i = 0; i < maxBands; i++)
				{
					string intervallPath = pathPrefix + ".IntervalBand" + (i + 1).ToString() + ".";
					int alertBlkIdx = 0 + i;
					int dangerBlkIdx = maxBands + i;

					// Each state is the NOK result of the block at its Index, and each limit is
					// the block's threshold upper limit value read at its Address.
					bson.SetElement(intervallPath + "AlertState.DS",
									MonitoringBlockDataSourceHelper.CreateMonitoringNokBDS(monitoringBlks[alertBlkIdx].Index));
					bson.SetElement(intervallPath + "AlertLimit.DS",
									BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringBlks[alertBlkIdx].Address,
																										blk => blk._Threshold._UpperLimitValue));
					bson.SetElement(intervallPath + "AlertLimit.U", i18nManager.GetUnitId(feeder.EnergyInBandUnitId));
					bson.SetElement(intervallPath + "DangerState.DS",
									MonitoringBlockDataSourceHelper.CreateMonitoringNokBDS(monitoringBlks[dangerBlkIdx].Index));
					bson.SetElement(intervallPath + "DangerLimit.DS",
									BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringBlks[dangerBlkIdx].Address,
																										blk => blk._Threshold._UpperLimitValue));
					bson.SetElement(intervallPath + "DangerLimit.U", i18nManager.GetUnitId(feeder.EnergyInBandUnitId));
				}
				// Only Number 1 or 2 writes the combined entries. The two cases differ only in
				// their channel 1 or channel 2 event IDs. IV is set on both states, but IDA only
				// on the danger state. Any other Number leaves the combined entries unwritten.
				switch (Number)
				{
					case 1:
						bson.SetElement(pathPrefix + ".IntervalBandCombined.AlertState.DS",
										LogicBlockDataSourceHelper.CreateLogicResultBDS(alertOr.Index));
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
						bson.SetElement(pathPrefix + ".IntervalBandCombined.DangerState.IDA", true);
						break;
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
				// Returning here keeps the disabled writes below from overwriting the entries just
				// set.
				return;
			}

			// In this branch alertOr and dangerOr are not used. The bands get constant ".C" values
			// instead of ".DS" data sources, but their units are still written.
			bson.SetElement(pathPrefix + ".AlarmEnabled.C", false);
			for (int i = 0; i < 8; i++)
			{
				string intervallPath = pathPrefix + ".IntervalBand" + (i + 1).ToString() + ".";
				bson.SetElement(intervallPath + "AlertState.C", false);
				bson.SetElement(intervallPath + "AlertLimit.C", 0f);
				bson.SetElement(intervallPath + "AlertLimit.U", i18nManager.GetUnitId(feeder.EnergyInBandUnitId));
				bson.SetElement(intervallPath + "DangerState.C", false);
				bson.SetElement(intervallPath + "DangerLimit.C", 0f);
				bson.SetElement(intervallPath + "DangerLimit.U", i18nManager.GetUnitId(feeder.EnergyInBandUnitId));
			}
		}
	}
}
