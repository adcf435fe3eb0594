using System.Reflection;
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using BsonParser;
using CommonDeviceInterface.Profile;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using WendyProfileModule.Common;
using WendyProfileModule.Interfaces;
using log4net;
using PelraVia.DefaultDataDescriptions;

namespace CommonProfileModule.Profile.Speed.Functions
{
    /// <summary>
    /// Alarm that trips when the scaled source value reaches or exceeds limit B, with an upper
    /// hysteresis band; subclasses change behaviour only through the overridable flags below.
    /// </summary>
    public class FunctionGreaterThan : AbstractNumericFunction
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public FunctionGreaterThan() : base(">= Limit", "CommonProfileModule", "lblGreaterOrEqualLimit", "lblGreaterOrEqualLimit", 1)
        {
        }

        protected FunctionGreaterThan(string name, string moduleKey, string displayNameId, string descriptionId, ushort funcId) : base(name, moduleKey, displayNameId, descriptionId, funcId)
        {
        }

        #region Overridables

        public override bool LimitA_Active { get { return false; } }
        public override bool LimitB_Active { get { return true; } }
        public override bool Hysteresis_Active { get { return true; } }

        public override bool Latch_Active { get { return false; } }
        public override bool Function_Not_Off { get { return true; } }

        #endregion

