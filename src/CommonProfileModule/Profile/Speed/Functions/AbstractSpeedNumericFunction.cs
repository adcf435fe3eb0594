/*
 * Builds status-page UI metadata for a speed numeric function and exposes two small lookup tables
 * keyed by a number from 1 to 4. Both writer methods follow the same pattern: read the status BSON
 * document from the configuration container, add widget entries, then write it back.
 * WriteLimitSuppression adds an LED flag bound to one monitor's suppression state.
 * WriteStatusMetaData adds a linear gauge whose positive and negative alarm sections appear only
 * when the inherited LimitB_Active and LimitA_Active flags are set.
 */
using DravaRia.AtgCommunication;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using BsonParser;
using GenericUIModule.WidgetDescription;
using System;
using WendyProfileModule;
using WendyProfileModule.Interfaces;
using UIMetaDataPaths = GenericUIModule.WidgetDescription.UIMetaDataPaths;

namespace CommonProfileModule.Profile.Speed.Functions
{
    public abstract class AbstractSpeedNumericFunction : AbstractNumericFunction
    {
        public AbstractSpeedNumericFunction(String name, String moduleKey, String displayNameId, String descriptionId, UInt16 funcId)
                : base(name, moduleKey, displayNameId, descriptionId, funcId) 
        {
        }

        /// <summary>
        /// Adds an LED flag under the measurement's limit-flags widget that lights blue while the
        /// given monitor's suppression is active and shows gray otherwise.
        /// </summary>
        public void WriteLimitSuppression(AtgContainer configContainer, IScalarMeasurement scalarMeasurement, AbstractScalarSource scalarSource, MonitoringInteger monitor)
        {
            MonitorStateConst const_Monitor_State = new MonitorStateConst();
            // Same status block address that WriteStatusMetaData uses, so the LED and the gauge
            // read the same SystemStatus block.
            BlockAddress _ba_Status = new BlockAddress(25, 1, 0);

            BsonDocument statusMetaData = ProfileHelper.GetStatusMetaData(configContainer);

            #region LED Widget for Suppression on Status-Page

            String widgetBasePath_LED = UIMetaDataPaths.LimitFlagsWidgetPath(scalarMeasurement.MetaDataGuiPath, "1");
            UIMetaDataFlagsWidgetPaths.SetUiWidget(statusMetaData, widgetBasePath_LED, 1, GuiWidgetOrder.LIMIT, "lblLimitLevel");
            // The element index is one-based: a monitor Index of 1 selects _MonitoringStatus[0],
            // and an Index of 0 would give -1, outside the array. The last argument selects the
            // suppression-active state constant.
            BlockDataSource blockDataSource_Of_Limit_Suppression = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, UInt16>
                                            (
                                                _ba_Status,
                                                blk => blk._MonitoringStatus[monitor.Index - 1],
                                                (UInt16)2,
                                                const_Monitor_State._STATUS_MON_SUPPR_ACTIVE
                                            );
            // The source name is appended straight after "LimitSuppression" with no dot, so a
            // source named "S1" yields "...Flags.LimitSuppressionS1." as the prefix for the keys
            // below.
            String strMetaDataAlarmStateBasePath_LED = widgetBasePath_LED + ".Flags.LimitSuppression" + scalarSource.Name + ".";
            statusMetaData.SetElement(String.Concat(strMetaDataAlarmStateBasePath_LED, "Name.TT"), "lblSuppression");
            statusMetaData.SetElement(String.Concat(strMetaDataAlarmStateBasePath_LED, "TrueColor.C"), "Blue");
            statusMetaData.SetElement(String.Concat(strMetaDataAlarmStateBasePath_LED, "FalseColor.C"), "Gray");
            // The LED state is bound to the block data source rather than a constant, so it
            // follows the live status value.
            statusMetaData.SetElement(String.Concat(strMetaDataAlarmStateBasePath_LED, "State.DS"), blockDataSource_Of_Limit_Suppression);
            statusMetaData.SetElement(String.Concat(strMetaDataAlarmStateBasePath_LED, "UIOrder.C"), 30);
            #endregion LED Widget for Suppression on Status-Page

            // Writes the edited document back into the container once all entries are in place, so
            // this must remain the last step.
            ProfileHelper.SetStatusMetaData(configContainer, statusMetaData);
        }

