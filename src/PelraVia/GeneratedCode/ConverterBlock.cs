/*
 * Defines the block of block type 1301: eight BlockAddress data sources, a 32-bit inversion mask,
 * a NofUsedInputs value and a tag, all tagged for the stream. The constructor fills the source
 * array before an optional reflective InitCustomCode call, and the setters assign without change
 * notification.
 */
using System;
using log4net;
using System.Reflection;
using System.ComponentModel;

using ByteSerializer;
using DravaRia.AtgCommunication;
using CommonDAVFramework.Attributes;
using BlockAddress = DravaRia.AtgCommunication.BlockAddress;
using CommonDAVFramework.Helper;


namespace PelraVia.GeneratedCode
{
	[I18N("PelraVia")]
	[BlockType(1301)]
	public class ConverterBlock : AbstractBlock, ByteSerializable
	{
		[IncludeInStream()] public BlockAddress[] _DataSource;
		[IncludeInStream()] public UInt32 _InversionMask;
		[IncludeInStream()] public UInt16 _NofUsedInputs;
		[IncludeInStream()] public UInt16 _Tag;

		public ConverterBlock()
		{
			initVars();

			MethodInfo mi = this.GetType().GetMethod("InitCustomCode", new Type[]{}); if(mi != null) { mi.Invoke(this, null); }
		}

		private void initVars()
		{
			// Eight entries are created here regardless of NofUsedInputs; the Datasource setter
			// can still replace the array with one of another length.
			_DataSource = ArrayHelper.InitArray<BlockAddress>(8);
		}

		protected void CheckMarks() {}


		#region Access properties
				
		[Description("lblInputegdigitalinputsformultivaluelimitswitching")] public BlockAddress[] Datasource { get { return _DataSource; } set { _DataSource = value; } }
		[Description("lbl0Notinverted1invertedbitn1inputnfor0n4bitn1output1forn4")] public UInt32 Inversionmask { get { return _InversionMask; } set { _InversionMask = value; } }
		public UInt16 Nofusedinputs { get { return _NofUsedInputs; } set { _NofUsedInputs = value; } }
		[Description("lblUsedbymachinestudiotoidentifyfunctionofthisblock")] public UInt16 Tag { get { return _Tag; } set { _Tag = value; } }
		#endregion
	}
}
