/*
 * Describes block type 1430's configuration counterpart, block type 1429. It holds one data
 * source, block size, window and averaging parameters, integration and slope filter options, a
 * speed range with an allowed deviation, eight frequency band settings and a sensitivity factor,
 * all in public IncludeInStream fields. Construction sets a few non-zero defaults, leaves the rest
 * at zero, then runs the optional InitCustomCode hook. Every property setter stores its field and
 * then raises a change notification. The nested ValueIds enum numbers the block's results.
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
	[BlockType((uint)1429)] 
	public class AnalysisBandOrder : AbstractBlock, ByteSerializable
	{

	[IncludeInStream()] public BlockAddress _DataSource;
	[IncludeInStream()] public uint _BlockSize;
	[IncludeInStream()] public WindowTypes _WindowType;
	[IncludeInStream()] public short _NumberOfAverages;
	[IncludeInStream()] public short _EvaluationType;
	/// <summary>
	/// This flag and _UseBandOrder are both stored as bytes. Their properties expose them as bool
	/// through the Convert helper, so the field keeps the byte form while callers work with bool.
	/// </summary>
	[IncludeInStream()] public byte _UseIntegration;
	[IncludeInStream()] public byte _Reserved;
	[IncludeInStream()] public float _SciSlopeFilterCutoffFreq;
	[IncludeInStream()] public short _SciSlopeFilterOrder;
	[IncludeInStream()] public byte _UseBandOrder;
	[IncludeInStream()] public byte _BandOrderSideBands;
	[IncludeInStream()] public uint _SpeedRangeMin;
	[IncludeInStream()] public uint _SpeedRangeMax;
	[IncludeInStream()] public float _MaxSpeedDeviation;
	[IncludeInStream()] public FrequencyBand[] _BandAnalysisSettings;
	[IncludeInStream()] public float _SensitivityFactorVoltToSi;


		public AnalysisBandOrder()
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
	// Block size starts at 32768, window type at HANNING and the allowed speed deviation at 2. The
	// averaging count, evaluation type, flags, filter settings, speed range and sensitivity keep
	// their type's zero default, so Speedrangemin and Speedrangemax both start at 0.
	_BlockSize = 32768;
	_WindowType = WindowTypes.HANNING;
	_MaxSpeedDeviation = 2;
	_BandAnalysisSettings = ArrayHelper.InitArray<FrequencyBand>(8);

		}

		protected void CheckMarks()
		{
		}

		[Description("lblDatasource")]
		public BlockAddress Datasource
		{
			get
			{
				return _DataSource;

			}
			set
			{
				_DataSource = value;

			// The lambda form takes the property name from the expression, so renaming the
			// property keeps the notification in step, unlike a string literal. The notification
			// follows the field write and does not compare against the old value.
			RaisePropertyChanged(() => this.Datasource);
		}

	}

		[Description("lblAmountofsamplesfromfftthatisevaluated")]
		public uint Blocksize
		{
			get
			{
				return _BlockSize;

			}
			set
			{
				_BlockSize = value;

			RaisePropertyChanged(() => this.Blocksize);
		}

	}

		[Description("lblWindowtooptimizetheffthanningblackman")]
		public WindowTypes Windowtype
		{
			get
			{
				return _WindowType;

			}
			set
			{
				_WindowType = value;

			RaisePropertyChanged(() => this.Windowtype);
		}

	}

		[Description("lblAmountoffftsthatareusedtocalculatethevalues")]
		public short Numberofaverages
		{
			get
			{
				return _NumberOfAverages;

			}
			set
			{
				_NumberOfAverages = value;

			RaisePropertyChanged(() => this.Numberofaverages);
		}

	}

		[Description("lblSelectedanalysistypeenergyinbandorbandanalysis")]
		public short Evaluationtype
		{
			get
			{
				return _EvaluationType;

			}
			set
			{
				_EvaluationType = value;

			RaisePropertyChanged(() => this.Evaluationtype);
		}

	}

		[Description("lbl0Donotintegratethevalue1dointegrationofthevalue")]
		public bool Useintegration
		{
			get
			{
				return _UseIntegration.Convert<bool>();
			}
			set
			{
				_UseIntegration = value.Convert<byte>();

			RaisePropertyChanged(() => this.Useintegration);
		}

	}

		public byte Reserved
		{
			get
			{
				return _Reserved;

			}
			set
			{
				_Reserved = value;

			RaisePropertyChanged(() => this.Reserved);
		}

	}

		public float Scislopefiltercutofffreq
		{
			get
			{
				return _SciSlopeFilterCutoffFreq;

			}
			set
			{
				_SciSlopeFilterCutoffFreq = value;

			RaisePropertyChanged(() => this.Scislopefiltercutofffreq);
		}

	}

		public short Scislopefilterorder
		{
			get
			{
				return _SciSlopeFilterOrder;

			}
			set
			{
				_SciSlopeFilterOrder = value;

			RaisePropertyChanged(() => this.Scislopefilterorder);
		}

	}

		[Description("lbl0Usebandanalysisbyfrequencies1usebandanalysisbyorder")]
		public bool Usebandorder
		{
			get
			{
				return _UseBandOrder.Convert<bool>();
			}
			set
			{
				_UseBandOrder = value.Convert<byte>();

			RaisePropertyChanged(() => this.Usebandorder);
		}

	}

		public byte Bandordersidebands
		{
			get
			{
				return _BandOrderSideBands;

			}
			set
			{
				_BandOrderSideBands = value;

			RaisePropertyChanged(() => this.Bandordersidebands);
		}

	}

		/// <summary>
		/// Minimum and maximum are set independently, and neither setter checks that the minimum
		/// stays at or below the maximum. Both properties share one description key.
		/// </summary>
		[Description("lblSpeedvaluemustbebetweenminandmaxtohaveavalidresult")]
		public uint Speedrangemin
		{
			get
			{
				return _SpeedRangeMin;

			}
			set
			{
				_SpeedRangeMin = value;

			RaisePropertyChanged(() => this.Speedrangemin);
		}

	}

		[Description("lblSpeedvaluemustbebetweenminandmaxtohaveavalidresult")]
		public uint Speedrangemax
		{
			get
			{
				return _SpeedRangeMax;

			}
			set
			{
				_SpeedRangeMax = value;

			RaisePropertyChanged(() => this.Speedrangemax);
		}

	}

		[Description("lblAlloweddeviationfromfirstsampledvalueofffttocurrentsampledvalueinpercent")]
		public float Maxspeeddeviation
		{
			get
			{
				return _MaxSpeedDeviation;

			}
			set
			{
				_MaxSpeedDeviation = value;

			RaisePropertyChanged(() => this.Maxspeeddeviation);
		}

	}

		[Description("lblSelectedorderpairsminandmax")]
		public FrequencyBand[] Bandanalysissettings
		{
			get
			{
				return _BandAnalysisSettings;

			}
			set
			{
				// The setter keeps the given array reference as is. A caller may replace the
				// eight-entry array with one of any length, or with null.
				_BandAnalysisSettings = value;

			RaisePropertyChanged(() => this.Bandanalysissettings);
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

			RaisePropertyChanged(() => this.Sensitivityfactorvolttosi);
		}

	}


	/// <summary>
	/// Identifiers are stored as short. The eight band results take 1 to 8, values 9 to 15 are
	/// unused, and the validity flag and the three speed values take 16 to 19. Each Description
	/// repeats its member name, so code reading the description gets the member's own name.
	/// </summary>
	public enum ValueIds : short
	{
		[Description("BAND_1_RESULT")]
		BAND_1_RESULT = 1,
		[Description("BAND_2_RESULT")]
		BAND_2_RESULT = 2,
		[Description("BAND_3_RESULT")]
		BAND_3_RESULT = 3,
		[Description("BAND_4_RESULT")]
		BAND_4_RESULT = 4,
		[Description("BAND_5_RESULT")]
		BAND_5_RESULT = 5,
		[Description("BAND_6_RESULT")]
		BAND_6_RESULT = 6,
		[Description("BAND_7_RESULT")]
		BAND_7_RESULT = 7,
		[Description("BAND_8_RESULT")]
		BAND_8_RESULT = 8,
		[Description("IS_VALID")]
		IS_VALID = 16,
		[Description("MINIMUM_SPEED")]
		MINIMUM_SPEED = 17,
		[Description("MAXIMUM_SPEED")]
		MAXIMUM_SPEED = 18,
		[Description("AVERAGE_SPEED")]
		AVERAGE_SPEED = 19,
	}
	}
}
