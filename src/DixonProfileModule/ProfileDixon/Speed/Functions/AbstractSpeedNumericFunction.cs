/*
 * Builds the monitoring part of the GUI status metadata for speed numeric functions. Each method
 * reads the status metadata document from the configuration container, sets BSON elements under a
 * path built from the measurement's MetaDataGuiPath, and stores the document back with
 * SetStatusMetaData. WriteStatusMetaData fills a gauge widget whose alarm sections depend on the
 * LimitA_Active and LimitB_Active values of the concrete function, binding threshold, hysteresis,
 * state and latch fields to data sources read from one monitoring block. WriteLimitSuppression
 * adds a suppression flag bound to a monitor's index. GetTag and GetFunctionAddress turn a
 * function number from 1 to 4 into a block tag and a reset-latch block address.
 */
using System;
using DravaRia.AtgCommunication;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using BsonParser;
using WendyProfileModule;
using WendyProfileModule.Interfaces;
using WendyBaseInterface.WendyProfile;
using CommonDeviceInterface.Profile;
using GenericUIModule.WidgetDescription;
using DixonProfileModule.Common;

namespace DixonProfileModule.ProfileDixon.Speed.Functions
{
    public abstract class AbstractSpeedNumericFunction : AbstractNumericFunction
    {
        public AbstractSpeedNumericFunction(string name, string moduleKey, string displayNameId, string descriptionId, ushort funcId)
            : base(name, moduleKey, displayNameId, descriptionId, funcId)
        { 
        }

        /// <summary>
        /// The document is read first and written back last, so every element set in between goes
        /// out in one SetStatusMetaData call; the suppression state is bound to the monitor's
        /// Index, not to its address.
        /// </summary>
        public void WriteLimitSuppression(AtgContainer configContainer, IScalarMeasurement scalarMeasurement, AbstractScalarSource scalarSource, MonitoringInteger monitor)
        {
            var bsonDocument = ProfileHelper.GetStatusMetaData(configContainer);

            // The same flags widget path is passed to SetUiWidget with LIMIT order and the
            // lblLimitLevel label, and then used as the prefix for the flag entries.
            var path_LimitSuppression = UIMetaDataPaths.LimitFlagsWidgetPath(scalarMeasurement.MetaDataGuiPath,
                @"1");

            UIMetaDataFlagsWidgetPaths.SetUiWidget(bsonDocument, path_LimitSuppression, 1, GuiWidgetOrder.LIMIT, @"lblLimitLevel");

            var DSMonitoring =
                MonitoringBlockDataSourceHelper.CreateMonitoringSupprActiveBDS(monitor.Index);
            {
                // Flag entries are keyed by source name, so a source named Speed gets the prefix
                // <widget path>.Flags.LimitSuppressionSpeed. and two sources under one widget keep
                // separate flags; the trailing dot lets each element name be appended directly.
                var lPath = path_LimitSuppression + ".Flags.LimitSuppression" + scalarSource.Name + ".";
                bsonDocument.SetElement(lPath + "Name.TT", "lblSuppression");
                // TrueColor and FalseColor give the flag colour for each state of the State data
                // source set below.
                bsonDocument.SetElement(lPath + "TrueColor.C", "Blue");
                bsonDocument.SetElement(lPath + "FalseColor.C", "Gray");
                bsonDocument.SetElement(lPath + "State.DS", DSMonitoring);
                bsonDocument.SetElement(lPath + "UIOrder.C", 30);
            }
            ProfileHelper.SetStatusMetaData(configContainer, bsonDocument);
        }

