/*
 * Sets up a pass-through output function for speed alarms. WriteToContainer allocates no logic
 * block: it points the alarm output event for pins 1 to 6 at the selected source's own address,
 * records alarm metadata under "Data.Alarm{outputPin}.", and returns that address.
 * ReadFromContainer rebuilds the same result from the source alone, so the pair stays consistent
 * without any block to find. The status metadata is fetched first, edited, and stored back once at
 * the end of the write.
 */
using System;
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using DixonProfileModule.Common;
using WendyProfileModule;
using WendyProfileModule.Common;
using WendyProfileModule.Interfaces;

namespace DixonProfileModule.ProfileDixon.Speed.Functions
{
    public class FunctionWorkNormal : AbstractBinaryFunction
    {
        public FunctionWorkNormal()
          : base("Normal", "DixonProfileModule", "lblWorkNormal", "lblWorkNormal", (ushort)10)
        {
        }

        /// <summary>
        /// Returns false on every call, with no setting that can change it.
        /// </summary>
        public override Boolean Latch_Active
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Returns true on every call.
        /// </summary>
        public override Boolean Function_Not_Off => true;

        /// <summary>
        /// Places no block: the source's own address is routed straight to the alarm output event
        /// and returned as the result.
        /// </summary>
        public override void WriteToContainer(AtgContainer configContainer, byte outputPin, byte number, IScalarMeasurement scalarMeasurement, AbstractScalarSource scalarSource, Boolean limitSuppression, Double limitA, Double limitB, Double hysteresis, Single alarmDelay, out BlockAddress result)
        {
            // The result is the source address itself, so anything chained after this function
            // reads the source directly rather than a derived value.
            result = scalarSource.Source;

            DataCaptureEvt configEvt = configContainer.GetBlock<DataCaptureEvt>((byte)BlockAddress.COMPONENT_EVENT_MGR, 1);
            // Pins 1 to 6 each select one SPEED_DO_FCT event entry. Any other pin leaves every
            // event entry unchanged, but the metadata below is still written under that pin's
            // prefix.
            switch (outputPin)
            {
                case 1:
                    configEvt.Datasource[EventIdHelper.GetIDEventIndex((UInt32)EventIdHelper.SPEED_DO_FCT1)] = scalarSource.Source;
                    break;
                case 2:
                    configEvt.Datasource[EventIdHelper.GetIDEventIndex((UInt32)EventIdHelper.SPEED_DO_FCT2)] = scalarSource.Source;
                    break;
                case 3:
                    configEvt.Datasource[EventIdHelper.GetIDEventIndex((UInt32)EventIdHelper.SPEED_DO_FCT3)] = scalarSource.Source;
                    break;
                case 4:
                    configEvt.Datasource[EventIdHelper.GetIDEventIndex((UInt32)EventIdHelper.SPEED_DO_FCT4)] = scalarSource.Source;
                    break;
                case 5:
                    configEvt.Datasource[EventIdHelper.GetIDEventIndex((UInt32)EventIdHelper.SPEED_DO_FCT5)] = scalarSource.Source;
                    break;
                case 6:
                    configEvt.Datasource[EventIdHelper.GetIDEventIndex((UInt32)EventIdHelper.SPEED_DO_FCT6)] = scalarSource.Source;
                    break;
            }

            var metaData = ProfileHelper.GetStatusMetaData(configContainer);
            // For outputPin 3 the prefix is "Data.Alarm3.", so the first entry below lands at
            // "Data.Alarm3.DataSource.C".
            String prefix = $"Data.Alarm{outputPin}.";
            metaData.SetElement(prefix + "DataSource.C", scalarSource.Id);
            // Dixon_Normal is 8 in eFunctions, so 8 is stored as this output's function code.
            metaData.SetElement(prefix + "Function.C", (Int32)eFunctions.Dixon_Normal);
            // Limits and hysteresis are stored as 0.0 because this function has no thresholds, yet
            // each one still gets the source's unit id.
            metaData.SetElement(prefix + "Limit.C", 0.0);
            metaData.SetElement(prefix + "Limit.U",  i18nManager.GetUnitId(scalarSource.UnitId));
            metaData.SetElement(prefix + "Limit2.C", 0.0);
            metaData.SetElement(prefix + "Limit2.U",i18nManager.GetUnitId(scalarSource.UnitId));
            metaData.SetElement(prefix + "Hysteresis.C", 0.0);
            metaData.SetElement(prefix + "Hysteresis.U",i18nManager.GetUnitId(scalarSource.UnitId));
            // The state entries are written only for a binary source; for any other source the
            // output gets no state data source or event entry.
            BinaryScalarSource bsource = scalarSource as BinaryScalarSource;
            // A null result from the as-cast means the source is not binary, and the whole block
            // below is skipped.
            if (bsource != null)
            {
                // The state comes from the binary source's own live value, not from a logic block
                // result.
                metaData.SetElement(prefix + "State.DS", bsource.ValueSource);
                // A pin outside 1 to 6 still gets State.DS above but no State.EVT or State.IV
                // entry.
                switch (outputPin)
                {
                    case 1:
                        metaData.SetElement(prefix + "State.EVT", EventIdHelper.GetIDEventID((UInt32)EventIdHelper.SPEED_DO_FCT1));
                        metaData.SetElement(prefix + "State.IV", true);
                        break;
                    case 2:
                        metaData.SetElement(prefix + "State.EVT", EventIdHelper.GetIDEventID((UInt32)EventIdHelper.SPEED_DO_FCT2));
                        metaData.SetElement(prefix + "State.IV", true);
                        break;
                    case 3:
                        metaData.SetElement(prefix + "State.EVT", EventIdHelper.GetIDEventID((UInt32)EventIdHelper.SPEED_DO_FCT3));
                        metaData.SetElement(prefix + "State.IV", true);
                        break;
                    case 4:
                        metaData.SetElement(prefix + "State.EVT", EventIdHelper.GetIDEventID((UInt32)EventIdHelper.SPEED_DO_FCT4));
                        metaData.SetElement(prefix + "State.IV", true);
                        break;
                    case 5:
                        metaData.SetElement(prefix + "State.EVT", EventIdHelper.GetIDEventID((UInt32)EventIdHelper.SPEED_DO_FCT5));
                        metaData.SetElement(prefix + "State.IV", true);
                        break;
                    case 6:
                        metaData.SetElement(prefix + "State.EVT", EventIdHelper.GetIDEventID((UInt32)EventIdHelper.SPEED_DO_FCT6));
                        metaData.SetElement(prefix + "State.IV", true);
                        break;
                }
            }
            
            // Stores the edited document back into the container after all entries for this pin
            // are set.
            ProfileHelper.SetStatusMetaData(configContainer, metaData);

        }

