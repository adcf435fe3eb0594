/*
 * Configures one monitoring block with both a lower and an upper limit, and reads it back.
 * WriteToContainer allocates a block tagged with GetTag(number) and stores limit A, limit B and
 * the hysteresis for both sides in raw source units. ReadFromContainer finds the block by that
 * tag, checks the sources, flags and latch fields, and converts both limits and the hysteresis
 * back. Both methods must keep the same tag and conversion. FunctionWindowLatch reuses them with
 * latching on.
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
	/// Both limits are active, so neither side is fixed to constants as in the single-limit
	/// functions.
	/// </summary>
	public class FunctionWindow: AbstractTempProcNumericFunction {
		private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// The public constructor uses function id 5; the protected one serves the latching variant
		/// with id 6.
		/// </summary>
		public FunctionWindow(): base("Window", "GalveTo", "lblWindow", "lblWindow", 5) {
		}

		protected FunctionWindow(string name, string moduleKey, string displayNameId, string descriptionId, ushort funcId)
			: base(name, moduleKey, displayNameId, descriptionId, funcId) {
		}

		public override bool LimitA_Active {
			get { return true; }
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

		public override void WriteToContainer(
			AtgContainer configContainer, byte outputPin, byte number,
			IScalarMeasurement scalarMeasurement, AbstractScalarSource scalarSource, bool limitSuppression,
			double limitA, double limitB, double hysteresis, float alarmDelay,
			out BlockAddress result) {
			if (Log.IsDebugEnabled)
				Log.Debug(">" + MethodBase.GetCurrentMethod().Name + "(limitA: " + limitA + ", limitB: " + limitB + ", hysteresis: " + hysteresis + ", alarmDelay: " + alarmDelay + ")");

			var tag = GetTag(number);
			var latchResetAddress = GetFunctionAddress(number);

			// ReadFromContainer filters on the tag set in this callback.
			var monitor = ProfileHelper.AllocBlocks<Monitoring>(configContainer, 6, 1, (x) => { x.Tag = tag; })[0];
			monitor.Datasource = scalarSource.Source;
			monitor.Statussource = scalarMeasurement.MeasurementNotOkSource;
			monitor.Enablelimitsuppr = limitSuppression;
			// Seconds become milliseconds via Convert.ToInt32, which rounds; 2 s is stored as
			// 2000.
			monitor.Delaytimems = Convert.ToInt32(alarmDelay * 1000f);

			if (Log.IsDebugEnabled)
				Log.Debug($"write monitor: {monitor.Address}; (monitor.Statussource: {monitor.Statussource} = scalarMeasurement.MeasurementNotOkSource: {scalarMeasurement.MeasurementNotOkSource})");

			// All limits go to raw source units via 1 / Scale and the offset; reading removes the
			// offset and multiplies by Scale.
			monitor.Threshold.Lowerlimitvalue = ConvertToFloat(limitA, 1 / ((NumericScalarSource)scalarSource).Scale, ((NumericScalarSource)scalarSource).Offset);
			// The single hysteresis value is written to both the lower and the upper hysteresis
			// fields.
			monitor.Threshold.Lowerhysteresisvalue = ConvertToFloat(hysteresis, 1 / ((NumericScalarSource)scalarSource).Scale, ((NumericScalarSource)scalarSource).Offset);
			// The casts throw InvalidCastException if the source is not a NumericScalarSource.
			monitor.Threshold.Upperlimitvalue = ConvertToFloat(limitB, 1 / ((NumericScalarSource)scalarSource).Scale, ((NumericScalarSource)scalarSource).Offset);
			monitor.Threshold.Upperhysteresisvalue = ConvertToFloat(hysteresis, 1 / ((NumericScalarSource)scalarSource).Scale, ((NumericScalarSource)scalarSource).Offset);
			monitor.Threshold._ProcessValueMax = int.MaxValue;

			// Latch_Active decides latching, so FunctionWindowLatch needs no write logic of its
			// own.
			monitor.Enablelatching = Latch_Active;
			monitor.Resetlatchfct = latchResetAddress;

			// ReadFromContainer returns the same address from the block it finds.
			result = monitor.Address.GetValueAddr(1);

			if (limitSuppression)
				WriteLimitSuppression(configContainer, scalarMeasurement, scalarSource, monitor);

			if (Log.IsDebugEnabled)
				Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
		}

		/// <summary>
		/// A block with this tag must exist, because the result is indexed at [0] with no empty
		/// check. Example readback: Upperlimitvalue 300, Offset 100 and Scale 0.5 give limitB =
		/// (300 - 100) * 0.5 = 100.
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

			var monitor = ProfileHelper.GetAllocBlocks<Monitoring>(configContainer, 6, x => x.Tag == tag)[0];

			if (Log.IsDebugEnabled)
				Log.Debug($"read monitor: {monitor.Address}; (monitor.Statussource: {monitor.Statussource} <?> scalarMeasurement.MeasurementNotOkSource: {scalarMeasurement.MeasurementNotOkSource})");

			// Checks run only when checkInactive returns false. Both limits and the hysteresis are
			// user values, so only the sources, the suppression flag, the process-value maximum
			// and the latch fields are compared. Each mismatch throws ProfileConstandException.
			if (!ProfileHelper.checkInactive()) {
				if (monitor.Datasource != scalarSource.Source)
					throw new ProfileConstandException("monitor.DataSource");
				if (monitor.Statussource != scalarMeasurement.MeasurementNotOkSource)
					throw new ProfileConstandException("monitor.Statussource");
				if (monitor.Enablelimitsuppr != limitSuppression)
					throw new ProfileConstandException("monitor.Enablelimitsuppr");
				if (monitor.Threshold.Processvaluemax != int.MaxValue)
					throw new ProfileConstandException("monitor.Threshold.Processvaluemax");

				if (monitor.Enablelatching != Latch_Active)
					throw new ProfileConstandException("monitor.Enablelatching");
				if (monitor.Resetlatchfct != latchResetAddress)
					throw new ProfileConstandException("monitor.Resetlatchfct");
			}

			limitA = (monitor.Threshold.Lowerlimitvalue - ((NumericScalarSource)scalarSource).Offset) * ((NumericScalarSource)scalarSource).Scale;
			limitB = (monitor.Threshold.Upperlimitvalue - ((NumericScalarSource)scalarSource).Offset) * ((NumericScalarSource)scalarSource).Scale;
			// Only the upper hysteresis field is read; WriteToContainer stores the same value in
			// the lower one.
			hysteresis = (monitor.Threshold.Upperhysteresisvalue - ((NumericScalarSource)scalarSource).Offset) * ((NumericScalarSource)scalarSource).Scale;
			// Milliseconds go back to seconds, so 2000 becomes 2.
			alarmDelay = monitor.Delaytimems / 1000f;

			result = monitor.Address.GetValueAddr(1);

			if (Log.IsDebugEnabled)
				Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
		}
	}
}
