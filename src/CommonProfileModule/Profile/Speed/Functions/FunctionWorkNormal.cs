/*
 * Sets up a speed output function that passes its source through unchanged, without allocating any
 * logic block. WriteToContainer returns the source address as the result and routes it into the
 * data-capture event slot for the output pin. It also writes alarm metadata with function code 8
 * and zero limits. State entries are added only when the source is a BinaryScalarSource.
 * ReadFromContainer simply returns the source and zeros, with nothing to validate.
 */
using DravaRia.AtgCommunication;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using BsonParser;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using WendyProfileModule.Common;
using WendyProfileModule.Interfaces;

namespace CommonProfileModule.Profile.Speed.Functions
{
    public class FunctionWorkNormal : AbstractBinaryFunction
    {
        public FunctionWorkNormal() : base(
            "Normal",
            CommonProfileModule.ModuleKey,
            "lblWorkNormal",
            "lblWorkNormal",
            (ushort)SpeedFunctionIds.WORK_NORMAL)
        {

        }

        /// <summary>
        /// This function never latches and always reports itself as not off.
        /// </summary>
        public override bool Latch_Active => false;

        public override bool Function_Not_Off
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// The limit, hysteresis, delay and suppression arguments are ignored, because a
        /// pass-through function has no thresholds.
        /// </summary>
        public override void WriteToContainer(AtgContainer configContainer, byte outputPin, byte number, IScalarMeasurement scalarMeasurement, AbstractScalarSource scalarSource, bool limitSuppression, double limitA, double limitB, double hysteresis, float alarmDelay, out BlockAddress result)
        {
            // With no logic stage, the output is the source itself.
            result = scalarSource.Source;
            DataCaptureEvt dc = configContainer.GetBlock<DataCaptureEvt>(97, 1);
            // Output pins 1 to 6 map to their own capture slots, and any other pin is skipped.
            switch (outputPin)
            {
                case 1:
                    dc.Datasource[EventIdHelper.GetIDEventIndex(EventIdHelper.SPEED_DO_FCT1)] = scalarSource.Source;
                    break;
                case 2:
                    dc.Datasource[EventIdHelper.GetIDEventIndex(EventIdHelper.SPEED_DO_FCT2)] = scalarSource.Source;
                    break;
                case 3:
                    dc.Datasource[EventIdHelper.GetIDEventIndex(EventIdHelper.SPEED_DO_FCT3)] = scalarSource.Source;
                    break;
                case 4:
                    dc.Datasource[EventIdHelper.GetIDEventIndex(EventIdHelper.SPEED_DO_FCT4)] = scalarSource.Source;
                    break;
                case 5:
                    dc.Datasource[EventIdHelper.GetIDEventIndex(EventIdHelper.SPEED_DO_FCT5)] = scalarSource.Source;
                    break;
                case 6:
                    dc.Datasource[EventIdHelper.GetIDEventIndex(EventIdHelper.SPEED_DO_FCT6)] = scalarSource.Source;
                    break;
            }

            BsonDocument status = ProfileHelper.GetStatusMetaData(configContainer);
            // The pin is concatenated as a decimal number, so pin 5 gives keys under
            // "Data.Alarm5.".
            string alarm_metadata = "Data.Alarm" + outputPin + ".";

            status.SetElement(alarm_metadata + "DataSource.C", scalarSource.Id);
            // Code 8 marks the normal variant; the inverse variant writes 9.
            status.SetElement(alarm_metadata + "Function.C", 8);
            status.SetElement(alarm_metadata + "Limit.C", 0d);
            status.SetElement(alarm_metadata + "Limit.U", i18nManager.GetUnitId(scalarSource.UnitId));
            status.SetElement(alarm_metadata + "Limit2.C", 0d);
            status.SetElement(alarm_metadata + "Limit2.U", i18nManager.GetUnitId(scalarSource.UnitId));
            status.SetElement(alarm_metadata + "Hysteresis.C", 0d);
            status.SetElement(alarm_metadata + "Hysteresis.U", i18nManager.GetUnitId(scalarSource.UnitId));

            // For sources that are not BinaryScalarSource, no State.DS, State.EVT or State.IV keys
            // are written, while the other keys above still are.
            BinaryScalarSource _bs = scalarSource as BinaryScalarSource;
            if (_bs != null)
            {

                // The state is read directly from the binary source's own value source, unlike the
                // inverse variant, which reads a logic block status.
                status.SetElement(alarm_metadata + "State.DS", _bs.ValueSource);
                switch (outputPin)
                {
                    case 1:
                        status.SetElement(alarm_metadata + "State.EVT", EventIdHelper.GetIDEventID(EventIdHelper.SPEED_DO_FCT1));
                        status.SetElement(alarm_metadata + "State.IV", true);
                        break;
                    case 2:
                        status.SetElement(alarm_metadata + "State.EVT", EventIdHelper.GetIDEventID(EventIdHelper.SPEED_DO_FCT2));
                        status.SetElement(alarm_metadata + "State.IV", true);
                        break;
                    case 3:
                        status.SetElement(alarm_metadata + "State.EVT", EventIdHelper.GetIDEventID(EventIdHelper.SPEED_DO_FCT3));
                        status.SetElement(alarm_metadata + "State.IV", true);
                        break;
                    case 4:
                        status.SetElement(alarm_metadata + "State.EVT", EventIdHelper.GetIDEventID(EventIdHelper.SPEED_DO_FCT4));
                        status.SetElement(alarm_metadata + "State.IV", true);
                        break;
                    case 5:
                        status.SetElement(alarm_metadata + "State.EVT", EventIdHelper.GetIDEventID(EventIdHelper.SPEED_DO_FCT5));
                        status.SetElement(alarm_metadata + "State.IV", true);
                        break;
                    case 6:
                        status.SetElement(alarm_metadata + "State.EVT", EventIdHelper.GetIDEventID(EventIdHelper.SPEED_DO_FCT6));
                        status.SetElement(alarm_metadata + "State.IV", true);
                        break;
                }
            }
            // Stores the edited document back so the new keys for this alarm take effect in the
            // container.
            ProfileHelper.SetStatusMetaData(configContainer, status);
        }

        /// <summary>
        /// Reads nothing from the container: the result is the source address and every limit
        /// output is zero, mirroring what WriteToContainer stored.
        /// </summary>
        public override void ReadFromContainer(AtgContainer configContainer, byte number, IScalarMeasurement scalarMeasurement, AbstractScalarSource scalarSource, bool limitSuppression, out double limitA, out double limitB, out double hysteresis, out float alarmDelay, out BlockAddress result)
        {
            limitA = 0;
            limitB = 0;
            hysteresis = 0;
            alarmDelay = 0;
            result = scalarSource.Source;
        }

        /// <summary>
        /// Left empty; this function's metadata is written inside WriteToContainer instead.
        /// </summary>
        public override void WriteStatusMetaData(AtgContainer configContainer, IScalarMeasurement scalarMeasurement, AbstractScalarSource scalarSource, byte chNumber, byte gaugeNumber, BlockAddress _ba_Monitoring)
        {

        }
    }
}
