/*
 * Defines the block of block type 1446, whose only stream field is a VersionInfo record; the
 * constructor creates that record before running an optional InitCustomCode found by reflection,
 * and the Version setter replaces the record and raises a change notification.
 */
using System;
using log4net;
using System.Reflection;
using System.ComponentModel;

using ByteSerializer;
using DravaRia.AtgCommunication;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;


namespace PelraVia.GeneratedCode
{
	[I18N("PelraVia")]
	[BlockType(1446)]
	public class ComCardProVersionOnly : AbstractBlock, ByteSerializable
	{
		[IncludeInStream()] public VersionInfo _Version;

		
		public ComCardProVersionOnly()
		{
			initVars();

			MethodInfo mi = this.GetType().GetMethod("InitCustomCode", new Type[]{}); if(mi != null) { mi.Invoke(this, null); }
		}

		private void initVars()
		{
			_Version = new VersionInfo();
		}

		protected void CheckMarks() {}


		#region Access properties
				
		[Description("lblVersionofthecomcardpro")] public VersionInfo Version { get { return _Version; } set { _Version = value; RaisePropertyChanged(() => Version); } }
		#endregion
	}
	
}
