/*
 * Configures one monitoring block for a check against a lower limit only, and reads it back.
 * WriteToContainer allocates a block tagged with GetTag(number), stores limit A and hysteresis in
 * raw source units, and fixes the upper side to constants. ReadFromContainer finds the block by
 * that tag, checks the fixed fields, and converts limit A and hysteresis back. Write and read must
 * keep the same tag, conversion and constants. FunctionLessThanLatch reuses both methods with
 * latching on.
 */
using System;
using System.Linq;
using System.Reflection;
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using log4net;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using WendyProfileModule.Interfaces;

namespace GalveTo.Profile.Functions {
	/// <summary>
	/// Mirror of the upper-limit function: limit A is active, and limit B is ignored and read back
	/// as 0.0.
	/// </summary>
	public class FunctionLessThan: AbstractTempProcNumericFunction {
		private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// The public constructor uses function id 2; the protected one serves the latching variant
		/// with id 4.
		/// </summary>
		public FunctionLessThan(): base("<= Limit", "GalveTo", "lblLessOrEqualLimit", "lblLessOrEqualLimit", 2) {
		}

		protected FunctionLessThan(string name, string moduleKey, string displayNameId, string descriptionId, ushort funcId)
			: base(name, moduleKey, displayNameId, descriptionId, funcId) {
		}

		public override bool LimitA_Active {
			get { return true; }
		}

		public override bool LimitB_Active {
			get { return false; }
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

		public override void WriteToContainer(
			AtgContainer configContainer, byte outputPin, byte number,
			IScalarMeasurement scalarMeasurement, AbstractScalarSource scalarSource, bool limitSuppression,
			double limitA, double limitB, double hysteresis, float alarmDelay,
			out BlockAddress result) {
			if (Log.IsDebugEnabled)
				Log.Debug(">" + MethodBase.GetCurrentMethod().Name + "(limitA: " + limitA + ", limitB: " + limitB + ", hysteresis: " + hysteresis + ", alarmDelay: " + alarmDelay + ")");

			var tag = GetTag(number);
			var latchResetAddress = GetFunctionAddress(number);

			// Setting the tag inside the allocation callback is what lets ReadFromContainer find
			// this block again.
			var monitor = ProfileHelper.AllocBlocks<Monitoring>(configContainer, 6, 1, (x) => { x.Tag = tag; })[0];
			monitor._DataSource = scalarSource.Source;
			monitor.Statussource = scalarMeasurement.MeasurementNotOkSource;
			monitor.Enablelimitsuppr = limitSuppression;
			// Seconds become whole milliseconds, rounded by Convert.ToInt32; 0.25 s is stored as
			// 250.
			monitor.Delaytimems = Convert.ToInt32(alarmDelay * 1000f);

			// Stored in raw source units via 1 / Scale and the offset; ReadFromContainer removes the
			// offset and multiplies by Scale.
			monitor.Threshold.Lowerlimitvalue = ConvertToFloat(limitA, 1 / ((NumericScalarSource)scalarSource).Scale, ((NumericScalarSource)scalarSource).Offset);
			// Hysteresis is converted like the limit, offset included, and is read back by
			// subtracting the offset. The casts throw InvalidCastException if the source is not a
			// NumericScalarSource.
			monitor.Threshold.Lowerhysteresisvalue = ConvertToFloat(hysteresis, 1 / ((NumericScalarSource)scalarSource).Scale, ((NumericScalarSource)scalarSource).Offset);
			// The upper side is fixed to a constant with zero hysteresis; ReadFromContainer throws
			// if either value differs.
			monitor.Threshold.Upperlimitvalue = 0x7FFFFFFF; // int.MaxValue | set via Compiler TypeCast
			monitor.Threshold.Upperhysteresisvalue = 0;
			monitor.Threshold._ProcessValueMax = int.MaxValue;

			// Latch_Active decides latching, so the latching subclass needs no write logic of its
			// own.
			monitor.Enablelatching = Latch_Active;
			monitor.Resetlatchfct = latchResetAddress;

			// ReadFromContainer computes result the same way from the block it finds.
			result = monitor.Address.GetValueAddr(1);

			if (limitSuppression)
				WriteLimitSuppression(configContainer, scalarMeasurement, scalarSource, monitor);

			if (Log.IsDebugEnabled)
				Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
		}

		/// <summary>
		/// Finds the block by tag; with none found, all outputs are zero and result is an all-zero
		/// address.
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

			// The filter matches the tag written by WriteToContainer; only the first match is
			// used.
			PelraVia.GeneratedCode.Monitoring[] allBlocks = ProfileHelper.GetAllocBlocks<Monitoring>(configContainer, 6, x => x.Tag == tag);
			if (!allBlocks.Any()) {
				limitA = 0.0;
				limitB = 0.0;
				hysteresis = 0.0;
				alarmDelay = 0;
				result = new BlockAddress(0, 0, 0);
				return;
			}
			var monitor = allBlocks.First();

			// Checks run only when checkInactive returns false. They cover the sources, the
			// suppression flag, the fixed upper side, the process-value maximum and the latch
			// fields; lower limit, hysteresis and delay are returned as read. A mismatch throws
			// ProfileConstandException naming the field.
			if (allBlocks.Any() && !ProfileHelper.checkInactive()) {
				if (monitor.Datasource != scalarSource.Source)
					throw new ProfileConstandException("monitor.DataSource");
				if (monitor.Statussource != scalarMeasurement.MeasurementNotOkSource)
					throw new ProfileConstandException("monitor.Statussource");
				if (monitor.Enablelimitsuppr != limitSuppression)
					throw new ProfileConstandException("monitor.Enablelimitsuppr");
				if (monitor.Threshold.Upperlimitvalue != 0x7FFFFFFF)// int.MaxValue | Set via Compiler TypeCast
					throw new ProfileConstandException("monitor.Threshold.Upperlimitvalue");
				if (monitor.Threshold.Upperhysteresisvalue != 0)
					throw new ProfileConstandException("monitor.Threshold.Upperhysteresisvalue");
				if (monitor.Threshold.Processvaluemax != int.MaxValue)
					throw new ProfileConstandException("monitor.Threshold.Processvaluemax");

				if (monitor.Enablelatching != Latch_Active)
					throw new ProfileConstandException("monitor.Enablelatching");
				if (monitor.Resetlatchfct != latchResetAddress)
					throw new ProfileConstandException("monitor.Resetlatchfct");
			}

			// The offset is removed and Scale applied on the way back.
			limitA = (monitor.Threshold.Lowerlimitvalue - ((NumericScalarSource)scalarSource).Offset) * ((NumericScalarSource)scalarSource).Scale;
			// Limit B is inactive here and always reported as 0.0. For limitA above,
			// Lowerlimitvalue 120, Offset 20 and Scale 2 give (120 - 20) * 2 = 200.
			limitB = 0.0;
			hysteresis = (monitor.Threshold.Lowerhysteresisvalue - ((NumericScalarSource)scalarSource).Offset) * ((NumericScalarSource)scalarSource).Scale;
			// Milliseconds go back to seconds, so 250 becomes 0.25.
			alarmDelay = monitor.Delaytimems / 1000f;

			result = monitor.Address.GetValueAddr(1);

			if (Log.IsDebugEnabled)
				Log.Debug("<" + MethodBase.GetCurrentMethod().Name + "(limitA: " + limitA + ", limitB: " + limitB + ", hysteresis: " + hysteresis + ")");
		}
	}
}
