/*
 * Holds the configuration of one card as nine public fields, all marked for the ByteSerializer
 * stream, and registers the class as block type 17. Construction first fills in defaults in
 * initVars. Then, only when the runtime type has a public parameterless InitCustomCode, it runs
 * that method, so the custom code sees the defaults and may override them. Each property reads and
 * writes its field directly, without validation or change notification.
 */
using System;
using System.Reflection;
using DravaRia;
using DravaRia.AtgCommunication;
using ByteSerializer;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using Prism.Mvvm;


namespace PelraVia.GeneratedCode {
	[I18N("PelraVia")]
	[BlockType(17)]
	public partial class RS485CardConfiguration : AbstractBlock, ByteSerializable
	{
    
		[IncludeInStream()]public byte _cardFamily;
		
		[IncludeInStream()]public byte _rack;
		
		[IncludeInStream()]public byte _slotNumber;
		
		[IncludeInStream()]public byte _comPort;
		
		[IncludeInStream()]public byte _busAddress;
		
		[IncludeInStream()]public byte _moduleType;
		
		[IncludeInStream()]public byte _subType;
		
		[IncludeInStream()]public byte[] _reserved;
		
		/// <summary>
		/// The attribute fixes the serial number at 22 characters in the stream, but the field
		/// itself starts out null because initVars does not set it.
		/// </summary>
		[IncludeInStream(StringLength = 22)]public string _serialnumber;

		public RS485CardConfiguration()
		{
			initVars();
			// GetMethod with an empty type array finds only a public method that takes no
			// parameters; a private InitCustomCode, or one with parameters, is not found and is
			// silently skipped.
			var m = this.GetType().GetMethod("InitCustomCode", new Type[0]);
			if (m != null)
			{
				m.Invoke(this, null);
			}
		}
        void initVars()
        {
			// Only the reserved array needs creating here, because every byte field already
			// defaults to 0; three elements are requested from ArrayHelper.
			_reserved = ArrayHelper.InitArray<byte>(3);
        }
		protected void CheckMarks() { }



		/// <summary>
		/// card family  
		/// </summary>
		public byte Cardfamily
		{
			get { return _cardFamily; }
			set { _cardFamily = value; }
		}
		/// <summary>
		/// rack number  
		/// </summary>
		public byte Rack
		{
			get { return _rack; }
			set { _rack = value; }
		}
		/// <summary>
		/// slot number  
		/// </summary>
		public byte Slotnumber
		{
			get { return _slotNumber; }
			set { _slotNumber = value; }
		}
		/// <summary>
		/// communication port  
		/// </summary>
		public byte Comport
		{
			get { return _comPort; }
			set { _comPort = value; }
		}
		/// <summary>
		/// module bus address  
		/// </summary>
		public byte Busaddress
		{
			get { return _busAddress; }
			set { _busAddress = value; }
		}
		/// <summary>
		/// module type  
		/// </summary>
		public byte Moduletype
		{
			get { return _moduleType; }
			set { _moduleType = value; }
		}
		/// <summary>
		/// module subtype  
		/// </summary>
		public byte Subtype
		{
			get { return _subType; }
			set { _subType = value; }
		}
		/// <summary>
		/// array for alignment  
		/// </summary>
		public byte[] Reserved
		{
			get { return _reserved; }
			set { _reserved = value; }
		}
		/// <summary>
		/// module serial number  
		/// </summary>
		public string Serialnumber
		{
			get { return _serialnumber; }
			set { _serialnumber = value; }
		}


	}
}
