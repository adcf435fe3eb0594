/*
 * Describes block type 1421 with a data source, a float center frequency, an int gain in dB and an
 * int acceleration mode, stored in public IncludeInStream fields. Only the data source gets a
 * fresh BlockAddress at construction. The other three stay zero until the optional InitCustomCode
 * hook runs. Setters store values without change notification.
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
	[BlockType((uint)1421)] 
	public class AnalysisNotFirstOrder : AbstractBlock, ByteSerializable
	{

	[IncludeInStream()] public BlockAddress _DataSource;
	[IncludeInStream()] public float _CenterFrequency;
	[IncludeInStream()] public int _GainDB;
	[IncludeInStream()] public int _AccelerationMode;


		public AnalysisNotFirstOrder()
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

		/// <summary>
		/// A new block starts with mode 0, the zero default, because initVars does not set it. The
		/// setter accepts any int.
		/// </summary>
		[Description("lbl0High1lowhighisthedefaultvalue")]
		public int Accelerationmode
		{
			get
			{
				return _AccelerationMode;

			}
			set
			{
				_AccelerationMode = value;

			}

		}


	}
}
