/*
 * Carries a BOB service-data block (block type 29) made of six 16-bit fields marked for the byte
 * stream, twelve bytes of raw values in all. Construction runs an empty initVars and then an
 * optional public InitCustomCode method found by reflection. The two temperature properties
 * convert between the raw field and the exposed value through StandartConversion. The other
 * properties pass the raw field straight through and raise no notification.
 */
using System;
using DravaRia.AtgCommunication;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using ByteSerializer;
using System.ComponentModel;
using CommonUIInterface;
namespace PelraVia.GeneratedCode{
[I18N("PelraVia")]
[BlockType(29)]

	/// <summary>
	/// Service Data state of a BOB-Block / Zustand der Bob Servicedaten
	/// </summary>
	public partial class BobRelayServiceData : AbstractBlock, ByteSerializable
	{
#region Variablendeklarationsblock

		[IncludeInStream]
		public Int16 _CurrentTemp;

		[IncludeInStream]
		public Int16 _MaxTemp;

		[IncludeInStream]
		public UInt16 _Cycle_time;

		[IncludeInStream]
		public UInt16 _ColdStartCounter;

		[IncludeInStream]
		public UInt16 _CardStatusFlags;

		[IncludeInStream]
		public UInt16 _reserved;


#endregion



		public BobRelayServiceData()
		{
            initVars();
			// GetMethod with Type.EmptyTypes matches only a public parameterless InitCustomCode,
			// which another part of this partial class may supply. When none exists, the lookup
			// returns null and construction ends here.
			var initializer = this.GetType().GetMethod("InitCustomCode", Type.EmptyTypes);
			if (initializer != null)
				initializer.Invoke(this, null);
        }


#region Initialisierung

		private void initVars()
		{
		}
#endregion

#region Voralloziierung zur Laufzeit

#endregion

		protected void CheckMarks()
		{
			
		}

#region Properties

		[Description("lblCurrenttemperaturein01degreecentigrade")]
		[Unit("unit_degree_celsius", "false")]
		public Int16 Currenttemp
		{
			get
			{
				// Getter and setter use the same 0.1 factor and zero offset and differ only in the
				// last flag, so reads and writes go through opposite directions of one scaling.
				// Maxtemp follows the same pattern.
				return StandartConversion.Convert<Int16>(this._CurrentTemp, 0.1d, 0d, false);
			}
			set
			{
				this._CurrentTemp = StandartConversion.Convert<Int16>(value, 0.1d, 0d, true);
			}
		}

		[Description("lblMaximumtemperaturein01degreecentigradesincelastresetmaxtemp")]
		[Unit("unit_degree_celsius", "false")]
		public Int16 Maxtemp
		{
			get
			{
				return StandartConversion.Convert<Int16>(this._MaxTemp, 0.1d, 0d, false);
			}
			set
			{
				this._MaxTemp = StandartConversion.Convert<Int16>(value, 0.1d, 0d, true);
			}
		}

		[Description("lblCycletimeofthelastlogiccycle")]
		[Unit("µs", "false")]
		public UInt16 Cycle_Time
		{
			get
			{
				return this._Cycle_time;
			}
			set
			{
				this._Cycle_time = value;
			}
		}

		[Description("lblNumberofcoldstarts")]
		public UInt16 Coldstartcounter
		{
			get
			{
				return this._ColdStartCounter;
			}
			set
			{
				this._ColdStartCounter = value;
			}
		}

		[Description("lblCardstatusflagsbit0systemerrorseedebugdatabit1temperaturealarmtempalarmlimitbit2temperatureshutdowntemp85cor20cbit3defaultconfigurationbit4bootimageerror")]
		public UInt16 Cardstatusflags
		{
			get
			{
				return this._CardStatusFlags;
			}
			set
			{
				this._CardStatusFlags = value;
			}
		}

		[Description("lblReservedforalignment")]
		public UInt16 Reserved
		{
			get
			{
				return this._reserved;
			}
			set
			{
				this._reserved = value;
			}
		}
#endregion
	}
}
