/*
 * Defines a block, tagged with block type 1432, whose only stream field is a ushort array built by
 * ArrayHelper.InitArray for 8 entries before the reflective InitCustomCode hook runs. The setter
 * swaps the whole array and raises a notification, while changing an element through the getter
 * raises none.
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
	[BlockType(1432)]
	[I18N("PelraVia")]
	public class MonitoringChannelOkStatus : AbstractBlock, ByteSerializable
	{
		[IncludeInStream]
		public ushort[] _Status; 
		
		public MonitoringChannelOkStatus()
		{

			initVars();
 			System.Reflection.MethodInfo mi_InitCustomCode = GetType().GetMethod("InitCustomCode", new Type[]{});	
			if (mi_InitCustomCode != null)
				mi_InitCustomCode.Invoke(this, null);
		}
		
		private void initVars()
		{
			_Status = ArrayHelper.InitArray<ushort>(8);
		}

		#region Mark check methods 

		protected void CheckMarks()
		{
		}

		#endregion Mark check methods

		#region Properties with getter and setter

		/// <summary>
		/// Description: Status of the monitoringchannelok blocks
		/// </summary>
		[Description(@"lblStatusofthemonitoringchannelokblocks")]
		public ushort[] Status
		{
			get { return _Status; }
			set { _Status = value; RaisePropertyChanged(() => Status ); }
		}
				#endregion Properties with getter and setter
	}
}