        /// <summary>
        /// Reads nothing from the container, since WriteToContainer stores no block, and returns
        /// the source address with all values zero.
        /// </summary>
        public override void ReadFromContainer(AtgContainer configContainer, byte number, IScalarMeasurement scalarMeasurement, AbstractScalarSource scalarSource, Boolean limitSuppression, out Double limitA, out Double limitB, out Double hysteresis, out Single alarmDelay, out BlockAddress result)
        {
            // These zeros match the 0.0 limits and hysteresis that WriteToContainer stores.
            limitA = 0;
            limitB = 0;
            hysteresis = 0;
            alarmDelay = 0;

            // This is the same address WriteToContainer returns, so a write followed by a read
            // gives the same result.
            result = scalarSource.Source;
        }

        /// <summary>
        /// Left empty on purpose so that no extra status row is added for this function.
        /// </summary>
        public override void WriteStatusMetaData(AtgContainer configContainer, IScalarMeasurement scalarMeasurement, AbstractScalarSource scalarSource, byte chNumber, byte gaugeNumber, BlockAddress _ba_Monitoring)
        {
            //in dieser Funktion soll nichts stehen, da sonst eine Zeile außerhalb der gültigen Einschaltzeiten hinzugefügt wird, die Funktion hat keine weiteren Eigenschaften
        }

    }
}