        public override void WriteToContainer(AtgContainer configContainer, byte outputPin, byte number, IScalarMeasurement scalarMeasurement, AbstractScalarSource scalarSource, bool limitSuppression, double limitA, double limitB, double hysteresis, float alarmDelay, out BlockAddress result)
        {
            if (Log.IsDebugEnabled) Log.Debug(">" + MethodBase.GetCurrentMethod().Name);

            // container mod: monitor
            ushort _tag = 0;
            BlockAddress ba_FunctionResetLatch = null;

            // Numbers 3 and 4 map to function tags and reset-latch addresses 4 and 5, and
            // ReadFromContainer uses the same mapping; any other number leaves the tag at 0 and
            // the reset-latch address null.
            switch (number)
            {
                case 1: _tag = 49; ba_FunctionResetLatch = SpeedDigitalInViewModel._ba_FunctionResetLatch1; break;
                case 2: _tag = 50; ba_FunctionResetLatch = SpeedDigitalInViewModel._ba_FunctionResetLatch2; break;
                case 3: _tag = 51; ba_FunctionResetLatch = SpeedDigitalInViewModel._ba_FunctionResetLatch4; break;
                case 4: _tag = 52; ba_FunctionResetLatch = SpeedDigitalInViewModel._ba_FunctionResetLatch5; break;
            }
            // Allocates one block in slot 6 tagged with the function tag; ReadFromContainer finds
            // it again by that tag, so the tag chosen for each number must match in both methods.
            MonitoringInteger monitor = ProfileHelper.AllocBlocks<MonitoringInteger>(configContainer, 6, 1, x =>
            {
                x.Tag = _tag;
            })[0];

            // The test source is used only when the measurement supports test values, has them
            // enabled and the source provides one; ReadFromContainer repeats this exact choice for
            // its consistency check.
            if (scalarMeasurement is IScalarMeasurementTestValue && ((IScalarMeasurementTestValue)scalarMeasurement).TestValueEnabled && scalarSource.TestSource != null)
                monitor.Datasource = scalarSource.TestSource;
            else
                monitor.Datasource = scalarSource.Source;

            monitor.Statussource = scalarMeasurement.MeasurementNotOkSource;
            monitor.Enablelimitsuppr = limitSuppression;
            if (Log.IsDebugEnabled) Log.Debug($"write monitor: {monitor.Address}; (monitor.Statussource: {monitor.Statussource} = scalarMeasurement.MeasurementNotOkSource: {scalarMeasurement.MeasurementNotOkSource})");
            // Lower limit at int.MinValue and no lower hysteresis keep the lower side from ever
            // tripping, so only the upper limit is in force; ReadFromContainer rejects any other
            // values.
            monitor.Threshold.Lowerlimitvalue = int.MinValue;
            monitor.Threshold.Lowerhysteresisvalue = 0;
            // Limit and hysteresis are stored as raw integers using the inverse of the source
            // scale and the source offset; ReadFromContainer removes the offset and multiplies by
            // Scale to recover them, so the two conversions must stay inverse.
            monitor.Threshold.Upperlimitvalue = ConvertToInt(limitB, 1.0 / ((NumericScalarSource)scalarSource).Scale, ((NumericScalarSource)scalarSource).Offset);
            monitor.Threshold.Upperhysteresisvalue = ConvertToInt(hysteresis, 1.0 / ((NumericScalarSource)scalarSource).Scale, ((NumericScalarSource)scalarSource).Offset);
            monitor.Threshold._ProcessValueMax = int.MaxValue;
            monitor.Enablelatching = Latch_Active;
            // Without latching the reset source must be address 0, not null; ReadFromContainer
            // compares against new BlockAddress(0).
            monitor.Resetlatchfct = Latch_Active ? ba_FunctionResetLatch : new BlockAddress(0);
            result = monitor.Address.GetValueAddr(1);

            // container mod: event out
            DataCaptureEvt eventOut = configContainer.GetBlock<DataCaptureEvt>((byte)97, 1);
            // Only output pins 1 to 6 get an event route; any other pin leaves the event block
            // unchanged.
            switch (outputPin)
            {
                case 1: eventOut.Datasource[EventIdHelper.GetIDEventIndex((uint)EventIdHelper.SPEED_DO_FCT1)] = monitor.Address.GetValueAddr(1); break;
                case 2: eventOut.Datasource[EventIdHelper.GetIDEventIndex((uint)EventIdHelper.SPEED_DO_FCT2)] = monitor.Address.GetValueAddr(1); break;
                case 3: eventOut.Datasource[EventIdHelper.GetIDEventIndex((uint)EventIdHelper.SPEED_DO_FCT3)] = monitor.Address.GetValueAddr(1); break;
                case 4: eventOut.Datasource[EventIdHelper.GetIDEventIndex((uint)EventIdHelper.SPEED_DO_FCT4)] = monitor.Address.GetValueAddr(1); break;
                case 5: eventOut.Datasource[EventIdHelper.GetIDEventIndex((uint)EventIdHelper.SPEED_DO_FCT5)] = monitor.Address.GetValueAddr(1); break;
                case 6: eventOut.Datasource[EventIdHelper.GetIDEventIndex((uint)EventIdHelper.SPEED_DO_FCT6)] = monitor.Address.GetValueAddr(1); break;
            }

            // container mod: meta data
            WriteStatusMetaData(configContainer,
                scalarMeasurement,
                scalarSource,
                number, outputPin, monitor.Address);

            // limit suppression string for the active alarm dialog

            if (limitSuppression)
            {
                // The status metadata is read, changed and written back as a whole, so each
                // section must fetch it fresh after earlier writes.
                BsonDocument metaDataLimit = ProfileHelper.GetStatusMetaData(configContainer);
                MonitorStateConst mon = new MonitorStateConst();

                BlockAddress ba_SystemState = new BlockAddress(25, 1, 0);

                // Monitoring status entries are indexed from zero while monitor indices start at
                // 1, so Index - 1 selects this monitor's entry.
                BlockDataSource m = ba_SystemState.CreateBlockDataSource<SystemStatus, ushort>(blk =>
                    blk._MonitoringStatus[monitor.Index - 1], 2, mon._STATUS_MON_SUPPR_ACTIVE);

                // The device channel is reported as channel 1; any other channel uses its own enum
                // value.
                LimitHelper.SetMetaDataLimitSuppression(metaDataLimit, scalarMeasurement.MetaDataGuiPath, m, scalarMeasurement.MeasureChannel, scalarMeasurement.MeasureChannel == ChannelEnum.ChannelComb ? 1 : (int)scalarMeasurement.MeasureChannel);
                ProfileHelper.SetStatusMetaData(configContainer, metaDataLimit);
            }

            // limit alarm message
            MonitorStateConst mon_old = new MonitorStateConst();

            BsonDocument metaDataLimitAlarm = ProfileHelper.GetStatusMetaData(configContainer);
            string pathLimitAlarm = "Data.Alarm" + outputPin + ".";
            metaDataLimitAlarm.SetElement(pathLimitAlarm + "DataSource.C", scalarSource.Id);
            // Function code 2 marks a latching alarm and 1 a non-latching one.
            metaDataLimitAlarm.SetElement(pathLimitAlarm + "Function.C", (ushort)(Latch_Active ? 2 : 1));
            metaDataLimitAlarm.SetElement(pathLimitAlarm + "Limit.C", limitB);
            // *LimitA of lower or between only
            metaDataLimitAlarm.SetElement(pathLimitAlarm + "Limit.U", i18nManager.GetUnitId(scalarSource.UnitId));
            // This function has no second limit, so Limit2 is always written as 0.0.
            metaDataLimitAlarm.SetElement(pathLimitAlarm + "Limit2.C", 0.0);
            metaDataLimitAlarm.SetElement(pathLimitAlarm + "Limit2.U", i18nManager.GetUnitId(scalarSource.UnitId));
            metaDataLimitAlarm.SetElement(pathLimitAlarm + "Hysteresis.C", hysteresis);
            metaDataLimitAlarm.SetElement(pathLimitAlarm + "Hysteresis.U", i18nManager.GetUnitId(scalarSource.UnitId));

            BlockDataSource is_ = new BlockAddress(25, 1, 0).CreateBlockDataSource<SystemStatus, ushort>(blk =>
                blk._MonitoringStatus[monitor.Index - 1], 2, mon_old.STATUS_MON_IS_NOK);

            metaDataLimitAlarm.SetElement(pathLimitAlarm + "State.DS", is_);

            // As with the event routing, pins outside 1 to 6 get no event id or initial value in
            // the alarm metadata.
            switch (outputPin)
            {
                case 1: metaDataLimitAlarm.SetElement(pathLimitAlarm + "State.EVT", EventIdHelper.GetIDEventID((uint)EventIdHelper.SPEED_DO_FCT1));
                    metaDataLimitAlarm.SetElement(pathLimitAlarm + "State.IV", true);
                    break;
                case 2: metaDataLimitAlarm.SetElement(pathLimitAlarm + "State.EVT", EventIdHelper.GetIDEventID((uint)EventIdHelper.SPEED_DO_FCT2));
                    metaDataLimitAlarm.SetElement(pathLimitAlarm + "State.IV", true);
                    break;
                case 3: metaDataLimitAlarm.SetElement(pathLimitAlarm + "State.EVT", EventIdHelper.GetIDEventID((uint)EventIdHelper.SPEED_DO_FCT3));
                    metaDataLimitAlarm.SetElement(pathLimitAlarm + "State.IV", true);
                    break;
                case 4: metaDataLimitAlarm.SetElement(pathLimitAlarm + "State.EVT", EventIdHelper.GetIDEventID((uint)EventIdHelper.SPEED_DO_FCT4));
                    metaDataLimitAlarm.SetElement(pathLimitAlarm + "State.IV", true);
                    break;
                case 5: metaDataLimitAlarm.SetElement(pathLimitAlarm + "State.EVT", EventIdHelper.GetIDEventID((uint)EventIdHelper.SPEED_DO_FCT5));
                    metaDataLimitAlarm.SetElement(pathLimitAlarm + "State.IV", true);
                    break;
                case 6: metaDataLimitAlarm.SetElement(pathLimitAlarm + "State.EVT", EventIdHelper.GetIDEventID((uint)EventIdHelper.SPEED_DO_FCT6));
                    metaDataLimitAlarm.SetElement(pathLimitAlarm + "State.IV", true);
                    break;
            }
            ProfileHelper.SetStatusMetaData(configContainer, metaDataLimitAlarm);

            if (Log.IsDebugEnabled) Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Reads the monitor back by its tag and, unless checks are inactive, throws
        /// ProfileConstandException when any fixed field differs from what WriteToContainer would
        /// write.
        /// </summary>
        public override void ReadFromContainer(AtgContainer configContainer, byte number, IScalarMeasurement scalarMeasurement, AbstractScalarSource scalarSource, bool limitSuppression, out double limitA, out double limitB, out double hysteresis, out float alarmDelay, out BlockAddress result)
        {
            if (Log.IsDebugEnabled) Log.Debug(">" + MethodBase.GetCurrentMethod().Name);

            // container mod: monitor
            ushort _tag = 0;
            BlockAddress ba_FunctionResetLatch = null;

            switch (number)
            {
                case 1: _tag = 49; ba_FunctionResetLatch = SpeedDigitalInViewModel._ba_FunctionResetLatch1; break;
                case 2: _tag = 50; ba_FunctionResetLatch = SpeedDigitalInViewModel._ba_FunctionResetLatch2; break;
                case 3: _tag = 51; ba_FunctionResetLatch = SpeedDigitalInViewModel._ba_FunctionResetLatch4; break;
                case 4: _tag = 52; ba_FunctionResetLatch = SpeedDigitalInViewModel._ba_FunctionResetLatch5; break;
            }
            // Takes the first monitor with the tag; if no monitor has the tag, indexing [0] fails.
            MonitoringInteger monitor = ProfileHelper.GetAllocBlocks<MonitoringInteger>(configContainer, 6, x => x.Tag == _tag)[0];
            if (Log.IsDebugEnabled) Log.Debug($"read monitor: {monitor.Address}; (monitor.Statussource: {monitor.Statussource} <?> scalarMeasurement.MeasurementNotOkSource: {scalarMeasurement.MeasurementNotOkSource})");

            if (ProfileHelper.checkInactive() == false)
            {
                // error check (inconsistent profile <-> binary)
                BlockAddress testDatasource;

                if (scalarMeasurement is IScalarMeasurementTestValue && ((IScalarMeasurementTestValue)scalarMeasurement).TestValueEnabled && scalarSource.TestSource != null)
                    testDatasource = scalarSource.TestSource;
                else
                    testDatasource = scalarSource.Source;

                if (monitor.Datasource != testDatasource) throw new ProfileConstandException("monitor.DataSource");
                if (monitor.Statussource != scalarMeasurement.MeasurementNotOkSource) throw new ProfileConstandException("monitor.Statussource");
                if (monitor.Enablelimitsuppr != limitSuppression) throw new ProfileConstandException("monitor.Enablelimitsuppr");
                if (monitor.Threshold.Lowerlimitvalue != int.MinValue) throw new ProfileConstandException("monitor.Threshold.Lowerlimitvalue");
                if (monitor.Threshold.Lowerhysteresisvalue != 0) throw new ProfileConstandException("monitor.Threshold.Lowerhysteresisvalue");
                // The written field is _ProcessValueMax; this check reads it through
                // Processvaluemax.
                if (monitor.Threshold.Processvaluemax != int.MaxValue) throw new ProfileConstandException("monitor.Threshold.Processvaluemax");
                if (monitor.Enablelatching != Latch_Active) throw new ProfileConstandException("monitor.Enablelatching");
                if (monitor.Resetlatchfct != (Latch_Active ? ba_FunctionResetLatch : new BlockAddress(0))) throw new ProfileConstandException("monitor.Resetlatchfct");
            }

            // read values
            limitB = (monitor.Threshold.Upperlimitvalue - ((NumericScalarSource)scalarSource).Offset) * ((NumericScalarSource)scalarSource).Scale;
            // This function has no lower limit or alarm delay, so fixed values are returned.
            limitA = 0.0;
            hysteresis = (monitor.Threshold.Upperhysteresisvalue - ((NumericScalarSource)scalarSource).Offset) * ((NumericScalarSource)scalarSource).Scale;
            alarmDelay = 0;
            result = monitor.Address.GetValueAddr(1);

            if (Log.IsDebugEnabled) Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
        }
    }
}
