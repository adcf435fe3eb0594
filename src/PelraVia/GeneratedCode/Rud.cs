/*
 * Holds the settings of block type 53: two shorts, two int speed limits and two BlockAddress
 * references, all marked for the byte stream. The constructor creates both BlockAddress objects
 * before any InitCustomCode runs, so neither address is null after construction unless custom code
 * replaces it. Properties pass values straight to the fields, with no range check and no change
 * notification.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using DravaRia;
using DravaRia.AtgCommunication;
using ByteSerializer;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using Prism.Mvvm;


namespace PelraVia.GeneratedCode {
	[I18N("PelraVia")]
	[BlockType(53)]
	public partial class Rud : AbstractBlock, ByteSerializable
	{
    
		///<summary>
		///groupSize 1
		///</summary>
		[IncludeInStream()]public short _DiagnoseEnabled;
		
		[IncludeInStream()]public short _NofSamples;
		
		[IncludeInStream()]public int _SpeedLimitMin;
		
		/// <summary>
		/// The minimum and maximum are independent ints; the setters accept any value, and nothing
		/// in this class keeps the minimum at or below the maximum.
		/// </summary>
		[IncludeInStream()]public int _SpeedLimitMax;
		
		[IncludeInStream()]public BlockAddress _TachSelect;
		
		[IncludeInStream()]public BlockAddress _DataSource;

		/// <summary>
		/// PelraVia.GeneratedCode.Rud. 
		/// </summary>
		public Rud()
		{
			initVars();
			var m = this.GetType().GetMethod("InitCustomCode", new Type[0]);
			if (m != null)
			{
				m.Invoke(this, null);
			}
		}
        void initVars()
        {
			// Each address gets its own instance, so changing the object returned by Tachselect
			// never alters the one behind Datasource.
			_TachSelect = new BlockAddress();
			_DataSource = new BlockAddress();
        }
		protected void CheckMarks() { }



		/// <summary>
		/// Diagnosisstatemachinenisinonzeroasuniteisrundupastandstilldipunitisreadyforafullruturnoff1rundiagnosen_
		/// </summary>
		public short Diagnoseenabled
		{
			get { return _DiagnoseEnabled; }
			set { _DiagnoseEnabled = value; }
		}
		/// <summary>
		/// Minimumnumbersamplesrequiredforglitchfree5_
		/// </summary>
		public short Nofsamples
		{
			get { return _NofSamples; }
			set { _NofSamples = value; }
		}
		/// <summary>
		/// Minimumvalidityspeed10rpm_
		/// </summary>
		public int Speedlimitmin
		{
			get { return _SpeedLimitMin; }
			set { _SpeedLimitMin = value; }
		}
		/// <summary>
		/// Maximumvalidityspeed99999rpm_
		/// </summary>
		public int Speedlimitmax
		{
			get { return _SpeedLimitMax; }
			set { _SpeedLimitMax = value; }
		}
		/// <summary>
		/// Selectionoftachoinputsourcetach1ortach2or0notach_
		/// </summary>
		[Description("lblSelectionoftachoinputsourcetach1ortach2or0notach")]
		public BlockAddress Tachselect
		{
			get { return _TachSelect; }
			set { _TachSelect = value; }
		}
		/// <summary>
		/// Inputsourcechannelandvalue_
		/// </summary>
		public BlockAddress Datasource
		{
			get { return _DataSource; }
			set { _DataSource = value; }
		}


	}
}
