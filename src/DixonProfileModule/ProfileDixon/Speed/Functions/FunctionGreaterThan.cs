/*
 * Configures and reads back an upper-limit monitor for a speed digital output. WriteToContainer
 * allocates a tagged MonitoringInteger block, points it at the measured or test source, fills only
 * the upper threshold and hysteresis, routes the monitor's value address into the capture event
 * slot for the output pin, and writes gauge, limit-suppression and alarm entries into the status
 * metadata. ReadFromContainer finds the block again by the same tag, checks its fixed fields
 * against what the write sets unless ProfileHelper.checkInactive() returns true, and converts the
 * stored integers back into limit and hysteresis values. The property overrides make only limit B
 * and hysteresis active, with latching off.
 */
using System;
using log4net;
using DravaRia.AtgCommunication;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using BsonParser;
using WendyProfileModule;
using WendyProfileModule.Interfaces;
using WendyBaseInterface.WendyProfile;
using CommonDeviceInterface.Profile;
using DixonProfileModule.Common;

namespace DixonProfileModule.ProfileDixon.Speed.Functions
{
	/// <summary>
	/// Latch_Active is read both for the monitor's latching and for the stored Function code, so a
	/// subclass can switch latching by overriding that property alone.
	/// </summary>
	public class FunctionGreaterThan : AbstractNumericFunction
	{
		private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// Function id 1 uses the same label for display name and description; the protected
		/// constructor lets subclasses pass their own id and labels.
		/// </summary>
		public FunctionGreaterThan()
            : base(">= Limit", "DixonProfileModule", "lblGreaterOrEqualLimit", "lblGreaterOrEqualLimit", 1)
        {
        }
        
        protected FunctionGreaterThan(string name, string moduleKey, string displayNameId, string descriptionId, ushort funcId) 
			: base(name, moduleKey, displayNameId, descriptionId, funcId)
		{
		}

		#region properties
        
		/// <summary>
		/// With limit A off, the write pins the lower threshold to Int32.MinValue and
		/// ReadFromContainer returns limitA as 0.
		/// </summary>
		public override bool LimitA_Active
		{
			get { return false; }
		}
        
		public override bool LimitB_Active
		{
			get { return true; }
		}

		public override bool Hysteresis_Active
		{
			get { return true; }
		}

		public override bool Latch_Active
		{
			get { return false; }
		}

		public override bool Function_Not_Off
		{
			get { return true; }
		}

