/*
 * Describes block type 1417 with a data source, a float center frequency, and int gain and
 * bandwidth values, in public IncludeInStream fields. Construction creates only the BlockAddress,
 * leaving frequency, gain and bandwidth at zero, then runs the optional InitCustomCode hook.
 * Setters store values as given, with no range check and no change notification.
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
	[BlockType((uint)1417)] 
	public class AnalysisTrackingFilter : AbstractBlock, ByteSerializable
	{

	[IncludeInStream()] public BlockAddress _DataSource;
	[IncludeInStream()] public float _CenterFrequency;
	[IncludeInStream()] public int _GainDB;
	[IncludeInStream()] public int _BandWidth;


		public AnalysisTrackingFilter()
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
	_DataSource = new BlockAddress();

		}

		protected void CheckMarks()
		{
		}

	public BlockAddress Datasource
	{
		get
		{
			return _DataSource;

		}
		set
		{
			_DataSource = value;

		}

	}

	public float Centerfrequency
	{
		get
		{
			return _CenterFrequency;

		}
		set
		{
			_CenterFrequency = value;

		}

	}

	public int Gaindb
	{
		get
		{
			return _GainDB;

		}
		set
		{
			_GainDB = value;

		}

	}

	public int Bandwidth
	{
		get
		{
			return _BandWidth;

		}
		// The bandwidth of 0 set at construction stays until changed. Nothing here rejects zero or
		// negative widths.
		set
		{
			_BandWidth = value;

		}

	}


	}
}
