/*
 * Carries bus input block type 1410: a two-byte input array followed by a 16-bit mode word, both
 * marked for the byte stream. initVars allocates the array before the optional InitCustomCode
 * hook. The properties pass the fields through without change notification.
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
[BlockType(1410)]

	public partial class BusInput : AbstractBlock, ByteSerializable
	{
#region Variablendeklarationsblock

		[IncludeInStream]
		public byte[] _BusInput;

		/// <summary>
		/// Mode is not set in initVars, so a new block starts with mode 0 until a stream or a
		/// caller sets it.
		/// </summary>
		[IncludeInStream]
		public Int16 _Mode;


#endregion



		public BusInput()
		{
            initVars();
			var initializer = this.GetType().GetMethod("InitCustomCode", Type.EmptyTypes);
			if (initializer != null)
				initializer.Invoke(this, null);
        }


#region Initialisierung

		private void initVars()
		{
			this._BusInput = ArrayHelper.InitArray<byte>(2);
		}
#endregion

#region Voralloziierung zur Laufzeit

#endregion

		protected void CheckMarks()
		{
			
		}

#region Properties

		public byte[] Businput
		{
			get
			{
				return this._BusInput;
			}
			set
			{
				this._BusInput = value;
			}
		}

		[Description("lbl0Msisnotactivesource1msisactivesource2modbusisactivesource")]
		public Int16 Mode
		{
			get
			{
				return this._Mode;
			}
			set
			{
				this._Mode = value;
			}
		}
#endregion
	}
}