        /// <summary>
        /// Adds one static linear gauge for the scalar source. The scalar source must be a
        /// NumericScalarSource, since the unconditional casts below throw InvalidCastException
        /// otherwise.
        /// </summary>
        public override void
                WriteStatusMetaData(
                                        AtgContainer configContainer,
                                        IScalarMeasurement scalarMeasurement,
                                        AbstractScalarSource scalarSource,
                                        Byte chNumber,
                                        Byte gaugeNumber,
                                        BlockAddress _ba_Monitoring
                                   )
        {
            BsonDocument statusMetaData = ProfileHelper.GetStatusMetaData(configContainer);

            BlockAddress _ba_Status = new BlockAddress(25, 1, 0);

            BlockDataSource Val_NOK1 = null;
            BlockDataSource Val_NOK2 = null;

            MonitorStateConst const_Monitor_State = new MonitorStateConst();

            // Alias of _ba_Status; both status sources below are read from this address.
            BlockAddress _baStatus = _ba_Status;

            // Val_NOK1 is the monitor's not-OK state and Val_NOK2 its latch-active state. Both use
            // the same one-based index into _MonitoringStatus as WriteLimitSuppression, here taken
            // from _ba_Monitoring.Index.
            Val_NOK1 = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, UInt16>
                                            (
                                                _baStatus,
                                                blk => blk._MonitoringStatus[_ba_Monitoring.Index - 1],
                                                (UInt16)2,
                                                const_Monitor_State.STATUS_MON_IS_NOK
                                            );
            
            Val_NOK2 = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, UInt16>
                                            (
                                                _baStatus,
                                                blk => blk._MonitoringStatus[_ba_Monitoring.Index - 1],
                                                (UInt16)2,
                                                const_Monitor_State.STATUS_MON_LATCH_ACTIVE
                                            );
            

            // These stay null unless the matching limit flag is set; they are only written inside
            // the same flag checks below, so no null source reaches the document.
            BlockDataSource Limit_V = null;
            BlockDataSource Limit_Hyst = null;
            BlockDataSource Limit_V_MIN = null;
            BlockDataSource Limit_Hyst_MIN = null;

            // LimitB_Active enables the upper (positive) limit, read from the threshold's upper
            // limit and upper hysteresis fields of the MonitoringInteger block.
            if (LimitB_Active)
            {
                #region Pos Limit MAX
                Limit_V = BlockDataSourceHelper.CreateBlockDataSource<MonitoringInteger, Int32>(
                                                                                                    _ba_Monitoring,
                                                                                                    blk => blk._Threshold._UpperLimitValue
                                                                                                   );
                Limit_Hyst = BlockDataSourceHelper.CreateBlockDataSource<MonitoringInteger, Int32>(
                                                                                                    _ba_Monitoring,
                                                                                                    blk => blk._Threshold._UpperHysteresisValue
                                                                                                  );
                #endregion
            }
            // LimitA_Active enables the lower (negative) limit, read from the threshold's lower
            // limit and lower hysteresis fields.
            if (LimitA_Active)
            {
                #region Neg Limit MIN
                Limit_V_MIN = BlockDataSourceHelper.CreateBlockDataSource<MonitoringInteger, Int32>(
                                                                                                    _ba_Monitoring,
                                                                                                    blk => blk._Threshold._LowerLimitValue
                                                                                                   );
                Limit_Hyst_MIN = BlockDataSourceHelper.CreateBlockDataSource<MonitoringInteger, Int32>(
                                                                                                        _ba_Monitoring,
                                                                                                        blk => blk._Threshold._LowerHysteresisValue
                                                                                                      );
                #endregion
            }

            string widgetGuiPath = scalarMeasurement.MetaDataGuiPath + ".Widgets";
            string widgetname = String.Empty;
            // The widget name combines the source name, the widget type and "DO" plus the gauge
            // number. For example, gauge 3 gives the suffix "DO3", so each gauge number gets its
            // own widget entry.
            widgetname = widgetGuiPath + "." + UIMetaDataPaths.GetWidgetName(scalarSource.Name, "LinGaugeStatic", "DO" + gaugeNumber.ToString());

            statusMetaData.SetElement(widgetname + ".UIType.Name.C", "LinGaugeStatic");
            statusMetaData.SetElement(widgetname + ".UIType.Version.C", 1);
            statusMetaData.SetElement(widgetname + ".UIPriority.C", 1);
            // Gauges are ordered by number after a base of 100, e.g. gauge 3 gets order 103.
            statusMetaData.SetElement(widgetname + ".UIOrder.C", 100 + gaugeNumber);

            statusMetaData.SetElement(widgetname + ".Name.TT", scalarSource.DisplayNameStringId);
            statusMetaData.SetElement(widgetname + ".SrcName.TT", "lblDout_X");
            // Supplies the gauge number as the first parameter of the "lblDout_X" text.
            statusMetaData.SetElement(widgetname + ".SrcName.TTP0", gaugeNumber.ToString());
            if (LimitB_Active)
            {
                // Both alarm sections share the same not-OK and latch sources, so positive and
                // negative alarms show one common monitor state.
                statusMetaData.SetElement(widgetname + ".PosDangerAlarm.State.DS", Val_NOK1);
                statusMetaData.SetElement(widgetname + ".PosDangerAlarm.Latched.DS", Val_NOK2);
                statusMetaData.SetElement(widgetname + ".PosDangerAlarm.Threshold.DS", Limit_V);
                // Threshold and hysteresis use the source's Scale, converted to float, as the
                // display scale.
                statusMetaData.SetElement( widgetname + ".PosDangerAlarm.Threshold.S", (float)((NumericScalarSource)scalarSource).Scale);
                statusMetaData.SetElement(widgetname + ".PosDangerAlarm.Hysteresis.DS", Limit_Hyst);
                statusMetaData.SetElement(widgetname + ".PosDangerAlarm.Hysteresis.S", (float)((NumericScalarSource)scalarSource).Scale);
            }

            if (LimitA_Active)
            {
                // Same layout as the positive section, but bound to the lower limit and hysteresis
                // sources.
                statusMetaData.SetElement(widgetname + ".NegDangerAlarm.State.DS", Val_NOK1);
                statusMetaData.SetElement(widgetname + ".NegDangerAlarm.Latched.DS", Val_NOK2);
                statusMetaData.SetElement(widgetname + ".NegDangerAlarm.Threshold.DS", Limit_V_MIN);
                statusMetaData.SetElement(widgetname + ".NegDangerAlarm.Threshold.S", (float)((NumericScalarSource)scalarSource).Scale);
                statusMetaData.SetElement(widgetname + ".NegDangerAlarm.Hysteresis.DS", Limit_Hyst_MIN);
                statusMetaData.SetElement(widgetname + ".NegDangerAlarm.Hysteresis.S", (float)((NumericScalarSource)scalarSource).Scale);
            }               

            // The measuring range comes from the numeric source, and RangeMin also serves as the
            // gauge start value below.
            statusMetaData.SetElement(widgetname + ".MeasRangeMax.C", ((NumericScalarSource)scalarSource).RangeMax);
            statusMetaData.SetElement(widgetname + ".MeasRangeMin.C", ((NumericScalarSource)scalarSource).RangeMin);

            statusMetaData.SetElement(widgetname + ".Value.DS", ((NumericScalarSource)scalarSource).ValueSource);
            statusMetaData.SetElement(widgetname + ".StartValue.C", ((NumericScalarSource)scalarSource).RangeMin);
            statusMetaData.SetElement(widgetname + ".Value.S",(float)((NumericScalarSource)scalarSource).Scale);
            statusMetaData.SetElement(widgetname + ".Unit.C", scalarSource.UnitId);

            // The COK entry is bound to the measurement's not-OK data source, which requires
            // scalarMeasurement to also implement IMeasurement.
            statusMetaData.SetElement(widgetname + ".COK.DS", ((IMeasurement)scalarMeasurement).MeasurementNotOkBlockDataSource);
            
            
            // Persists the gauge and alarm entries; as in WriteLimitSuppression, this must follow
            // all SetElement calls.
            ProfileHelper.SetStatusMetaData(configContainer, statusMetaData);
        }

        /// <summary>
        /// Maps numbers 1 to 4 onto the tags 49 to 52. Any other number, including 0, returns 0.
        /// </summary>
        public UInt16 GetTag(Byte number)
        {
            switch (number)
            {
                case 1:
                    return 49;
                case 2:
                    return 50;
                case 3:
                    return 51;
                case 4:
                    return 52;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Maps numbers 1 to 4 onto reset-latch function addresses: 1 and 2 give latches 1 and 2,
        /// while 3 and 4 give latches 4 and 5. Any other number falls back to the function-off
        /// address.
        /// </summary>
        protected BlockAddress GetFunctionAddress(byte number)
        {
            switch (number)
            {
                case 1:
                    return SpeedDigitalInViewModel._ba_FunctionResetLatch1;
                case 2:
                    return SpeedDigitalInViewModel._ba_FunctionResetLatch2;
                case 3:
                    return SpeedDigitalInViewModel._ba_FunctionResetLatch4;
                case 4:
                    return SpeedDigitalInViewModel._ba_FunctionResetLatch5;
                default:
                    return SpeedDigitalInViewModel._ba_FunctionOff;
            }
        }
    }
}
