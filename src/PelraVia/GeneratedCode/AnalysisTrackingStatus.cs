/*
 * Holds the status values of block type 1418: an int timestamp, peak-to-peak, zero-to-peak and RMS
 * floats, and a uint result-valid flag, all in public IncludeInStream fields. initVars sets
 * nothing, so every value is zero until InitCustomCode or a caller writes it. Setters store values
 * with no change notification.
 */
using System;
using System.Reflection;
using System.ComponentModel.DataAnnotations;
using ByteSerializer;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using DravaRia.AtgCommunication;

namespace PelraVia.GeneratedCode
{
	[I18N("PelraVia")]
	[BlockType((uint)1418)] 
	public class AnalysisTrackingStatus : AbstractBlock, ByteSerializable
	{

	[IncludeInStream()] public int _CurrTime;
	[IncludeInStream()] public float _Peak2Peak;
	[IncludeInStream()] public float _Zero2Peak;
	[IncludeInStream()] public float _RMS;
	[IncludeInStream()] public uint _IsResultValid;


		public AnalysisTrackingStatus()
		{
			initVars();

			MethodInfo customInit = this.GetType().GetMethod("InitCustomCode", new Type[0]);
			if (customInit != null)
			{
				customInit.Invoke(this, null);
			}
		}

		private void initVars()
		{
		}

		protected void CheckMarks()
		{
		}

	public int Currtime
	{
		get
		{
			return _CurrTime;

		}
		set
		{
			_CurrTime = value;

		}

	}

	public float Peak2peak
	{
		get
		{
			return _Peak2Peak;

		}
		set
		{
			_Peak2Peak = value;

		}

	}

	public float Zero2peak
	{
		get
		{
			return _Zero2Peak;

		}
		set
		{
			_Zero2Peak = value;

		}

	}

	public float RMS
	{
		get
		{
			return _RMS;

		}
		set
		{
			_RMS = value;

		}

	}

	/// <summary>
	/// The validity flag is a full uint rather than a byte. The property passes it through without
	/// turning it into a bool.
	/// </summary>
	public uint Isresultvalid
	{
		get
		{
			return _IsResultValid;

		}
		set
		{
			_IsResultValid = value;

		}

	}


	}
}
