/*
 * Holds five integer alert settings: a process value maximum, lower and upper limits, and their
 * hysteresis values. Each is a public IncludeInStream field wrapped by a bindable property.
 * Construction zeroes every field, then runs an optional InitCustomCode hook. Each setter raises
 * PropertyChanged through Prism's BindableBase, so writing the public fields directly updates no
 * bound view.
 */
using System;
using System.Reflection;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using ByteSerializer;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using DravaRia.AtgCommunication;
using Prism.Mvvm;

namespace PelraVia.GeneratedCode
{
	[I18N("PelraVia")]
	public class AlertSettingInteger : BindableBase, ByteSerializable
	{

	[IncludeInStream()] public int _ProcessValueMax;
	[IncludeInStream()] public int _LowerLimitValue;
	[IncludeInStream()] public int _UpperLimitValue;
	[IncludeInStream()] public int _LowerHysteresisValue;
	[IncludeInStream()] public int _UpperHysteresisValue;


		public AlertSettingInteger()
		{
			initVars();

			// The lookup uses the runtime type and finds only a public parameterless method named
			// InitCustomCode. If none exists, nothing more happens. Because initVars runs first,
			// the hook sees zeroed fields and may override them. An exception inside the hook
			// reaches the caller wrapped in TargetInvocationException.
			MethodInfo customInit = this.GetType().GetMethod("InitCustomCode", new Type[0]);
			if (customInit != null)
			{
				customInit.Invoke(this, null);
			}
		}

		private void initVars()
		{
	_ProcessValueMax = 0;
	_LowerLimitValue = 0;
	_UpperLimitValue = 0;
	_LowerHysteresisValue = 0;
	_UpperHysteresisValue = 0;

		}

		protected void CheckMarks()
		{
		}

		[Description("lblProcessvalueupperlimit")]
		public int Processvaluemax
		{
			get
			{
				return _ProcessValueMax;

			}
			set
			{
				_ProcessValueMax = value;
				// The string must match the property name exactly, or bindings miss the update.
				// RaisePropertyChanged fires even when the new value equals the old one.
				RaisePropertyChanged("Processvaluemax");

			}

		}

		[DisplayName("lblLowerlimit")]
		[Unit("unit_micrometer", "false")]
		[RangeValidator(Min= "0", Max= "1000")]
		public int Lowerlimitvalue
		{
			get
			{
				return _LowerLimitValue;

			}
			set
			{
				_LowerLimitValue = value;
				RaisePropertyChanged("Lowerlimitvalue");

			}

		}

		[DisplayName("lblUpperlimit")]
		[Unit("unit_micrometer", "false")]
		[RangeValidator(Min= "0", Max= "1000")]
		public int Upperlimitvalue
		{
			get
			{
				return _UpperLimitValue;

			}
			set
			{
				_UpperLimitValue = value;
				RaisePropertyChanged("Upperlimitvalue");

			}

		}

		/// <summary>
		/// The hysteresis range metadata allows only 0 to 20, against 0 to 1000 for the limits. As
		/// with the limits, the setter stores any int and checks neither range.
		/// </summary>
		[DisplayName("lblLowerlimithysteresis")]
		[Description("lblAbsolutelowerboundaryhysteresisvalue")]
		[Unit("unit_micrometer", "false")]
		[RangeValidator(Min= "0", Max= "20")]
		public int Lowerhysteresisvalue
		{
			get
			{
				return _LowerHysteresisValue;

			}
			set
			{
				_LowerHysteresisValue = value;
				RaisePropertyChanged("Lowerhysteresisvalue");

			}

		}

		[DisplayName("lblUpperlimithysteresis")]
		[Description("lblAbsoluteupperboundaryhysteresisvalue")]
		[Unit("unit_micrometer", "false")]
		[RangeValidator(Min= "0", Max= "20")]
		public int Upperhysteresisvalue
		{
			get
			{
				return _UpperHysteresisValue;

			}
			set
			{
				_UpperHysteresisValue = value;
				RaisePropertyChanged("Upperhysteresisvalue");

			}

		}


	}
}
