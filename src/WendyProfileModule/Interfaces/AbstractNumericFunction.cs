/*
 * Adds UI status metadata for numeric functions. WriteStatusMetaData reads the container's status
 * BSON document, writes one linear-gauge widget entry for the given output gauge, and stores the
 * document back in the container. SetUpperThreshold and SetLowerThreshold add the alarm sections,
 * gated by LimitB_Active and LimitA_Active. The threshold and hysteresis data sources they create
 * are also kept in protected fields. For a source that is not a NumericScalarSource, the casts to
 * that type yield null.
 */
using DravaRia;
using DravaRia.AtgCommunication;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using BsonParser;
using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using GenericUIModule;
using WidgetDescription = GenericUIModule.WidgetDescription;
using System;

namespace WendyProfileModule.Interfaces
{
    public abstract class AbstractNumericFunction : AbstractFunction
    {
        protected Ii18nManager i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();

        /// <summary>
        /// Set during each WriteStatusMetaData call; they stay null for a limit that is inactive.
        /// </summary>
        protected BlockDataSource alertAlarmBDSUpper;
        protected BlockDataSource alertHysteresisBDSUpper;
        protected BlockDataSource alertAlarmBDSLower;
        protected BlockDataSource alertHysteresisBDSLower;
        /// <summary>
        /// A fixed status block address used by every state and latch data source this class
        /// creates.
        /// </summary>
        protected BlockAddress ba_SystemState = new BlockAddress(25, 1, 0);

        public AbstractNumericFunction(string name, string moduleKey, string displayNameId, string descriptionId, ushort funcId)
            : base(name,moduleKey,displayNameId,descriptionId,funcId)
        {
        }

        public override void WriteStatusMetaData(AtgContainer configContainer, IScalarMeasurement scalarMeasurement, AbstractScalarSource scalarSource, byte chNumber, byte gaugeNumber, BlockAddress _ba_Monitoring)
        {
            var bson = ProfileHelper.GetStatusMetaData(configContainer);
            // The widget name is built from the source name, the gauge type and "DO" plus the
            // gauge number; gauge 3 gives a name built with "DO3".
            var pathPrefix =
                scalarMeasurement.MetaDataGuiPath +
                ".Widgets." +
                WidgetDescription.UIMetaDataPaths.GetWidgetName(scalarSource.Name, "LinGauge", "DO" + gaugeNumber);

            bson.SetElement(pathPrefix + ".UIType.Name.C", "LinGauge");
            bson.SetElement(pathPrefix + ".UIType.Version.C", 1);
            bson.SetElement(pathPrefix + ".UIPriority.C", 1);
            // Orders widgets by gauge number: gauge 3 gets 103.
            bson.SetElement(pathPrefix + ".UIOrder.C", 100 + gaugeNumber);

            bson.SetElement(pathPrefix + ".Name.TT", scalarSource.DisplayNameStringId);
            bson.SetElement(pathPrefix + ".SrcName.TT", "lblDout_X");
            // Provides the gauge number as the text parameter for the "lblDout_X" source name.
            bson.SetElement(pathPrefix + ".SrcName.TTP0", gaugeNumber.ToString());
            // Upper and lower are handled independently, so a function may publish both alarm
            // sections, either one, or neither.
            SetUpperThreshold(_ba_Monitoring,bson, pathPrefix, scalarSource, out alertAlarmBDSUpper, out alertHysteresisBDSUpper);
            SetLowerThreshold(_ba_Monitoring, bson, pathPrefix, scalarSource, out alertAlarmBDSLower, out alertHysteresisBDSLower);


            // Assumes the source is numeric, as the threshold methods also do.
            NumericScalarSource numScalarSource = (scalarSource as NumericScalarSource);
            bson.SetElement(pathPrefix + ".MeasRangeMax.C", numScalarSource.RangeMax);
            bson.SetElement(pathPrefix + ".MeasRangeMin.C", numScalarSource.RangeMin);
            bson.SetElement(pathPrefix + ".Value.DS", numScalarSource.ValueSource);
            bson.SetElement(pathPrefix + ".Value.S", (float)numScalarSource.Scale);
            bson.SetElement(pathPrefix + ".Unit.C", scalarSource.UnitId);
            bson.SetElement(pathPrefix + ".COK.DS", scalarMeasurement.MeasurementNotOkBlockDataSource);

            // Saving the document back into the container comes last, after every element has been
            // set.
            ProfileHelper.SetStatusMetaData(configContainer, bson);
            
        }

