/*
 * Builds and reads back the configuration for a speed monitoring function that watches a numeric
 * source against a window from limit A (lower) to limit B (upper), with hysteresis and no latch.
 * WriteToContainer first allocates one tagged MonitoringInteger block and fills it from the scalar
 * source and measurement. It then converts the limits to raw integers using the source's Scale and
 * Offset, wires the block's value address into the output pin's event slot, and records alarm
 * metadata. ReadFromContainer finds the same block by tag, checks its fixed fields against what a
 * write would store, and converts the raw limits back. The subclasses in this folder reuse both
 * methods, either by overriding Latch_Active or by swapping the limits.
 */
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using BsonParser;
using DixonProfileModule.Common;
using log4net;
using System;
using System.Linq;
using System.Reflection;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using WendyProfileModule.Common;
using WendyProfileModule.Interfaces;

namespace DixonProfileModule.ProfileDixon.Speed.Functions
{
    /// <summary>
    /// Monitoring Function 'Window inside with Hysteresis and without Latch' 
    /// </summary>
    public class FunctionWindowInside : AbstractSpeedNumericFunction
    {
        /// <summary>
        /// Supplies fixed names, label ids and the function id for the unlatched inside-window
        /// variant.
        /// </summary>
        public FunctionWindowInside() : base("Window", "DixonProfileModule", "lblWindowinside", "lblWindowinside", 12)
        {
        }

        /// <summary>
        /// Lets subclasses pass their own names, labels and function id while keeping all of this
        /// class's write and read logic.
        /// </summary>
        protected FunctionWindowInside(string name, string moduleKey, string displayNameId, string descriptionId, ushort funcId)
            : base(name, moduleKey, displayNameId, descriptionId, funcId)
        {
        }

        /// <summary>
        /// Limit A, limit B and hysteresis all report active because WriteToContainer stores all
        /// three in the monitor.
        /// </summary>
        public override Boolean LimitA_Active
        {
            get
            {
                return true;
            }
        }

        public override Boolean LimitB_Active
        {
            get
            {
                return true;
            }
        }

        public override Boolean Hysteresis_Active
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// WriteToContainer reads this for Enablelatching and for the Function.C code, and
        /// ReadFromContainer reads it for its check, so a subclass override changes all three
        /// together.
        /// </summary>
        public override Boolean Latch_Active
        {
            get
            {
                return false;
            }
        }

        public override Boolean Function_Not_Off => true;

