/*
 * Holds one measured sample of a run: an int time stamp, a short speed, a short reserved word and
 * an int value, declared in that order and all marked for the byte stream. As a BindableBase it
 * raises PropertyChanged after every assignment. Its initVars is empty, so every field starts at
 * 0.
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
	public partial class RudSample : BindableBase, ByteSerializable
	{
    
		///<summary>
		///groupSize 1
		///</summary>
		[IncludeInStream()]public int _TimeStamp;
		
		[IncludeInStream()]public short _Speed;
		
		[IncludeInStream()]public short _Reserved;
		
		[IncludeInStream()]public int _Value;

		/// <summary>
		/// PelraVia.GeneratedCode.RudSample. 
		/// </summary>
		public RudSample()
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
        }
		protected void CheckMarks() { }



		/// <summary>
		/// Timestamp_
		/// </summary>
		public int Timestamp
		{
			get { return _TimeStamp; }
			set { _TimeStamp = value;  RaisePropertyChanged("Timestamp"); }
		}
		/// <summary>
		/// unit_rpm_
		/// </summary>
		public short Speed
		{
			get { return _Speed; }
			// Speed is a signed short, so it spans -32768 to 32767, unlike the unsigned speeds in
			// RudHeader.
			set { _Speed = value;  RaisePropertyChanged("Speed"); }
		}
		/// <summary>
		/// Alignment_
		/// </summary>
		[Description("lblForalignment")]
		public short Reserved
		{
			get { return _Reserved; }
			set { _Reserved = value;  RaisePropertyChanged("Reserved"); }
		}
		/// <summary>
		/// Measurementvalue_
		/// </summary>
		public int Value
		{
			get { return _Value; }
			set { _Value = value;  RaisePropertyChanged("Value"); }
		}


	}
}
