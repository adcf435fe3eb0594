/*
 * Block type 1445 holds network settings for a primary and a secondary master, each with an
 * address, subnet mask and gateway stored as a UInt32, followed by an enable byte and three
 * reserved bytes, all marked for the byte stream. Each setter stores the value and raises a change
 * notification through a lambda, so the property name is taken from the expression and follows
 * renames. initVars only allocates the reserved array; the other fields start at zero.
 */
using System;
using DravaRia.AtgCommunication;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using ByteSerializer;
using CommonUIInterface;
namespace PelraVia.GeneratedCode{
[I18N("PelraVia")]
[BlockType(1445)]

	public partial class ComCardProIPConfig : AbstractBlock, ByteSerializable
	{
#region Variablendeklarationsblock

		/// <summary>
		/// Each address and mask is one 32-bit number here. How its four octets are ordered is left
		/// to the code that fills or reads it.
		/// </summary>
		[IncludeInStream]
		public UInt32 _IpAddrPrimaryMaster;

		[IncludeInStream]
		public UInt32 _SubnetmaskPrimaryMaster;

		[IncludeInStream]
		public UInt32 _GatewayPrimaryMaster;

		[IncludeInStream]
		public UInt32 _IpAddrSecondaryMaster;

		[IncludeInStream]
		public UInt32 _SubnetmaskSecondaryMaster;

		[IncludeInStream]
		public UInt32 _GatewaySecondaryMaster;

		[IncludeInStream]
		public byte _Enabled;

		/// <summary>
		/// Six four-byte fields (24 bytes), the enable byte and these three bytes add up to 28
		/// bytes, so the tail after the addresses is a whole four bytes.
		/// </summary>
		[IncludeInStream]
		public byte[] _Reserved;


#endregion



		public ComCardProIPConfig()
		{
            initVars();
			var initializer = this.GetType().GetMethod("InitCustomCode", Type.EmptyTypes);
			if (initializer != null)
				initializer.Invoke(this, null);
        }


#region Initialisierung

		private void initVars()
		{
			this._Reserved = ArrayHelper.InitArray<byte>(3);
		}
#endregion

#region Voralloziierung zur Laufzeit

#endregion

		protected void CheckMarks()
		{
			
		}

#region Properties

		public UInt32 Ipaddrprimarymaster
		{
			get
			{
				return this._IpAddrPrimaryMaster;
			}
			set
			{
				this._IpAddrPrimaryMaster = value;
				RaisePropertyChanged(() => Ipaddrprimarymaster);
			}
		}

		public UInt32 Subnetmaskprimarymaster
		{
			get
			{
				return this._SubnetmaskPrimaryMaster;
			}
			set
			{
				this._SubnetmaskPrimaryMaster = value;
				RaisePropertyChanged(() => Subnetmaskprimarymaster);
			}
		}

		public UInt32 Gatewayprimarymaster
		{
			get
			{
				return this._GatewayPrimaryMaster;
			}
			set
			{
				this._GatewayPrimaryMaster = value;
				RaisePropertyChanged(() => Gatewayprimarymaster);
			}
		}

		public UInt32 Ipaddrsecondarymaster
		{
			get
			{
				return this._IpAddrSecondaryMaster;
			}
			set
			{
				this._IpAddrSecondaryMaster = value;
				RaisePropertyChanged(() => Ipaddrsecondarymaster);
			}
		}

		public UInt32 Subnetmasksecondarymaster
		{
			get
			{
				return this._SubnetmaskSecondaryMaster;
			}
			set
			{
				this._SubnetmaskSecondaryMaster = value;
				RaisePropertyChanged(() => Subnetmasksecondarymaster);
			}
		}

		public UInt32 Gatewaysecondarymaster
		{
			get
			{
				return this._GatewaySecondaryMaster;
			}
			set
			{
				this._GatewaySecondaryMaster = value;
				RaisePropertyChanged(() => Gatewaysecondarymaster);
			}
		}

		public byte Enabled
		{
			get
			{
				return this._Enabled;
			}
			set
			{
				this._Enabled = value;
				// Enabled stays a raw byte rather than being converted to bool, so any value from
				// 0 to 255 can be stored.
				RaisePropertyChanged(() => Enabled);
			}
		}

		public byte[] Reserved
		{
			get
			{
				return this._Reserved;
			}
			set
			{
				this._Reserved = value;
				RaisePropertyChanged(() => Reserved);
			}
		}
#endregion
	}
}