        /// <summary>
        /// scalarSource must be a NumericScalarSource, because the limit conversion casts it and
        /// would otherwise throw InvalidCastException. outputPin 1 to 6 selects the event slot. Any
        /// other pin still gets the block and the DataSource, Function, Limit, Hysteresis and
        /// State.DS metadata, but no event wiring. alarmDelay plays no part in the result.
        /// </summary>
        public override void WriteToContainer(AtgContainer configContainer, byte outputPin, byte number, IScalarMeasurement scalarMeasurement, AbstractScalarSource scalarSource, Boolean limitSuppression, Double limitA, Double limitB, Double hysteresis, Single alarmDelay, out BlockAddress result)
        {
            // The IsDebugEnabled guard skips the reflection lookup and the string formatting when
            // debug logging is off.
            if (Log.IsDebugEnabled)
                Log.DebugFormat(">{0}(limitA: {1}, limitB: {2}, hysteresis: {3})", MethodInfo.GetCurrentMethod().Name, limitA, limitB, hysteresis);


            // Both values derive from number. ReadFromContainer derives the same tag to find this
            // block again, and the function address is stored below as Resetlatchfct.
            ushort tag = GetTag(number);
            BlockAddress functionAddress = GetFunctionAddress(number);

            // Get Block
            MonitoringInteger monitor = ProfileHelper.AllocBlocks<MonitoringInteger>(configContainer, (byte)BlockAddress.COMPONENT_MONITORING, 1,
                block =>
                {
                    // ReadFromContainer's GetAllocBlocks predicate relies on this tag to locate
                    // the block. Only one block is requested, and [0] takes it.
                    block.Tag = tag;
                })[0];

            // The monitor watches the scalar source's value and takes the measurement's not-ok
            // signal as its status input.
            monitor.Datasource = scalarSource.Source;
            monitor.Statussource = scalarMeasurement.MeasurementNotOkSource;
            monitor.Enablelimitsuppr = limitSuppression;

            if (Log.IsDebugEnabled)
                Log.DebugFormat("write monitor: {0}; (monitor.Statussource: {1} = scalarMeasurement.MeasurementNotOkSource: {2})", monitor.Address, monitor.Statussource, scalarMeasurement.MeasurementNotOkSource);

            // Limits are converted using the factor 1/Scale and the source Offset. For example, a
            // stored 1100 with Offset 100 and Scale 0.5 reads back as (1100 - 100) * 0.5 = 500.
            monitor.Threshold.Lowerlimitvalue = ConvertToInt(limitA, 1.0 / ((NumericScalarSource)scalarSource).Scale, ((NumericScalarSource)scalarSource).Offset);
            // The single hysteresis value goes to both the lower and upper hysteresis fields;
            // ReadFromContainer decodes it from the upper field only.
            monitor.Threshold.Lowerhysteresisvalue = ConvertToInt(hysteresis, 1.0 / ((NumericScalarSource)scalarSource).Scale, ((NumericScalarSource)scalarSource).Offset);
            monitor.Threshold.Upperlimitvalue = ConvertToInt(limitB, 1.0 / ((NumericScalarSource)scalarSource).Scale, ((NumericScalarSource)scalarSource).Offset);
            monitor.Threshold.Upperhysteresisvalue = ConvertToInt(hysteresis, 1.0 / ((NumericScalarSource)scalarSource).Scale, ((NumericScalarSource)scalarSource).Offset);
            // The process value maximum is pinned to Int32.MaxValue, and ReadFromContainer rejects
            // any other value.
            monitor.Threshold._ProcessValueMax = Int32.MaxValue;
            monitor.Enablelatching = Latch_Active;
            monitor.Resetlatchfct = functionAddress;

            // The monitor's value address is returned as result and is also used as the event data
            // source below.
            result = monitor.Address.GetValueAddr();

            DataCaptureEvt configEvt = configContainer.GetBlock<DataCaptureEvt>((byte)BlockAddress.COMPONENT_EVENT_MGR, 1);
            // outputPin 1 to 6 picks the matching SPEED_DO_FCT index in the event manager's
            // DataCaptureEvt block; any other pin leaves the event table unchanged.
            switch (outputPin)
            {
                case 1:
                    configEvt.Datasource[EventIdHelper.GetIDEventIndex((UInt32)EventIdHelper.SPEED_DO_FCT1)] = monitor.Address.GetValueAddr();
                    break;
                case 2:
                    configEvt.Datasource[EventIdHelper.GetIDEventIndex((UInt32)EventIdHelper.SPEED_DO_FCT2)] = monitor.Address.GetValueAddr();
                    break;
                case 3:
                    configEvt.Datasource[EventIdHelper.GetIDEventIndex((UInt32)EventIdHelper.SPEED_DO_FCT3)] = monitor.Address.GetValueAddr();
                    break;
                case 4:
                    configEvt.Datasource[EventIdHelper.GetIDEventIndex((UInt32)EventIdHelper.SPEED_DO_FCT4)] = monitor.Address.GetValueAddr();
                    break;
                case 5:
                    configEvt.Datasource[EventIdHelper.GetIDEventIndex((UInt32)EventIdHelper.SPEED_DO_FCT5)] = monitor.Address.GetValueAddr();
                    break;
                case 6:
                    configEvt.Datasource[EventIdHelper.GetIDEventIndex((UInt32)EventIdHelper.SPEED_DO_FCT6)] = monitor.Address.GetValueAddr();
                    break;
            }

            // The metadata is read, edited under a per-pin prefix, and written back by
            // SetStatusMetaData, so the edits only take effect after that call. For example,
            // outputPin 2 produces keys such as Data.Alarm2.Limit.C.
            var metaData = ProfileHelper.GetStatusMetaData(configContainer);
            String prefix = $"Data.Alarm{outputPin}.";
            metaData.SetElement(prefix + "DataSource.C",  scalarSource.Id);
            // The function code follows Latch_Active, so the Latch subclass gets its own code
            // without overriding this method. Limit, Limit2 and Hysteresis store the engineering
            // values as passed rather than the converted integers, each with the source's unit.
            metaData.SetElement(prefix + "Function.C", (UInt16)(this.Latch_Active ? eFunctions.Dixon_Window_Inside_Hys_Latch : eFunctions.Dixon_Window_Inside_Hys));
            metaData.SetElement(prefix + "Limit.C", limitA);
            metaData.SetElement(prefix + "Limit.U", i18nManager.GetUnitId(scalarSource.UnitId));
            metaData.SetElement(prefix + "Limit2.C", limitB);
            metaData.SetElement(prefix + "Limit2.U",i18nManager.GetUnitId(scalarSource.UnitId));
            metaData.SetElement(prefix + "Hysteresis.C", hysteresis);
            metaData.SetElement(prefix + "Hysteresis.U", i18nManager.GetUnitId(scalarSource.UnitId));

            // State.DS points at the monitor's not-ok signal by block index. State.EVT and
            // State.IV are set only for pins 1 to 6, matching the event wiring above.
            var state = MonitoringBlockDataSourceHelper.CreateMonitoringNokBDS(monitor.Index);
            metaData.SetElement(prefix + "State.DS", state);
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

            ProfileHelper.SetStatusMetaData(configContainer, metaData);

            // This runs after the edited metadata is saved. It passes number and outputPin as the
            // channel and gauge arguments, and passes the monitor block address rather than its
            // value address.
            WriteStatusMetaData(configContainer, scalarMeasurement, scalarSource, number, outputPin, monitor.Address);

            // Extra limit-suppression setup runs only when requested; the flag itself is already
            // stored in Enablelimitsuppr and checked on read.
            if (limitSuppression)
                WriteLimitSuppression(configContainer, scalarMeasurement, scalarSource, monitor);


            if (Log.IsDebugEnabled)
                Log.DebugFormat("<{0}", MethodInfo.GetCurrentMethod().Name);
        }

