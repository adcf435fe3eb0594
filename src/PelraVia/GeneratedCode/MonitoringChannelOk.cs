/*
 * Defines a block, tagged with block type 1431, that streams two block addresses, a one-byte
 * latching switch and reserved space of one byte and one ushort. initVars creates both
 * BlockAddress objects, so they are not null before the reflective InitCustomCode hook runs. The
 * nested ValueIds enum names two ids, and every setter raises a change notification for its own
 * property.
 */
using System;
using System.ComponentModel;
using ByteSerializer;
using DravaRia.AtgCommunication;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using Prism.Mvvm;

namespace PelraVia.GeneratedCode
{
	[BlockType(1431)]
	[I18N("PelraVia")]
	public class MonitoringChannelOk : AbstractBlock, ByteSerializable
	{

		/// <summary>
		/// Backed by Int16 and numbered from 1, so 0 matches neither member; each Description
		/// repeats the member's own name.
		/// </summary>
		public enum ValueIds : Int16
		{
		[Description("LATCHED_COK_STATUS")]
			LATCHED_COK_STATUS = 1,
		[Description("LATCHED_COK_STATUS_NEGATED")]
			LATCHED_COK_STATUS_NEGATED = 2,
		}

		[IncludeInStream]
		public BlockAddress _StatusSource; 
		[IncludeInStream]
		public BlockAddress _ResetLatchFct; 
		[IncludeInStream]
		public byte _EnableLatching; 
		[IncludeInStream]
		public byte _Reserved1; 
		[IncludeInStream]
		public ushort _Reserved2; 
		
		public MonitoringChannelOk()
		{

			initVars();
 			System.Reflection.MethodInfo mi_InitCustomCode = GetType().GetMethod("InitCustomCode", new Type[]{});	
			if (mi_InitCustomCode != null)
				mi_InitCustomCode.Invoke(this, null);
		}
		
		private void initVars()
		{
			 _StatusSource =new BlockAddress();
			 _ResetLatchFct =new BlockAddress();
		}

		#region Mark check methods 

		protected void CheckMarks()
		{
		}

		#endregion Mark check methods

		#region Properties with getter and setter

		/// <summary>
		/// Description: Statussource
		/// </summary>
		[Description(@"lblStatussource")]
		public BlockAddress Statussource
		{
			get { return _StatusSource; }
			// The lambda form gives RaisePropertyChanged the property name from the expression; it
			// fires on every set, even when the value is unchanged.
			set { _StatusSource = value; RaisePropertyChanged(() => Statussource ); }
		}
		
		/// <summary>
		/// Description: Resetlatchfunction
		/// </summary>
		[Description(@"lblResetlatchfunction")]
		public BlockAddress Resetlatchfct
		{
			get { return _ResetLatchFct; }
			set { _ResetLatchFct = value; RaisePropertyChanged(() => Resetlatchfct ); }
		}
		
		/// <summary>
		/// Description: 0 Latching disabled 1 latching enabled
		/// </summary>
		[Description(@"lbl0Latchingdisabled1latchingenabled")]
		public bool Enablelatching
		{
			get { return StandartConversion.Convert<bool>(_EnableLatching); }
			// The streamed field stays a byte; the bool exists only at the property, converted by
			// StandartConversion on every get and set.
			set { _EnableLatching = StandartConversion.Convert<byte>(value); RaisePropertyChanged(() => Enablelatching); }
		}
		
		public byte Reserved1
		{
			get { return _Reserved1; }
			set { _Reserved1 = value; RaisePropertyChanged(() => Reserved1); }
		}
		
		public ushort Reserved2
		{
			get { return _Reserved2; }
			set { _Reserved2 = value; RaisePropertyChanged(() => Reserved2); }
		}
				#endregion Properties with getter and setter
	}
}
