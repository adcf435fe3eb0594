/*
 * Carries a BOB status block (block type 28) as nine fixed-size arrays marked for the byte stream:
 * eight byte arrays and one array of 16-bit timer values. initVars allocates every array before
 * the optional InitCustomCode hook runs. The properties return and replace the array references
 * directly, so callers edit the block's own buffers and no change notification is raised.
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
[BlockType(28)]

	/// <summary>
	/// Status state of a BOB-Block / Zustand der Bob Statusdaten
	/// </summary>
	public partial class BobRelayStatusData : AbstractBlock, ByteSerializable
	{
#region Variablendeklarationsblock

		[IncludeInStream]
		public byte[] _di_state;

		[IncludeInStream]
		public byte[] _ro_state;

		[IncludeInStream]
		public byte[] _sf_state;

		[IncludeInStream]
		public byte[] _marker;

		[IncludeInStream]
		public byte[] _timer_state;

		[IncludeInStream]
		public byte[] _bi_state;

		[IncludeInStream]
		public byte[] _bo_state;

		[IncludeInStream]
		public byte[] _logic_block_state;

		[IncludeInStream]
		public UInt16[] _timer_values;


#endregion



		public BobRelayStatusData()
		{
            // initVars has to run before the hook so that InitCustomCode sees allocated arrays
            // rather than nulls.
            initVars();
			var initializer = this.GetType().GetMethod("InitCustomCode", Type.EmptyTypes);
			if (initializer != null)
				initializer.Invoke(this, null);
        }


#region Initialisierung

		private void initVars()
		{
			// Sizes 9, 2, 1, 8, 4, 2, 2 and 32 add up to 60 bytes, and the 32 UInt16 timer values
			// add 64 more, so the fields hold 124 bytes of data in total.
			this._di_state = ArrayHelper.InitArray<byte>(9);
			this._ro_state = ArrayHelper.InitArray<byte>(2);
			this._sf_state = ArrayHelper.InitArray<byte>(1);
			this._marker = ArrayHelper.InitArray<byte>(8);
			this._timer_state = ArrayHelper.InitArray<byte>(4);
			this._bi_state = ArrayHelper.InitArray<byte>(2);
			this._bo_state = ArrayHelper.InitArray<byte>(2);
			this._logic_block_state = ArrayHelper.InitArray<byte>(32);
			this._timer_values = ArrayHelper.InitArray<UInt16>(32);
		}
#endregion

#region Voralloziierung zur Laufzeit

#endregion

		protected void CheckMarks()
		{
			
		}

#region Properties

		[Description("lblDigitalinputstates")]
		public byte[] Di_State
		{
			get
			{
				return this._di_state;
			}
			set
			{
				// Every setter here stores the passed reference unchanged. The sizes from initVars
				// hold only if callers pass arrays of the same length.
				this._di_state = value;
			}
		}

		[Description("lblRelayoutputstates")]
		public byte[] Ro_State
		{
			get
			{
				return this._ro_state;
			}
			set
			{
				this._ro_state = value;
			}
		}

		[Description("lblSpecialfunctionsmarkers")]
		public byte[] Sf_State
		{
			get
			{
				return this._sf_state;
			}
			set
			{
				this._sf_state = value;
			}
		}

		[Description("lblFreeusablemarker")]
		public byte[] Marker
		{
			get
			{
				return this._marker;
			}
			set
			{
				this._marker = value;
			}
		}

		[Description("lblTimerstate")]
		public byte[] Timer_State
		{
			get
			{
				return this._timer_state;
			}
			set
			{
				this._timer_state = value;
			}
		}

		[Description("lblBusinputstate")]
		public byte[] Bi_State
		{
			get
			{
				return this._bi_state;
			}
			set
			{
				this._bi_state = value;
			}
		}

		[Description("lblBusoutputstate")]
		public byte[] Bo_State
		{
			get
			{
				return this._bo_state;
			}
			set
			{
				this._bo_state = value;
			}
		}

		[Description("lblLogicblockstate")]
		public byte[] Logic_Block_State
		{
			get
			{
				return this._logic_block_state;
			}
			set
			{
				this._logic_block_state = value;
			}
		}

		[Description("lblTimervalues")]
		public UInt16[] Timer_Values
		{
			get
			{
				return this._timer_values;
			}
			set
			{
				this._timer_values = value;
			}
		}
#endregion
	}
}
