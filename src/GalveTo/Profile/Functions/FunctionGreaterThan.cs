/*
 * Configures one monitoring block in a configuration container for a check against an upper limit
 * only, and reads it back. WriteToContainer allocates a block tagged with GetTag(number), fills in
 * its sources, delay and thresholds, and returns an address from it. ReadFromContainer finds the
 * block by the same tag, checks the fields that WriteToContainer fixes, and converts the stored
 * thresholds back to user units. The two methods must agree on tag, conversion and fixed values,
 * so a change in one needs the matching change in the other. FunctionGreaterThanLatch changes only
 * constructor arguments and one property.
 */
using System;
using System.Reflection;
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using log4net;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using WendyProfileModule.Interfaces;

namespace GalveTo.Profile.Functions {
	/// <summary>
	/// Limit B is the only active limit; limit A is ignored on write and always read back as 0.0.
	/// </summary>
	public class FunctionGreaterThan: AbstractTempProcNumericFunction {
		private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// The public constructor gives the plain variant function id 1; the protected one lets
		/// FunctionGreaterThanLatch pass its own name, labels and id 3.
		/// </summary>
		public FunctionGreaterThan(): base(">= Limit", "GalveTo", "lblGreaterOrEqualLimit", "lblGreaterOrEqualLimit", 1) {
		}

		protected FunctionGreaterThan(string name, string moduleKey, string displayNameId, string descriptionId, ushort funcId)
			: base(name, moduleKey, displayNameId, descriptionId, funcId) {
		}

		/// <summary>
		/// These flags tell callers which inputs apply here: limit B, hysteresis and alarm delay
		/// are used, and latching is off.
		/// </summary>
		public override bool LimitA_Active {
			get { return false; }
		}

		public override bool LimitB_Active {
			get { return true; }
		}

		public override bool Hysteresis_Active {
			get { return true; }
		}

		public override bool Latch_Active {
			get { return false; }
		}

		public override bool AlarmDelay_Active {
			get { return true; }
		}

		public override bool Function_Not_Off {
			get { return true; }
		}

		/// <summary>
		/// Builds the block in this order: allocate it with the tag, set sources and delay, set
		/// thresholds, set the latch fields, then add limit suppression if requested.
		/// </summary>
		public override void WriteToContainer(
			AtgContainer configContainer, byte outputPin, byte number,
			IScalarMeasurement scalarMeasurement, AbstractScalarSource scalarSource, bool limitSuppression,
			double limitA, double limitB, double hysteresis, float alarmDelay,
			out BlockAddress result) {
			if (Log.IsDebugEnabled)
				Log.Debug(">" + MethodBase.GetCurrentMethod().Name + "(limitA: " + limitA + ", limitB: " + limitB + ", hysteresis: " + hysteresis + ", alarmDelay: " + alarmDelay + ")");

			var tag = GetTag(number);
			var latchResetAddress = GetFunctionAddress(number);

			// The tag is set inside the allocation callback, so ReadFromContainer can later find
			// this block with x.Tag == tag; only the first element of the returned array is used.
			var monitor = ProfileHelper.AllocBlocks<Monitoring>(configContainer, 6, 1, (x) => { x.Tag = tag; })[0];
			monitor.Datasource = scalarSource.Source;
			monitor.Statussource = scalarMeasurement.MeasurementNotOkSource;
			monitor.Enablelimitsuppr = limitSuppression;
			// Convert.ToInt32 rounds to the nearest integer, ties to even, so parts below a
			// millisecond are lost; 1.5 s is stored as 1500.
			monitor.Delaytimems = Convert.ToInt32(alarmDelay * 1000f);

			if (Log.IsDebugEnabled)
				Log.Debug($"write monitor: {monitor.Address}; (monitor.Statussource: {monitor.Statussource} = scalarMeasurement.MeasurementNotOkSource: {scalarMeasurement.MeasurementNotOkSource})");

			// The lower side gets a fixed constant and zero hysteresis; ReadFromContainer throws
			// if either differs, so both places must change together.
			monitor.Threshold.Lowerlimitvalue = -0x7FFFFFFF; // int.MinValue | set via Compiler TypeCast
			monitor.Threshold.Lowerhysteresisvalue = 0;
			// Limits are passed with 1 / Scale and the source offset so the stored value is in raw
			// source units; reading removes the offset and multiplies by Scale to get back.
			monitor.Threshold.Upperlimitvalue = ConvertToFloat(limitB, 1 / ((NumericScalarSource)scalarSource).Scale, ((NumericScalarSource)scalarSource).Offset);
			// Hysteresis is converted with the same Scale and Offset as the limit, and
			// ReadFromContainer subtracts the offset from it as well. The casts throw
			// InvalidCastException if the source is not a NumericScalarSource, and by then the
			// block is already allocated.
			monitor.Threshold.Upperhysteresisvalue = ConvertToFloat(hysteresis, 1 / ((NumericScalarSource)scalarSource).Scale, ((NumericScalarSource)scalarSource).Offset);
			monitor.Threshold.Processvaluemax = int.MaxValue;

			// Latching follows Latch_Active, so FunctionGreaterThanLatch gets a latching block
			// from this same code; the reset address is written either way.
			monitor.Enablelatching = Latch_Active;
			monitor.Resetlatchfct = latchResetAddress;

			// ReadFromContainer computes result the same way from the found block, so a round trip
			// yields the same address.
			result = monitor.Address.GetValueAddr(1);

			// Extra suppression blocks are written only when requested; the flag itself is stored
			// on the monitor in every case and compared on read.
			if (limitSuppression)
				WriteLimitSuppression(configContainer, scalarMeasurement, scalarSource, monitor);

			if (Log.IsDebugEnabled)
				Log.Debug($"written to Container: Lowerlimitvalue: {monitor.Threshold.Lowerlimitvalue}; Lowerhysteresisvalue: {monitor.Threshold.Lowerhysteresisvalue}, Upperlimitvalue: {monitor.Threshold.Upperlimitvalue}, Upperhysteresisvalue: {monitor.Threshold.Upperhysteresisvalue}, latch: {Latch_Active}, chNumber: {number}, tag: {tag}");
			if (Log.IsDebugEnabled)
				Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
		}

