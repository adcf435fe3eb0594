using System;
using System.Reflection;
using DravaRia.AtgCommunication;

using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using BsonParser;
using log4net;

using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using WendyProfileModule.Common;
using WendyProfileModule.Interfaces;

namespace CommonProfileModule.Profile.Speed.Functions
{
    /// <summary>
    /// Alarm active while the speed is inside the window between limitA and limitB. Derived classes
    /// reuse this write and read path by swapping the limits or enabling latching.
    /// </summary>
    public class FunctionWindowInside : AbstractSpeedNumericFunction
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private const byte MonitoringFileId = 6;
        private const byte DataCaptureFileId = 97;

        public FunctionWindowInside()
            : base("Window", "CommonProfileModule", "lblWindowinside", "lblWindowinside", 12)
        {
        }

        protected FunctionWindowInside(string name, string moduleKey, string displayNameId, string descriptionId, UInt16 funcId)
            : base(name, moduleKey, displayNameId, descriptionId, funcId)
        {
        }

        public override bool LimitA_Active { get { return true; } }
        public override bool LimitB_Active { get { return true; } }
        public override bool Hysteresis_Active { get { return true; } }
        public override bool Latch_Active { get { return false; } }
        public override bool Function_Not_Off { get { return true; } }

        public override void WriteToContainer(DravaRia.AtgCommunication.AtgContainer configContainer, byte outputPin, byte number,
            IScalarMeasurement scalarMeasurement, AbstractScalarSource scalarSource, bool limitSuppression,
            double limitA, double limitB, double hysteresis, float alarmDelay, out BlockAddress result)
        {
            if (Log.IsDebugEnabled)
            {
                Log.Debug(">" + MethodBase.GetCurrentMethod().Name + "(limitA: " + limitA +
                    ", limitB: " + limitB + ", hysteresis: " + hysteresis + ")");
            }

            // Tag and function address both derive from the function number; ReadFromContainer
            // finds the monitor again by this tag.
            UInt16 tag = GetTag(number);
            BlockAddress functionAddress = GetFunctionAddress(number);

            // Allocates exactly one monitoring block and tags it inside the delegate, so the
            // tag-based lookup on read can match it.
            MonitoringInteger monitor = ProfileHelper.AllocBlocks<MonitoringInteger>(configContainer, MonitoringFileId, 1, delegate(MonitoringInteger x)
            {
                x.Tag = tag;
            })[0];

            monitor.Datasource = scalarSource.Source;
            monitor.Statussource = scalarMeasurement.MeasurementNotOkSource;
            monitor.Enablelimitsuppr = limitSuppression;

            if (Log.IsDebugEnabled)
            {
                Log.Debug(String.Format("write monitor: {0}; " +
                    "(monitor.Statussource: {1} = scalarMeasurement.MeasurementNotOkSource: {2})",
                    monitor.Address, monitor.Statussource, scalarMeasurement.MeasurementNotOkSource));
            }

            // Limits are turned into raw integers with the inverse of the source scale and the
            // source offset, which is the form the monitor compares against.
            monitor.Threshold.Lowerlimitvalue = ConvertToInt(limitA, 1.0 / ((NumericScalarSource)scalarSource).Scale, ((NumericScalarSource)scalarSource).Offset);
            monitor.Threshold.Lowerhysteresisvalue = ConvertToInt(hysteresis, 1.0 / ((NumericScalarSource)scalarSource).Scale, ((NumericScalarSource)scalarSource).Offset);
            monitor.Threshold.Upperlimitvalue = ConvertToInt(limitB, 1.0 / ((NumericScalarSource)scalarSource).Scale, ((NumericScalarSource)scalarSource).Offset);
            monitor.Threshold.Upperhysteresisvalue = ConvertToInt(hysteresis, 1.0 / ((NumericScalarSource)scalarSource).Scale, ((NumericScalarSource)scalarSource).Offset);
            // Written so the read-back check on Processvaluemax passes; a different value makes
            // ReadFromContainer throw.
            monitor.Threshold._ProcessValueMax = Int32.MaxValue;

            monitor.Enablelatching = Latch_Active;
            // The reset function address is set only when latching; otherwise it must be the empty
            // address, which the read-back check also requires.
            monitor.Resetlatchfct = Latch_Active ? functionAddress : new BlockAddress(0, 0, 0);

            // The monitor's value address is handed back to the caller as the alarm's data source.
            result = monitor.Address.GetValueAddr(1);

            // write DataCaptureEvent
            DataCaptureEvt DataCaptureEvent = configContainer.GetBlock<DataCaptureEvt>(DataCaptureFileId, 1);
            // Output pins 1 to 6 map to event IDs 2305 to 2310. Any other pin writes no capture
            // event and no state event, but the rest of the metadata is still written.
            switch (outputPin)
            {
                case 1: DataCaptureEvent.Datasource[EventIdHelper.GetIDEventIndex(2305)] = monitor.Address.GetValueAddr(1); break;
                case 2: DataCaptureEvent.Datasource[EventIdHelper.GetIDEventIndex(2306)] = monitor.Address.GetValueAddr(1); break;
                case 3: DataCaptureEvent.Datasource[EventIdHelper.GetIDEventIndex(2307)] = monitor.Address.GetValueAddr(1); break;
                case 4: DataCaptureEvent.Datasource[EventIdHelper.GetIDEventIndex(2308)] = monitor.Address.GetValueAddr(1); break;
                case 5: DataCaptureEvent.Datasource[EventIdHelper.GetIDEventIndex(2309)] = monitor.Address.GetValueAddr(1); break;
                case 6: DataCaptureEvent.Datasource[EventIdHelper.GetIDEventIndex(2310)] = monitor.Address.GetValueAddr(1); break;
            }

            MonitorStateConst MonitorStateConst = new MonitorStateConst();

            BsonDocument statusMetaData = ProfileHelper.GetStatusMetaData(configContainer);

            string path = "Data.Alarm" + outputPin + ".";

            statusMetaData.SetElement(path + "DataSource.C", scalarSource.Id);
            // Metadata function code: 5 for the window, 6 with latching. FunctionWindowOutside
            // later replaces it with 10 or 11.
            statusMetaData.SetElement(path + "Function.C", (UInt16)(Latch_Active ? 6 : 5));
            // Virtual so derived functions can change which limit values are published under
            // Limit.C and Limit2.C.
            SetModbusOPCLimits(statusMetaData, path, limitA, limitB);
            statusMetaData.SetElement(path + "Limit.U", i18nManager.GetUnitId(scalarSource.UnitId));
            statusMetaData.SetElement(path + "Limit2.U", i18nManager.GetUnitId(scalarSource.UnitId));
            statusMetaData.SetElement(path + "Hysteresis.C", hysteresis);
            statusMetaData.SetElement(path + "Hysteresis.U", i18nManager.GetUnitId(scalarSource.UnitId));

            BlockAddress monitorModuleSystemState;
            monitorModuleSystemState = this.ba_SystemState;


            // Alarm state is read from the system status entry for this monitor. The index is
            // zero-based, so it is monitor.Index - 1, and the state is compared with the not-OK
            // status constant.
            BlockDataSource ds_System_Monitorstate = BlockDataSourceHelper.CreateBlockDataSource<PelraVia.GeneratedCode.SystemStatus, UInt16>(
                monitorModuleSystemState, blk => blk._MonitoringStatus[monitor.Index - 1],
                    2, ((uint)MonitorStateConst.STATUS_MON_IS_NOK));

            statusMetaData.SetElement(path + "State.DS", ds_System_Monitorstate);

            switch (outputPin)
            {
                case 1: statusMetaData.SetElement(path + "State.EVT", EventIdHelper.GetIDEventID(2305));
                    statusMetaData.SetElement(path + "State.IV", true); break;
                case 2: statusMetaData.SetElement(path + "State.EVT", EventIdHelper.GetIDEventID(2306));
                    statusMetaData.SetElement(path + "State.IV", true); break;
                case 3: statusMetaData.SetElement(path + "State.EVT", EventIdHelper.GetIDEventID(2307));
                    statusMetaData.SetElement(path + "State.IV", true); break;
                case 4: statusMetaData.SetElement(path + "State.EVT", EventIdHelper.GetIDEventID(2308));
                    statusMetaData.SetElement(path + "State.IV", true); break;
                case 5: statusMetaData.SetElement(path + "State.EVT", EventIdHelper.GetIDEventID(2309));
                    statusMetaData.SetElement(path + "State.IV", true); break;
                case 6: statusMetaData.SetElement(path + "State.EVT", EventIdHelper.GetIDEventID(2310));
                    statusMetaData.SetElement(path + "State.IV", true); break;
            }
            ProfileHelper.SetStatusMetaData(configContainer, statusMetaData);
            // Runs after the metadata document is stored back, so it works on the updated
            // document.
            WriteStatusMetaData(configContainer, scalarMeasurement, scalarSource, number, outputPin, monitor.Address);

            if (limitSuppression)
            {
                WriteLimitSuppression(configContainer, scalarMeasurement, scalarSource, monitor);
            }

            if (Log.IsDebugEnabled)
            {
                Log.Debug(("<" + MethodBase.GetCurrentMethod().Name));
            }
        }

