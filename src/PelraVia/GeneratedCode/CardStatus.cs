/*
 * Holds card status block type 16, which consists of rack, slot, module type and subtype bytes, a
 * 16-bit word of bit flags, and a serial number string, all marked for the byte stream. The flag
 * fields are typed ushort but declared with bit lengths, and their properties map each one-bit
 * field to bool through StandartConversion. Properties write the fields directly and raise no
 * change notification.
 */
using System;
using DravaRia.AtgCommunication;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using ByteSerializer;
using CommonUIInterface;
namespace PelraVia.GeneratedCode{
[I18N("PelraVia")]
[BlockType(16)]

	/// <summary>
	/// Card status, controller task reports this during startup / Cardstatus vom Controller Task wird beim Start auf den Bus hochgemeldet
	/// </summary>
	public partial class CardStatus : AbstractBlock, ByteSerializable
	{
#region Variablendeklarationsblock

		[IncludeInStream]
		public byte _rack;

		[IncludeInStream]
		public byte _slotNumber;

		[IncludeInStream]
		public byte _modultype;

		[IncludeInStream]
		public byte _subType;

		/// <summary>
		/// The five one-bit flags plus the 11-bit reserved field give 5 + 11 = 16 bits, one
		/// ushort's width. Widening any flag keeps that total only if the reserved length shrinks
		/// by the same amount.
		/// </summary>
		[IncludeInStream(BitLength = 1)]
		public ushort _flag_configured;

		[IncludeInStream(BitLength = 1)]
		public ushort _flag_connected;

		[IncludeInStream(BitLength = 1)]
		public ushort _flag_addressmismatch;

		[IncludeInStream(BitLength = 1)]
		public ushort _flag_wait_disconnect;

		[IncludeInStream(BitLength = 1)]
		public ushort _flag_is_bootloader;

		[IncludeInStream(BitLength = 11)]
		public ushort _flag_reserved;

		/// <summary>
		/// StringLength fixes the serial number's size in the stream at 22. The field has no
		/// initializer, so it is null until set.
		/// </summary>
		[IncludeInStream(StringLength = 22)]
		public string _serialnumber;


#endregion



		public CardStatus()
		{
            initVars();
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

		public byte Rack
		{
			get
			{
				return this._rack;
			}
			set
			{
				this._rack = value;
			}
		}

		public byte Slotnumber
		{
			get
			{
				return this._slotNumber;
			}
			set
			{
				this._slotNumber = value;
			}
		}

		public byte Modultype
		{
			get
			{
				return this._modultype;
			}
			set
			{
				this._modultype = value;
			}
		}

		public byte Subtype
		{
			get
			{
				return this._subType;
			}
			set
			{
				this._subType = value;
			}
		}

		public bool Flag_Configured
		{
			get
			{
				return StandartConversion.Convert<bool>(this._flag_configured);
			}
			set
			{
				this._flag_configured = StandartConversion.Convert<UInt16>(value);
			}
		}

		public bool Flag_Connected
		{
			get
			{
				return StandartConversion.Convert<bool>(this._flag_connected);
			}
			set
			{
				this._flag_connected = StandartConversion.Convert<UInt16>(value);
			}
		}

		public bool Flag_Addressmismatch
		{
			get
			{
				return StandartConversion.Convert<bool>(this._flag_addressmismatch);
			}
			set
			{
				this._flag_addressmismatch = StandartConversion.Convert<UInt16>(value);
			}
		}

		public bool Flag_Wait_Disconnect
		{
			get
			{
				return StandartConversion.Convert<bool>(this._flag_wait_disconnect);
			}
			set
			{
				this._flag_wait_disconnect = StandartConversion.Convert<UInt16>(value);
			}
		}

		public bool Flag_Is_Bootloader
		{
			get
			{
				return StandartConversion.Convert<bool>(this._flag_is_bootloader);
			}
			set
			{
				this._flag_is_bootloader = StandartConversion.Convert<UInt16>(value);
			}
		}

		/// <summary>
		/// Only the one-bit flags are converted to bool. This property exposes the 11-bit field as
		/// a plain UInt16, so only values up to 2047 fit its declared width.
		/// </summary>
		public UInt16 Flag_Reserved
		{
			get
			{
				return this._flag_reserved;
			}
			set
			{
				this._flag_reserved = value;
			}
		}

		public string Serialnumber
		{
			get
			{
				return this._serialnumber;
			}
			set
			{
				this._serialnumber = value;
			}
		}
#endregion
	}
}
