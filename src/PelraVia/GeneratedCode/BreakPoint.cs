/*
 * Describes a measuring-range adjustment as six 16-bit fields marked for the byte stream: an
 * on/off flag, two value/scale pairs in per mille, and a reserved word. Because the class derives
 * from Prism's BindableBase, each setter stores the raw field and then raises PropertyChanged with
 * its own property name for bound views. The flag stays Int16 in the stream but is shown to the UI
 * as bool through StandartConversion.
 */
using System;
using Prism.Mvvm;
using CommonDAVFramework.Attributes;
using ByteSerializer;
using CommonDAVFramework.Helper;
using System.ComponentModel;
using CommonUIInterface;
namespace PelraVia.GeneratedCode{
[I18N("PelraVia")]

	/// <summary>
	/// /** @ingroup Get Set Breakpoint* brief Definition einer Messbereichsanpassung */
	/// </summary>
	public partial class BreakPoint : BindableBase, ByteSerializable
	{
#region Variablendeklarationsblock

		[IncludeInStream]
		public Int16 _BendPointIsActive;

		[IncludeInStream]
		public Int16 _BreakPointValue1;

		/// <summary>
		/// Each value/scale pair gives one point of the adjustment: Breakpointvalue1 goes with
		/// Breakpointscale1, and Breakpointvalue2 goes with Breakpointscale2.
		/// </summary>
		[IncludeInStream]
		public Int16 _BreakPointScale1;

		[IncludeInStream]
		public Int16 _BreakPointValue2;

		[IncludeInStream]
		public Int16 _BreakPointScale2;

		[IncludeInStream]
		public Int16 _Reserved;


#endregion



		public BreakPoint()
		{
            initVars();
			var initializer = this.GetType().GetMethod("InitCustomCode", Type.EmptyTypes);
			if (initializer != null)
				initializer.Invoke(this, null);
        }


#region Initialisierung

		private void initVars()
		{
			// Sets five of the six fields to zero. _Reserved is left out but, being a field, still
			// starts at its default of zero.
			this._BendPointIsActive = 0;
			this._BreakPointValue1 = 0;
			this._BreakPointScale1 = 0;
			this._BreakPointValue2 = 0;
			this._BreakPointScale2 = 0;
		}
#endregion

#region Voralloziierung zur Laufzeit

#endregion

		protected void CheckMarks()
		{
			
		}

#region Properties

		/// <summary>
		/// /** Der BreakPoint ist aktiviert bij einem Wert unleich 0 */ 
		/// </summary>
		[Description("lbl0_Pro_1Foroffandon")]
		public bool Bendpointisactive
		{
			get
			{
				// The field keeps its 16-bit width for the stream, while the property converts it
				// to and from bool for the UI.
				return StandartConversion.Convert<bool>(this._BendPointIsActive);
			}
			set
			{
				this._BendPointIsActive = StandartConversion.Convert<Int16>(value);
				// The string passed must equal the property name exactly, or bindings listening
				// for Bendpointisactive will not update. Every setter in this class follows that
				// pattern.
				RaisePropertyChanged("Bendpointisactive");
			}
		}

		/// <summary>
		/// /** 1. logischer Messwert in Promille an der Messbereichsgrenze */ 
		/// </summary>
		[Description("lblInpermillofmeasurementrange")]
		public Int16 Breakpointvalue1
		{
			get
			{
				return this._BreakPointValue1;
			}
			set
			{
				this._BreakPointValue1 = value;
				RaisePropertyChanged("Breakpointvalue1");
			}
		}

		/// <summary>
		/// /** 1. Signal in Promille von 0 - 20/4 – 20 mA am Messbereich */ 
		/// </summary>
		[Description("lblInpermillof0_Pro_420Marange")]
		public Int16 Breakpointscale1
		{
			get
			{
				return this._BreakPointScale1;
			}
			set
			{
				this._BreakPointScale1 = value;
				RaisePropertyChanged("Breakpointscale1");
			}
		}

		/// <summary>
		/// /** 2. logischer Messwert in Promille an der Messbereichsgrenze */ 
		/// </summary>
		[Description("lblInpermillofmeasurementrange")]
		public Int16 Breakpointvalue2
		{
			get
			{
				return this._BreakPointValue2;
			}
			set
			{
				this._BreakPointValue2 = value;
				RaisePropertyChanged("Breakpointvalue2");
			}
		}

		/// <summary>
		/// /** 2. Signal in Promille von 0 - 20/4 – 20 mA am Messbereich */ 
		/// </summary>
		[Description("lblInpermillof0_Pro_420Marange")]
		public Int16 Breakpointscale2
		{
			get
			{
				return this._BreakPointScale2;
			}
			set
			{
				this._BreakPointScale2 = value;
				RaisePropertyChanged("Breakpointscale2");
			}
		}

		/// <summary>
		/// /** zur Ausrichtung */
		/// </summary>
		[Description("lblForalignment")]
		public Int16 Reserved
		{
			get
			{
				return this._Reserved;
			}
			set
			{
				this._Reserved = value;
				RaisePropertyChanged("Reserved");
			}
		}
#endregion
	}
}