        /// <summary>
        /// Publishes the danger-alarm section only when LimitB_Active is true; otherwise both out
        /// values are null and nothing is written.
        /// </summary>
        protected virtual void SetUpperThreshold(
            BlockAddress ba_Monitoring,
            BsonDocument bson, 
            string pathPrefix, 
            AbstractScalarSource scalarSource, 
            out BlockDataSource alertAlarmBDSUpper, 
            out BlockDataSource alertHysteresisBDSUpper)
        {
            alertAlarmBDSUpper = null;
            alertHysteresisBDSUpper = null;
            MonitorStateConst monitorStateConst = new MonitorStateConst();

            var pathPrefixDanger = ".DangerAlarm";

            if (LimitB_Active)
            {
                // State and latch read the same monitoring status word, at position Index - 1, so
                // a monitoring block with Index 1 maps to element 0; they differ only in the
                // status constant they pass.
                var stateBDS = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, UInt16>(
                    ba_SystemState,
                    blk => blk._MonitoringStatus[ba_Monitoring.Index - 1],
                    2,
                    monitorStateConst.STATUS_MON_IS_NOK);
                var latchedBDS = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, UInt16>(
                    ba_SystemState,
                    blk => blk._MonitoringStatus[ba_Monitoring.Index - 1],
                    2,
                    monitorStateConst.STATUS_MON_LATCH_ACTIVE);
                // The threshold and hysteresis values come from the monitoring block itself, and
                // both use the source's scale so that the raw integers can be shown in measurement
                // units.
                alertAlarmBDSUpper = BlockDataSourceHelper.CreateBlockDataSource<MonitoringInteger, int>(ba_Monitoring, blk => blk._Threshold._UpperLimitValue);
                alertHysteresisBDSUpper = BlockDataSourceHelper.CreateBlockDataSource<MonitoringInteger, int>(ba_Monitoring, blk => blk._Threshold._UpperHysteresisValue);

                bson.SetElement(pathPrefix + pathPrefixDanger + ".State.DS", stateBDS);
                bson.SetElement(pathPrefix + pathPrefixDanger + ".Latched.DS", latchedBDS);
                bson.SetElement(pathPrefix + pathPrefixDanger + ".Threshold.DS", alertAlarmBDSUpper);
                bson.SetElement(pathPrefix + pathPrefixDanger + ".Threshold.S", (float)(scalarSource as NumericScalarSource).Scale);
                bson.SetElement(pathPrefix + pathPrefixDanger + ".Hysteresis.DS", alertHysteresisBDSUpper);
                bson.SetElement(pathPrefix + pathPrefixDanger + ".Hysteresis.S", (float)(scalarSource as NumericScalarSource).Scale);
            }

        }

        /// <summary>
        /// The counterpart of SetUpperThreshold: it is gated by LimitA_Active, reads the lower
        /// limit and hysteresis fields, and writes under ".AlertAlarm".
        /// </summary>
        protected virtual void SetLowerThreshold(
            BlockAddress ba_Monitoring,
            BsonDocument bson,
            string pathPrefix,
            AbstractScalarSource scalarSource,
            out BlockDataSource alertAlarmBDSLower,
            out BlockDataSource alertHysteresisBDSLower)
        {
            alertAlarmBDSLower = null;
            alertHysteresisBDSLower = null;
            MonitorStateConst monitorStateConst = new MonitorStateConst();


            var pathPrefixAlertDanger = ".AlertAlarm";

            if (LimitA_Active)
            {
                // Uses the same status-word lookup as the upper threshold, so both alarm sections
                // show the same state and latch flags.
                var stateBDS = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, UInt16>(
                    ba_SystemState,
                    blk => blk._MonitoringStatus[ba_Monitoring.Index - 1],
                    2,
                    monitorStateConst.STATUS_MON_IS_NOK);
                var latchedBDS = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, UInt16>(
                    ba_SystemState,
                    blk => blk._MonitoringStatus[ba_Monitoring.Index - 1],
                    2,
                    monitorStateConst.STATUS_MON_LATCH_ACTIVE);

                alertAlarmBDSLower = BlockDataSourceHelper.CreateBlockDataSource<MonitoringInteger, int>(ba_Monitoring, blk => blk._Threshold._LowerLimitValue);
                alertHysteresisBDSLower = BlockDataSourceHelper.CreateBlockDataSource<MonitoringInteger, int>(ba_Monitoring, blk => blk._Threshold._LowerHysteresisValue);

                bson.SetElement(pathPrefix + pathPrefixAlertDanger + ".State.DS", stateBDS);
                bson.SetElement(pathPrefix + pathPrefixAlertDanger + ".Latched.DS", latchedBDS);
                bson.SetElement(pathPrefix + pathPrefixAlertDanger + ".Threshold.DS", alertAlarmBDSLower);
                bson.SetElement(pathPrefix + pathPrefixAlertDanger + ".Threshold.S", (float)(scalarSource as NumericScalarSource).Scale);
                bson.SetElement(pathPrefix + pathPrefixAlertDanger + ".Hysteresis.DS", alertHysteresisBDSLower);
                bson.SetElement(pathPrefix + pathPrefixAlertDanger + ".Hysteresis.S", (float)(scalarSource as NumericScalarSource).Scale);
            }

        }
    }
}
