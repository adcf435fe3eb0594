/*
 * Block type 89 holds a login-type byte, three reserved bytes and five UserNamePasswordConfig
 * entries, all marked for the byte stream. initVars allocates both arrays at those sizes before
 * the optional InitCustomCode hook runs. The properties hand out the arrays themselves.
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
[BlockType(89)]

	public partial class ComCardOpcConfiguration : AbstractBlock, ByteSerializable
	{
#region Variablendeklarationsblock

		[IncludeInStream]
		public byte _LoginType;

		/// <summary>
		/// The login byte plus these three reserved bytes come to four bytes ahead of the
		/// UserNamePassword array.
		/// </summary>
		[IncludeInStream]
		public byte[] _Reserved;

		[IncludeInStream]
		public UserNamePasswordConfig[] _UserNamePassword;


#endregion



		public ComCardOpcConfiguration()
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
			// The block carries five entries. A replacement array passed to the setter has to keep
			// that count for the layout to stay the same.
			this._UserNamePassword = ArrayHelper.InitArray<UserNamePasswordConfig>(5);
		}
#endregion

#region Voralloziierung zur Laufzeit

#endregion

		protected void CheckMarks()
		{
			
		}

#region Properties

		[Description("lblLogintype0anonymouslogin1username_Pro_Passwordlogin")]
		public byte Logintype
		{
			get
			{
				return this._LoginType;
			}
			set
			{
				this._LoginType = value;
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
			}
		}

		[Description("lblUsername_Pro_Passwordcombination")]
		public UserNamePasswordConfig[] Usernamepassword
		{
			get
			{
				return this._UserNamePassword;
			}
			set
			{
				this._UserNamePassword = value;
			}
		}
#endregion
	}
}
