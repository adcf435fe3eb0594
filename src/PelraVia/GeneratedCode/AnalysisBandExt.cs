/*
 * Describes block type 1305. It has the same data source and eight-band layout as AnalysisBand,
 * but uses an FFTSettingUnsigned and adds a float volt-to-SI sensitivity factor. Construction
 * builds fresh objects for the three reference fields and sets the factor to 0, then runs the
 * optional InitCustomCode hook. Setters only store values, with no change notification.
 */
using System;
using System.Reflection;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using ByteSerializer;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using DravaRia.AtgCommunication;

namespace PelraVia.GeneratedCode
{
	[I18N("PelraVia")]
	[BlockType((uint)1305)] 
	public class AnalysisBandExt : AbstractBlock, ByteSerializable
	{

	[IncludeInStream()] public BlockAddress _DataSource;
	[IncludeInStream()] public FFTSettingUnsigned _FFTSetting;
	[IncludeInStream()] public FrequencyBand[] _BandAnalyseSetting;
	[IncludeInStream()] public float _SensitivityFactorVoltToSi;


		public AnalysisBandExt()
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
	_FFTSetting = new FFTSettingUnsigned();
	_BandAnalyseSetting = ArrayHelper.InitArray<FrequencyBand>(8);
	// A factor of 0 stays in place until someone sets it. Nothing here rejects zero or negative
	// values.
	_SensitivityFactorVoltToSi = 0f;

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

	public FFTSettingUnsigned Fftsetting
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
		set
		{
			_BandAnalyseSetting = value;

		}

	}

		[Description("lblSensitivityvalue")]
	public float Sensitivityfactorvolttosi
	{
		get
		{
			return _SensitivityFactorVoltToSi;

		}
		set
		{
			_SensitivityFactorVoltToSi = value;

		}

	}


	}
}