        /// <summary>
        /// chNumber is not read here, while gaugeNumber names the widget and sets its order. Each
        /// cast below requires scalarSource to be a NumericScalarSource, otherwise an
        /// InvalidCastException is thrown at the first cast that runs.
        /// </summary>
        public override void WriteStatusMetaData(AtgContainer configContainer, IScalarMeasurement scalarMeasurement, AbstractScalarSource scalarSource, byte chNumber, byte gaugeNumber,
            BlockAddress _ba_Monitoring)
        {
            var bsonDocument = ProfileHelper.GetStatusMetaData(configContainer);

            BlockDataSource DSMonitoringNOK = null;
            BlockDataSource DSMonitoringLatchActive = null;

            // State and latch sources are always built, because both alarm sections reuse them;
            // they come from the monitor's Index, while the limit and hysteresis sources come from
            // fields of the block at _ba_Monitoring.
            DSMonitoringNOK =
                   MonitoringBlockDataSourceHelper.CreateMonitoringNokBDS(_ba_Monitoring.Index);

            DSMonitoringLatchActive =
                MonitoringBlockDataSourceHelper.CreateMonitoringLatchActiveBDS(_ba_Monitoring.Index);

            // These stay null for an inactive side and are written only inside the matching
            // LimitA_Active or LimitB_Active branch, so a null data source never reaches the
            // document.
            BlockDataSource DSPosLimitMonitoring = null;
            BlockDataSource DSNegLimitMonitoring = null;
            BlockDataSource DSPosHysteresisMonitoring = null;
            BlockDataSource DSNegHysteresisMonitoring = null;

            if ((LimitB_Active))
            {
                // Limit B is the upper side and reads _UpperLimitValue and _UpperHysteresisValue
                // from the MonitoringInteger threshold.
                DSPosLimitMonitoring = BlockDataSourceHelper.CreateBlockDataSource<MonitoringInteger, Int32>(_ba_Monitoring, blk => blk._Threshold._UpperLimitValue);
                DSPosHysteresisMonitoring = BlockDataSourceHelper.CreateBlockDataSource<MonitoringInteger, Int32>(_ba_Monitoring, blk => blk._Threshold._UpperHysteresisValue);
            }

            if ((LimitA_Active))
            {
                // Limit A is the lower side and reads _LowerLimitValue and _LowerHysteresisValue.
                DSNegLimitMonitoring = BlockDataSourceHelper.CreateBlockDataSource<MonitoringInteger, Int32>(_ba_Monitoring, blk => blk._Threshold._LowerLimitValue);
                DSNegHysteresisMonitoring = BlockDataSourceHelper.CreateBlockDataSource<MonitoringInteger, Int32>(_ba_Monitoring, blk => blk._Threshold._LowerHysteresisValue);
            }

            var path = scalarMeasurement.MetaDataGuiPath + ".Widgets";

            string lPath = "";
            // gaugeNumber 2 gives the widget suffix "DO2" and UIOrder 102 below, so each gauge
            // number gets its own widget under <MetaDataGuiPath>.Widgets.
            lPath = path + "." + UIMetaDataPaths.GetWidgetName(scalarSource.Name, UIMetaDataLinGaugeStaticWidgetPaths.UI_TYPE_NAME_FIELDS, "DO" + gaugeNumber);

            bsonDocument.SetElement(lPath + ".UIType.Name.C", UIMetaDataLinGaugeStaticWidgetPaths.UI_TYPE_NAME_FIELDS);
            bsonDocument.SetElement(lPath + ".UIType.Version.C", 1);
            bsonDocument.SetElement(lPath + ".UIPriority.C", 1);
            bsonDocument.SetElement(lPath + ".UIOrder.C", (100 + gaugeNumber));
            bsonDocument.SetElement(lPath + ".Name.TT", scalarSource.DisplayNameStringId);
            bsonDocument.SetElement(lPath + ".SrcName.TT", "lblDout_X");
            // TTP0 fills the first parameter of the lblDout_X text with the gauge number as a
            // string.
            bsonDocument.SetElement(lPath + ".SrcName.TTP0", gaugeNumber.ToString());

            if ((LimitB_Active))
            {
                // Threshold.S and Hysteresis.S carry the same source Scale as Value.S, pairing
                // each raw integer data source with the source's scale factor.
                bsonDocument.SetElement(lPath + ".PosDangerAlarm.State.DS", DSMonitoringNOK);
                bsonDocument.SetElement(lPath + ".PosDangerAlarm.Latched.DS", DSMonitoringLatchActive);
                bsonDocument.SetElement(lPath + ".PosDangerAlarm.Threshold.DS", DSPosLimitMonitoring);
                bsonDocument.SetElement(lPath + ".PosDangerAlarm.Threshold.S", (float)((NumericScalarSource)scalarSource).Scale);
                bsonDocument.SetElement(lPath + ".PosDangerAlarm.Hysteresis.DS", DSPosHysteresisMonitoring);
                bsonDocument.SetElement(lPath + ".PosDangerAlarm.Hysteresis.S", (float)((NumericScalarSource)scalarSource).Scale);
            }
            if ((LimitA_Active))
            {
                bsonDocument.SetElement(lPath + ".NegDangerAlarm.State.DS", DSMonitoringNOK);
                bsonDocument.SetElement(lPath + ".NegDangerAlarm.Latched.DS", DSMonitoringLatchActive);
                bsonDocument.SetElement(lPath + ".NegDangerAlarm.Threshold.DS", DSNegLimitMonitoring);
                bsonDocument.SetElement(lPath + ".NegDangerAlarm.Threshold.S", (float)((NumericScalarSource)scalarSource).Scale);
                bsonDocument.SetElement(lPath + ".NegDangerAlarm.Hysteresis.DS", DSNegHysteresisMonitoring);
                bsonDocument.SetElement(lPath + ".NegDangerAlarm.Hysteresis.S", (float)((NumericScalarSource)scalarSource).Scale);
            }

            // A source named exactly GapVoltage starts at RangeMax and every other source at
            // RangeMin; with a range of 0 to 100, GapVoltage starts at 100 and any other source at
            // 0.
            double StartValue = (scalarSource.Name == "GapVoltage") ? ((NumericScalarSource)scalarSource).RangeMax : ((NumericScalarSource)scalarSource).RangeMin;

            bsonDocument.SetElement(lPath + ".StartValue.C", StartValue);
            bsonDocument.SetElement(lPath + ".MeasRangeMax.C", ((NumericScalarSource)scalarSource).RangeMax);
            bsonDocument.SetElement(lPath + ".MeasRangeMin.C", ((NumericScalarSource)scalarSource).RangeMin);

            bsonDocument.SetElement(lPath + ".Value.DS", ((NumericScalarSource)scalarSource).ValueSource);
            bsonDocument.SetElement(lPath + ".Value.S", (float)((NumericScalarSource)scalarSource).Scale);
            bsonDocument.SetElement(lPath + ".Unit.C", scalarSource.UnitId);
            bsonDocument.SetElement(lPath + ".COK.DS", scalarMeasurement.MeasurementNotOkBlockDataSource);

            ProfileHelper.SetStatusMetaData(configContainer, bsonDocument);
        }

        /// <summary>
        /// Numbers 1 to 4 give tags 49 to 52 and any other number gives 0; FunctionGreaterThan
        /// pairs numbers and tags the same way inline.
        /// </summary>
        public ushort GetTag(byte number)
        {
            switch(number)
            {
                case 1: return 49;
                case 2: return 50;
                case 3: return 51;
                case 4: return 52;
            }

            return 0;
        }

        /// <summary>
        /// Numbers 1, 2, 3 and 4 map to _ba_FunctionResetLatch1, 2, 4 and 5 respectively; any other
        /// number yields _ba_FunctionOff, unlike the inline switch in FunctionGreaterThan, which
        /// leaves null.
        /// </summary>
        protected BlockAddress GetFunctionAddress(byte number)
        {
            switch (number)
            {
                case 1: return SpeedDigitalInViewModel._ba_FunctionResetLatch1;
                case 2 : return SpeedDigitalInViewModel._ba_FunctionResetLatch2;
                case 3: return SpeedDigitalInViewModel._ba_FunctionResetLatch4;
                case 4: return SpeedDigitalInViewModel._ba_FunctionResetLatch5;
            }
            return SpeedDigitalInViewModel._ba_FunctionOff;
        }
    }
}
