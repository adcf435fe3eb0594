/*
 * Block type 88 groups two nested configuration objects, one for services and one for password
 * protection, each marked for the byte stream. initVars creates both before the optional
 * InitCustomCode hook, so a new block holds no null parts unless a caller assigns null through a
 * setter.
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
[BlockType(88)]

	public partial class ComCardClientConfiguration : AbstractBlock, ByteSerializable
	{
#region Variablendeklarationsblock

		[IncludeInStream]
		public ServiceConfiguration _ServiceConfiguration;

		[IncludeInStream]
		public PasswordConfiguration _PasswordConfiguration;


#endregion



		public ComCardClientConfiguration()
		{
            initVars();
			var initializer = this.GetType().GetMethod("InitCustomCode", Type.EmptyTypes);
			if (initializer != null)
				initializer.Invoke(this, null);
        }


#region Initialisierung

		private void initVars()
		{
			this._ServiceConfiguration = new ServiceConfiguration();
			this._PasswordConfiguration = new PasswordConfiguration();
		}
#endregion

#region Voralloziierung zur Laufzeit

#endregion

		protected void CheckMarks()
		{
			
		}

#region Properties

		[Description("lblConfigurationofservices")]
		public ServiceConfiguration Serviceconfiguration
		{
			get
			{
				return this._ServiceConfiguration;
			}
			set
			{
				// The setter swaps the whole nested object by reference and raises no
				// notification. Edits to the object returned by the getter change this block
				// directly.
				this._ServiceConfiguration = value;
			}
		}

		[Description("lblConfigurationofpasswordprotection")]
		public PasswordConfiguration Passwordconfiguration
		{
			get
			{
				return this._PasswordConfiguration;
			}
			set
			{
				this._PasswordConfiguration = value;
			}
		}
#endregion
	}
}