		#region Integer
		/// <summary>
		/// number (1 to 4) selects the monitor tag and reset-latch function, while outputPin (1 to
		/// 6) selects the capture event slot and the Data.Alarm&lt;pin&gt; entry.
		/// </summary>
		public override void WriteToContainer(AtgContainer configContainer, byte outputPin, byte number, IScalarMeasurement scalarMeasurement, AbstractScalarSource scalarSource, bool limitSuppression, double limitA, double limitB, double hysteresis, float alarmDelay, out BlockAddress result)
		{
			if (Log.IsDebugEnabled)
                Log.Debug(">" + System.Reflection.MethodBase.GetCurrentMethod().Name);

			// benoetigten Monitor einrichten
			ushort tag = 0;
			// For number 3 this gives tag 51 and _ba_FunctionResetLatch4; a number outside 1 to 4
			// leaves tag 0 and fctAddress null.
			BlockAddress fctAddress = null;
			switch(number)
			{
				case 1: tag = 49; fctAddress = SpeedDigitalInViewModel._ba_FunctionResetLatch1; break;
				case 2: tag = 50; fctAddress = SpeedDigitalInViewModel._ba_FunctionResetLatch2; break;
				case 3: tag = 51; fctAddress = SpeedDigitalInViewModel._ba_FunctionResetLatch4; break;
				case 4: tag = 52; fctAddress = SpeedDigitalInViewModel._ba_FunctionResetLatch5; break;
                    
			}
			// The tag set here is what ReadFromContainer matches to find this block later, so both
			// switches must pair each number with the same tag.
			var monitor = ProfileHelper.AllocBlocks<MonitoringInteger>(configContainer, 6, 1, (x) => x.Tag = tag)[0];


			// The test source is monitored only when the measurement supports test values, has
			// them enabled and the source has a TestSource; otherwise the normal Source is used,
			// and ReadFromContainer repeats this choice for its check.
			if (scalarMeasurement is IScalarMeasurementTestValue)
			{
				monitor.Datasource = ((scalarMeasurement as IScalarMeasurementTestValue).TestValueEnabled 
					&& scalarSource.TestSource != null) ? scalarSource.TestSource : scalarSource.Source;
			}
			else
			{
				monitor.Datasource = scalarSource.Source;
			}
			
			monitor.Statussource = scalarMeasurement.MeasurementNotOkSource;
			monitor.Enablelimitsuppr = limitSuppression;

			if (Log.IsDebugEnabled)
                Log.Debug(string.Format("write monitor: {0}; (monitor.Statussource: {1} = scalarMeasurement.MeasurementNotOkSource: {2})", monitor.Address, monitor.Statussource, scalarMeasurement.MeasurementNotOkSource));

			// Only the upper side is live: the lower limit goes to Int32.MinValue with zero
			// hysteresis and the process maximum to Int32.MaxValue, the constants
			// ReadFromContainer expects.
			monitor.Threshold.Lowerlimitvalue = Int32.MinValue;
			monitor.Threshold.Lowerhysteresisvalue = 0;
			// Limit and hysteresis are converted into the monitor's integer units using the
			// reciprocal of Scale and the source Offset.
			monitor.Threshold.Upperlimitvalue = ConvertToInt(limitB, 1 / ((NumericScalarSource)scalarSource).Scale, ((NumericScalarSource)scalarSource).Offset);
			monitor.Threshold.Upperhysteresisvalue = ConvertToInt(hysteresis, 1 / ((NumericScalarSource)scalarSource).Scale, ((NumericScalarSource)scalarSource).Offset);
			monitor.Threshold._ProcessValueMax = Int32.MaxValue;
			monitor.Enablelatching = Latch_Active;
			monitor.Resetlatchfct = fctAddress;
			// The out result and the capture event slot below both receive value address 1 of this
			// monitor.
			result = monitor.Address.GetValueAddr(1);

            var evtBlock = configContainer.GetBlock<DataCaptureEvt>(97, 1);
            // Pins 1 to 6 write into the slot for event ids 2305u to 2310u respectively; any other
            // pin leaves the capture event block unchanged.
            switch(outputPin)
            {
                case 1: evtBlock.Datasource[WendyProfileModule.Common.EventIdHelper.GetIDEventIndex(2305u)] = monitor.Address.GetValueAddr(1);
                    break;
                case 2: evtBlock.Datasource[WendyProfileModule.Common.EventIdHelper.GetIDEventIndex(2306u)] = monitor.Address.GetValueAddr(1);
                    break;
                case 3: evtBlock.Datasource[WendyProfileModule.Common.EventIdHelper.GetIDEventIndex(2307u)] = monitor.Address.GetValueAddr(1);
                    break;
                case 4: evtBlock.Datasource[WendyProfileModule.Common.EventIdHelper.GetIDEventIndex(2308u)] = monitor.Address.GetValueAddr(1);
                    break;
                case 5: evtBlock.Datasource[WendyProfileModule.Common.EventIdHelper.GetIDEventIndex(2309u)] = monitor.Address.GetValueAddr(1);
                    break;
                case 6: evtBlock.Datasource[WendyProfileModule.Common.EventIdHelper.GetIDEventIndex(2310u)] = monitor.Address.GetValueAddr(1);
                    break;
            }


			// Passes number and outputPin in that order, then the monitor address, so the gauge
			// metadata is bound to the block just configured.
			WriteStatusMetaData(configContainer, scalarMeasurement, scalarSource, number, outputPin, monitor.Address);

			///////////////////////////////////////////////
			// Alarm Meta Data

			if(limitSuppression)
			{
				// A combined channel is passed as index 1; any other channel passes its own
				// numeric value.
				var bsonDocument = ProfileHelper.GetStatusMetaData(configContainer);

				var DSMonitoring = global::DixonProfileModule.Common.MonitoringBlockDataSourceHelper.CreateMonitoringSupprActiveBDS(monitor.Index);

				LimitHelper.SetMetaDataLimitSuppression(bsonDocument, scalarMeasurement.MetaDataGuiPath, scalarMeasurement.MeasureChannel,
					scalarMeasurement.MeasureChannel == ChannelEnum.ChannelComb ? 1 : (int)scalarMeasurement.MeasureChannel, DSMonitoring, @"lblActive", null, true);

				ProfileHelper.SetStatusMetaData(configContainer, bsonDocument);
			}

			var statusData = ProfileHelper.GetStatusMetaData(configContainer);

		    // Each output pin has its own alarm entry, for example pin 3 writes under Data.Alarm3.
		    var path = @"Data.Alarm" + outputPin + ".";
            statusData.SetElement(path + "DataSource.C", scalarSource.Id);
            statusData.SetElement(path + "Function.C", (ushort)(Latch_Active ? 2 : 1)); //1=GreaterThanLimit, 2=GreaterThanLimitLatch
            // Limit and Hysteresis hold the values as passed in, not the converted integers;
            // Limit2 is 0.0 because this function has no lower limit.
            statusData.SetElement(path + "Limit.C", limitB);
            statusData.SetElement(path + "Limit.U", i18nManager.GetUnitId(scalarSource.UnitId));
            statusData.SetElement(path + "Limit2.C", 0.0d);
            statusData.SetElement(path + "Limit2.U", i18nManager.GetUnitId(scalarSource.UnitId));
            statusData.SetElement(path + "Hysteresis.C", hysteresis);
            statusData.SetElement(path + "Hysteresis.U", i18nManager.GetUnitId(scalarSource.UnitId));
			var DSMonitoringNOK = global::DixonProfileModule.Common.MonitoringBlockDataSourceHelper.CreateMonitoringNokBDS(monitor.Index);
		    statusData.SetElement(path + "State.DS", DSMonitoringNOK);
            // Pins 1 to 6 get event ids 2305u to 2310u, matching the event slots wired above, plus
            // State.IV true; any other pin gets neither entry.
            switch(outputPin)
            {
                case 1 : statusData.SetElement(path + "State.EVT", WendyProfileModule.Common.EventIdHelper.GetIDEventID(2305u));
                         statusData.SetElement(path + "State.IV", true);
                    break;
                case 2 : statusData.SetElement(path + "State.EVT", WendyProfileModule.Common.EventIdHelper.GetIDEventID(2306u));
                         statusData.SetElement(path + "State.IV", true);
                    break;
                	case 3 : statusData.SetElement(path + "State.EVT", WendyProfileModule.Common.EventIdHelper.GetIDEventID(2307u));
                         statusData.SetElement(path + "State.IV", true);
                    break;
                    case 4 : statusData.SetElement(path + "State.EVT", WendyProfileModule.Common.EventIdHelper.GetIDEventID(2308u));
                         statusData.SetElement(path + "State.IV", true);
                    break;
                    case 5 : statusData.SetElement(path + "State.EVT", WendyProfileModule.Common.EventIdHelper.GetIDEventID(2309u));
                         statusData.SetElement(path + "State.IV", true);
                    break;
                    case 6 : statusData.SetElement(path + "State.EVT", WendyProfileModule.Common.EventIdHelper.GetIDEventID(2310u));
                         statusData.SetElement(path + "State.IV", true);
                    break;
            }

			ProfileHelper.SetStatusMetaData(configContainer, statusData);

            if (Log.IsDebugEnabled)
                Log.Debug("<" + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

		/// <summary>
		/// The caller must pass the same number used for the write, because the tag lookup, not the
		/// output pin, identifies the monitor block.
		/// </summary>
		public override void ReadFromContainer(
			AtgContainer configContainer,
			byte number,
			IScalarMeasurement scalarMeasurement,
			AbstractScalarSource scalarSource,
			bool limitSuppression,
			out double limitA,
			out double limitB,
			out double hysteresis,
			out float alarmDelay,
			out BlockAddress result)
		{
            if (Log.IsDebugEnabled)
                Log.Debug(">" + System.Reflection.MethodBase.GetCurrentMethod().Name);

			ushort tag = 0;
			BlockAddress fctAddress = null;
			switch(number)
			{
				case 1: tag = 49; fctAddress = SpeedDigitalInViewModel._ba_FunctionResetLatch1; break;
				case 2: tag = 50; fctAddress = SpeedDigitalInViewModel._ba_FunctionResetLatch2; break;
				case 3: tag = 51; fctAddress = SpeedDigitalInViewModel._ba_FunctionResetLatch4; break;
				case 4: tag = 52; fctAddress = SpeedDigitalInViewModel._ba_FunctionResetLatch5; break;
                    
			}
			// Takes the first block whose Tag equals the tag for this number; a number outside 1
			// to 4 searches for tag 0.
			var monitor = ProfileHelper.GetAllocBlocks<MonitoringInteger>(
				configContainer, 
				6,
				(x) => x.Tag == tag)[0];


			if(Log.IsDebugEnabled) 
				Log.Debug(string.Format("read monitor: {0}; (monitor.Statussource: {1} <?> scalarMeasurement.MeasurementNotOkSource: {2})", monitor.Address, monitor.Statussource, scalarMeasurement.MeasurementNotOkSource));


			// When checkInactive() returns false, each fixed field must equal what
			// WriteToContainer sets for these arguments; the first mismatch, in the order below,
			// throws ProfileConstandException naming that field.
			if(!ProfileHelper.checkInactive())
			{
				BlockAddress ba_DataSource = null;
				if (scalarMeasurement is IScalarMeasurementTestValue)
				{
					ba_DataSource = ((scalarMeasurement as IScalarMeasurementTestValue).TestValueEnabled 
						&& scalarSource.TestSource != null) ? scalarSource.TestSource : scalarSource.Source;
				}
				else
				{
					ba_DataSource = scalarSource.Source;
				}
				
				if (monitor.Datasource != ba_DataSource)
					throw new ProfileConstandException("monitor.DataSource");
				if(monitor.Statussource != scalarMeasurement.MeasurementNotOkSource)
					throw new ProfileConstandException("monitor.Statussource");
				if(monitor.Enablelimitsuppr != limitSuppression)
					throw new ProfileConstandException("monitor.Enablelimitsuppr");
				if(monitor.Threshold.Lowerlimitvalue != Int32.MinValue)
					throw new ProfileConstandException("monitor.Threshold.Lowerlimitvalue");
				if(monitor.Threshold.Lowerhysteresisvalue != 0)
					throw new ProfileConstandException("monitor.Threshold.Lowerhysteresisvalue");
				if(monitor.Threshold.Processvaluemax != Int32.MaxValue)
					throw new ProfileConstandException("monitor.Threshold.Processvaluemax");
				if(monitor.Enablelatching != Latch_Active)
					throw new ProfileConstandException("monitor.Enablelatching");
				if(monitor.Resetlatchfct != fctAddress)
					throw new ProfileConstandException("monitor.Resetlatchfct");
			}
            

			// This conversion subtracts Offset and multiplies by Scale, the inverse of the write.
			limitB = (monitor.Threshold.Upperlimitvalue - ((NumericScalarSource)scalarSource).Offset) * ((NumericScalarSource)scalarSource).Scale;
			// limitA and alarmDelay come back as 0 because the monitor stores no lower limit or
			// delay for this function.
			limitA = 0.0d;
			hysteresis = (monitor.Threshold.Upperhysteresisvalue - ((NumericScalarSource)scalarSource).Offset) * ((NumericScalarSource)scalarSource).Scale;
			alarmDelay = 0.0f;
			// The same value address 1 that WriteToContainer returns for this monitor.
			result = monitor.Address.GetValueAddr(1);

            if (Log.IsDebugEnabled)
                Log.Debug("<" + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }
		#endregion
		#endregion
		}
}
