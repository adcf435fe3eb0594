/*
 * Defines the serializable block of block type 1441: a login-type byte, three reserved bytes and a
 * 32-bit policies word, all tagged IncludeInStream. The constructor sizes the reserved array, then
 * calls a public parameterless InitCustomCode through reflection if the runtime type has one, so
 * that custom code sees the defaults already set. Each property setter writes its field and then
 * raises a property-change notification.
 */
using System;
using log4net;
using System.Text;
using System.Reflection;
using System.ComponentModel;

using ByteSerializer;
using DravaRia.AtgCommunication;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;

namespace PelraVia.GeneratedCode
{
	[I18N("PelraVia")]
	[BlockType(1441)]
	public class ComCardProOpcConfiguration : AbstractBlock, ByteSerializable
	{
		[IncludeInStream()] public byte _LoginType;
		[IncludeInStream()] public byte[] _Reserved;
		[IncludeInStream()] public UInt32 _Policies;

        public ComCardProOpcConfiguration()
        {
			initVars();

			MethodInfo mi = this.GetType().GetMethod("InitCustomCode", new Type[]{}); if(mi != null) { mi.Invoke(this, null); }
        }

        private void initVars()
        {
			_Reserved = ArrayHelper.InitArray<byte>(3);
        }

        protected void CheckMarks() {}


        #region Access properties
				
		/// <summary>
		/// Reads and writes go through StandartConversion.Convert, so this setter can only store
		/// the byte values that true and false convert to.
		/// </summary>
		[Description("lblLogintype0anonymouslogin1username_Pro_Passwordlogin")] public bool Logintype { get { return StandartConversion.Convert<bool>(_LoginType); } set { _LoginType = StandartConversion.Convert<byte>(value); RaisePropertyChanged(() => Logintype); } }

		public byte[] Reserved { get { return _Reserved; } set { _Reserved = value; RaisePropertyChanged(() => Reserved); } }

		[Description("lblOpcuasecuritypolicies")] public UInt32 Policies { get { return _Policies; } set { _Policies = value; RaisePropertyChanged(() => Policies); } }
		#endregion
	}
}