        /// <summary>
        /// A prior WriteToContainer with the same number must have allocated the tagged block, and
        /// scalarSource must be a NumericScalarSource for the conversions. limitSuppression is used
        /// only for the consistency check, and alarmDelay always comes back as 0.
        /// </summary>
        public override void ReadFromContainer(AtgContainer configContainer, byte number, IScalarMeasurement scalarMeasurement, AbstractScalarSource scalarSource, Boolean limitSuppression, out Double limitA, out Double limitB, out Double hysteresis, out Single alarmDelay, out BlockAddress result)
        {
            if (Log.IsDebugEnabled)
                Log.DebugFormat(">{0}", MethodInfo.GetCurrentMethod().Name);

            ushort tag = GetTag(number);
            BlockAddress functionAddress = GetFunctionAddress(number);

            // Get Block
            MonitoringInteger monitor = ProfileHelper.GetAllocBlocks<MonitoringInteger>(configContainer, (byte)BlockAddress.COMPONENT_MONITORING,
                block =>
                {
                    // This matches the tag that WriteToContainer set, and [0] takes the first
                    // match the helper returns.
                    return block.Tag == tag;
                })[0];

            if (Log.IsDebugEnabled)
                Log.DebugFormat("read monitor: {0}; (monitor.Statussource: {1} <?> scalarMeasurement.MeasurementNotOkSource: {2})", monitor.Address, monitor.Statussource, scalarMeasurement.MeasurementNotOkSource);

            // When checkInactive reports true, the block is decoded without validation. Otherwise
            // each check compares a field with what WriteToContainer would store for the same
            // arguments, and the first mismatch throws ProfileConstandException naming that field.
            if (!ProfileHelper.checkInactive())
            {
                // Values same are set in SET-Function  that the check faild, we will check it the writen value
                if (monitor.Datasource != scalarSource.Source)
                    throw new ProfileConstandException("monitor.DataSource");
                if (monitor.Statussource != scalarMeasurement.MeasurementNotOkSource)
                    throw new ProfileConstandException("monitor.Statussource");
                if (monitor.Enablelimitsuppr != limitSuppression)
                    throw new ProfileConstandException("monitor.Enablelimitsuppr");
                if (monitor.Threshold.Processvaluemax != Int32.MaxValue)
                    throw new ProfileConstandException("monitor.Threshold.Processvaluemax");
                // The check compares against Latch_Active, so a block written by a latched variant
                // fails when read through an unlatched one, and the reverse.
                if (monitor.Enablelatching != Latch_Active)
                    throw new ProfileConstandException("monitor.Enablelatching");
                if (monitor.Resetlatchfct != functionAddress)
                    throw new ProfileConstandException("monitor.Resetlatchfct");
            }

            // The read side removes the Offset used when writing and multiplies by Scale.
            limitA = (monitor.Threshold.Lowerlimitvalue - ((NumericScalarSource)scalarSource).Offset) * ((NumericScalarSource)scalarSource).Scale;
            limitB = (monitor.Threshold.Upperlimitvalue - ((NumericScalarSource)scalarSource).Offset) * ((NumericScalarSource)scalarSource).Scale;
            // Hysteresis is decoded from the upper hysteresis field with the same Offset and Scale
            // steps as the limits.
            hysteresis = (monitor.Threshold.Upperhysteresisvalue - ((NumericScalarSource)scalarSource).Offset) * ((NumericScalarSource)scalarSource).Scale;
            alarmDelay = 0;

            result = monitor.Address.GetValueAddr();

            if (Log.IsDebugEnabled)
                Log.DebugFormat("<{0}", MethodInfo.GetCurrentMethod().Name);
        }


        /// <summary>
        /// One static logger named after FunctionWindowInside; the subclasses log through it
        /// whenever they call these base methods.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);
    }
}