		/// <summary>
		/// Uses the first block with this number's tag. If none is found, every output is zero and
		/// result is an all-zero address. Example: Upperlimitvalue 250, Offset 50 and Scale 0.5
		/// give limitB = (250 - 50) * 0.5 = 100.
		/// </summary>
		public override void ReadFromContainer(
			AtgContainer configContainer, byte number,
			IScalarMeasurement scalarMeasurement, AbstractScalarSource scalarSource, bool limitSuppression,
			out double limitA, out double limitB, out double hysteresis, out float alarmDelay,
			out BlockAddress result) {
			if (Log.IsDebugEnabled)
				Log.Debug(">" + MethodBase.GetCurrentMethod().Name);

			var tag = GetTag(number);
			var latchResetAddress = GetFunctionAddress(number);

			var allBlocks = ProfileHelper.GetAllocBlocks<Monitoring>(configContainer, 6, x => x.Tag == tag);
			if (allBlocks.Length > 0) {
				var monitor = allBlocks[0];
				if (Log.IsDebugEnabled)
					Log.Debug($"read from Container: Lowerlimitvalue: {monitor.Threshold.Lowerlimitvalue}; Lowerhysteresisvalue: {monitor.Threshold.Lowerhysteresisvalue}, Upperlimitvalue: {monitor.Threshold.Upperlimitvalue}, Upperhysteresisvalue: {monitor.Threshold.Upperhysteresisvalue}, latch: {Latch_Active}, chNumber: {number}, tag: {tag}");
				if (Log.IsDebugEnabled)
					Log.Debug($"read monitor: {monitor.Address}; (monitor.Statussource: {monitor.Statussource} <?> scalarMeasurement.MeasurementNotOkSource: {scalarMeasurement.MeasurementNotOkSource})");

				// Checks run only when checkInactive returns false. They compare the sources, the
				// suppression flag, the fixed lower side, the process-value maximum and the latch
				// fields; the delay and the converted thresholds are not compared. Each mismatch
				// throws ProfileConstandException naming the field.
				if (!ProfileHelper.checkInactive()) {
					if (monitor.Datasource != scalarSource.Source)
						throw new ProfileConstandException("monitor.DataSource");
					if (monitor.Statussource != scalarMeasurement.MeasurementNotOkSource)
						throw new ProfileConstandException("monitor.Statussource");
					if (monitor.Enablelimitsuppr != limitSuppression)
						throw new ProfileConstandException("monitor.Enablelimitsuppr");
					if (monitor.Threshold.Lowerlimitvalue != -0x7FFFFFFF) // int.MinValue | Set via Compiler TypeCast
						throw new ProfileConstandException("monitor.Threshold.Lowerlimitvalue");
					if (monitor.Threshold.Lowerhysteresisvalue != 0)
						throw new ProfileConstandException("monitor.Threshold.Lowerhysteresisvalue");
					if (monitor.Threshold.Processvaluemax != int.MaxValue)
						throw new ProfileConstandException("monitor.Threshold.Processvaluemax");

					if (monitor.Enablelatching != Latch_Active)
						throw new ProfileConstandException("monitor.Enablelatching");
					if (monitor.Resetlatchfct != latchResetAddress)
						throw new ProfileConstandException("monitor.Resetlatchfct");
				}

				// Limit A is not part of this function, so it is always reported as 0.0.
				limitA = 0.0;
				// The offset is removed and Scale applied when converting back to user units.
				limitB = (monitor.Threshold.Upperlimitvalue - ((NumericScalarSource)scalarSource).Offset) * ((NumericScalarSource)scalarSource).Scale;
				hysteresis = (monitor.Threshold.Upperhysteresisvalue - ((NumericScalarSource)scalarSource).Offset) * ((NumericScalarSource)scalarSource).Scale;
				// Dividing by 1000f turns milliseconds back into seconds, so 1500 becomes 1.5.
				alarmDelay = monitor.Delaytimems / 1000f;

				result = monitor.Address.GetValueAddr(1);
			} else {
				limitA = 0.0;
				limitB = 0.0;
				hysteresis = 0.0;
				alarmDelay = 0;
				result = new BlockAddress(0, 0, 0);
			}

			if (Log.IsDebugEnabled)
				Log.Debug("<" + MethodBase.GetCurrentMethod().Name + "(limitA: " + limitA + ", limitB: " + limitB + ", hysteresis: " + hysteresis + ")");
		}
	}
}
