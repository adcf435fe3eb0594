/*
 * Describes block type 1420, which combines two data sources and a float constant under an
 * ArithmeticModes mode, all in public IncludeInStream fields. Construction creates both
 * BlockAddress objects and sets the mode, then runs the optional InitCustomCode hook. Setters
 * store values without change notification.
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
	[BlockType((uint)1420)] 
	public class Arithmetic : AbstractBlock, ByteSerializable
	{

	[IncludeInStream()] public BlockAddress _DataSource1;
	[IncludeInStream()] public BlockAddress _DataSource2;
	[IncludeInStream()] public float _Constant;
	[IncludeInStream()] public ArithmeticModes _Mode;


		public Arithmetic()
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
	_DataSource1 = new BlockAddress();
	_DataSource2 = new BlockAddress();
	// SUB is the starting mode and the constant starts at 0. Any ArithmeticModes value is stored
	// as given, including a number cast to the enum that matches no declared member.
	_Mode = ArithmeticModes.SUB;

		}

		protected void CheckMarks()
		{
		}

	public BlockAddress Datasource1
	{
		get
		{
			return _DataSource1;

		}
		set
		{
			_DataSource1 = value;

		}

	}

	public BlockAddress Datasource2
	{
		get
		{
			return _DataSource2;

		}
		set
		{
			_DataSource2 = value;

		}

	}

	public float Constant
	{
		get
		{
			return _Constant;

		}
		set
		{
			_Constant = value;

		}

	}

	public ArithmeticModes Mode
	{
		get
		{
			return _Mode;

		}
		set
		{
			_Mode = value;

		}

	}


	}
}
