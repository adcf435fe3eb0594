/*
 * Describes block type 5: one data source, an FFT setting and eight frequency band settings, all
 * held in public IncludeInStream fields. Construction creates a fresh BlockAddress, FFTSetting and
 * band array, then runs the optional InitCustomCode hook. Setters only store values and raise no
 * change notification.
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
	[BlockType((uint)5)] 
	public class AnalysisBand : AbstractBlock, ByteSerializable
	{

	[IncludeInStream()] public BlockAddress _DataSource;
	[IncludeInStream()] public FFTSetting _FFTSetting;
	[IncludeInStream()] public FrequencyBand[] _BandAnalyseSetting;


		public AnalysisBand()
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
	_FFTSetting = new FFTSetting();
	_BandAnalyseSetting = ArrayHelper.InitArray<FrequencyBand>(8);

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

	public FFTSetting Fftsetting
	{
		get
		{
			return _FFTSetting;

		}
		set
		{
			_FFTSetting = value;

		}

	}

	public FrequencyBand[] Bandanalysesetting
	{
		get
		{
			return _BandAnalyseSetting;

		}
		// Any array is accepted, including null or one whose length differs from the eight entries
		// built in initVars.
		set
		{
			_BandAnalyseSetting = value;

		}

	}


	}
}