        /// <summary>
        /// Publishes limits in the order given. FunctionWindowOutside passes them swapped, so for
        /// that function Limit.C holds limitB.
        /// </summary>
        protected virtual void SetModbusOPCLimits(BsonDocument bson, string pathPrefix, double limitA, double limitB)
        {
            bson.SetElement(pathPrefix + "Limit.C", limitA);
            bson.SetElement(pathPrefix + "Limit2.C", limitB);
        }

        public override void ReadFromContainer(DravaRia.AtgCommunication.AtgContainer configContainer, byte number,
            IScalarMeasurement scalarMeasurement, AbstractScalarSource scalarSource, bool limitSuppression,
            out double limitA, out double limitB, out double hysteresis, out float alarmDelay, out BlockAddress result)
        {
            if (Log.IsDebugEnabled)
            {
                Log.Debug(">" + MethodBase.GetCurrentMethod().Name);
            }

            UInt16 tag = GetTag(number);
            BlockAddress functionAddress = GetFunctionAddress(number);

            // Takes the first monitor with the matching tag; this relies on WriteToContainer
            // having allocated one under the same tag.
            MonitoringInteger monitor = ProfileHelper.GetAllocBlocks<MonitoringInteger>(
                configContainer, MonitoringFileId,
                monitor1 => (monitor1.Tag == tag))[0];

            if (Log.IsDebugEnabled)
            {
                Log.Debug(String.Format("read monitor: {0}; " +
                    "(monitor.Statussource: {1} <?> scalarMeasurement.MeasurementNotOkSource: {2})",
                    monitor.Address, monitor.Statussource, scalarMeasurement.MeasurementNotOkSource));
            }

            // Consistency checks are skipped when ProfileHelper.checkInactive() returns true.
            // Otherwise any mismatch with the current measurement, source or latch setting throws
            // ProfileConstandException, naming the field.
            if (!ProfileHelper.checkInactive())
            {
                if (monitor.Datasource != scalarSource.Source)
                {
                    throw new ProfileConstandException("monitor.DataSource");
                }
                if (monitor.Statussource != scalarMeasurement.MeasurementNotOkSource)
                {
                    throw new ProfileConstandException("monitor.Statussource");
                }
                if (monitor.Enablelimitsuppr != limitSuppression)
                {
                    throw new ProfileConstandException("monitor.Enablelimitsuppr");
                }
                if (monitor.Threshold.Processvaluemax != Int32.MaxValue)
                {
                    throw new ProfileConstandException("monitor.Threshold.Processvaluemax");
                }
                if (monitor.Enablelatching != Latch_Active)
                {
                    throw new ProfileConstandException("monitor.Enablelatching");
                }
                if (monitor.Resetlatchfct != (Latch_Active ? functionAddress : new BlockAddress(0, 0, 0)))
                {
                    throw new ProfileConstandException("monitor.Resetlatchfct");
                }
            }

            // Limits are read back as raw value less the source offset, times scale, the inverse
            // of the write.
            limitA = (monitor.Threshold.Lowerlimitvalue - ((NumericScalarSource)scalarSource).Offset) * ((NumericScalarSource)scalarSource).Scale;
            limitB = (monitor.Threshold.Upperlimitvalue - ((NumericScalarSource)scalarSource).Offset) * ((NumericScalarSource)scalarSource).Scale;
            // Only the upper hysteresis is read back; the write stored the same value for both
            // lower and upper.
            hysteresis = (monitor.Threshold.Upperhysteresisvalue - ((NumericScalarSource)scalarSource).Offset) * ((NumericScalarSource)scalarSource).Scale;
            // Alarm delay is not stored, so it always reads back as 0.
            alarmDelay = 0;
            result = monitor.Address.GetValueAddr(1);

            if (Log.IsDebugEnabled)
            {
                Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
            }
        }
    }

    /// <summary>
    /// Same as the inside window, but the monitor latches and is reset through the function
    /// address; function code 6.
    /// </summary>
    public class FunctionWindowInsideLatch : FunctionWindowInside
    {
        public FunctionWindowInsideLatch()
            : base("Window (Latch)", "CommonProfileModule", "lblWindowinsideLatch", "lblWindowinsideLatch", 13)
        {
        }

        public override bool Latch_Active { get { return true; } }
    }

    /// <summary>
    /// Outside-window alarm built on the inside monitor with limitA and limitB swapped, so the
    /// monitor's lower limit is limitB and its upper limit is limitA.
    /// </summary>
    public class FunctionWindowOutside : FunctionWindowInside
    {
        protected FunctionWindowOutside(string name, string moduleKey, string displayNameId, string descriptionId, UInt16 funcId)
            : base(name, moduleKey, displayNameId, descriptionId, funcId)
        {
        }

        public FunctionWindowOutside()
            : base("Window", "CommonProfileModule", "lblWindowoutside", "lblWindowoutside", 14)
        {
        }

        public override void WriteToContainer(DravaRia.AtgCommunication.AtgContainer configContainer, byte outputPin, byte number,
            IScalarMeasurement scalarMeasurement, AbstractScalarSource scalarSource, bool limitSuppression,
            double limitA, double limitB, double hysteresis, float alarmDelay, out BlockAddress result)
        {
            // The limits are passed swapped on purpose; ReadFromContainer swaps them back, so
            // callers get their own order on a round trip.
            base.WriteToContainer(configContainer, outputPin, number, scalarMeasurement, scalarSource, limitSuppression,
                limitB, limitA, hysteresis, alarmDelay, out result);

            BsonDocument statusMetaData = ProfileHelper.GetStatusMetaData(configContainer);

            string path = "Data.Alarm" + outputPin + ".";

            // Overrides the function code the base wrote: 10, or 11 with latching.
            statusMetaData.SetElement(path + "Function.C", (UInt16)(Latch_Active ? 11 : 10));

            ProfileHelper.SetStatusMetaData(configContainer, statusMetaData);

            // Called a second time, after the function code has been changed, with the value
            // address returned by the base write.
            WriteStatusMetaData(configContainer, scalarMeasurement, scalarSource, number, outputPin, result);
        }

        public override void ReadFromContainer(DravaRia.AtgCommunication.AtgContainer configContainer, byte number,
            IScalarMeasurement scalarMeasurement, AbstractScalarSource scalarSource, bool limitSuppression,
            out double limitA, out double limitB, out double hysteresis, out float alarmDelay, out BlockAddress result)
        {
            // The out parameters are swapped to undo the swap made on write.
            base.ReadFromContainer(configContainer, number,
                scalarMeasurement, scalarSource, limitSuppression, out limitB, out limitA, out hysteresis, out alarmDelay, out result);
        }
    }

    /// <summary>
    /// Outside window with latching; function code 11.
    /// </summary>
    public class FunctionWindowOutsideLatch : FunctionWindowOutside
    {
        public FunctionWindowOutsideLatch()
            : base("Window (Latch)", "CommonProfileModule", "lblWindowoutsideLatch", "lblWindowoutsideLatch", 15)
        {
        }

        public override bool Latch_Active { get { return true; } }
    }
}
