/*
 * Holds a simulation timeout, two 32-entry arrays (one of bytes, one of floats) and mode and
 * reserved words, all in fields tagged for the byte serializer. initVars allocates both arrays
 * before the optional InitCustomCode hook runs. The properties hand out the arrays themselves, so
 * writing an element through Isactive or Value changes the block's stored data directly.
 */
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using System.Reflection;
using ByteSerializer;
using CommonDAVFramework.Attributes;
using System.ComponentModel.DataAnnotations;
using DravaRia.AtgCommunication;
using CommonDAVFramework.Helper;
using Prism.Mvvm;
using Prism.Commands;
using Prism.Logging;

namespace PelraVia.GeneratedCode
{
[I18N("PelraVia")]
    [BlockType(1403)]
  public class SoftwareSwitchActivate : AbstractBlock, ByteSerializable

      {
    public SoftwareSwitchActivate()
    {
      initVars();
      MethodInfo i = GetType().GetMethod("InitCustomCode");
      if (i != null)
      {
         i.Invoke(this, null);
      }
    }


	private void initVars()
	{

      _IsActive = ArrayHelper.InitArray<byte>(32);
      _Value = ArrayHelper.InitArray<float>(32);

	}

	protected void CheckMarks()
    {
    }

    [ByteSerializer.IncludeInStream]
	public int _Timeout;
     /// <summary>
     /// The 0 to 3600 second bound is only declared by the attribute; the setter stores any int,
     /// including negative ones.
     /// </summary>
     [Description("lblTimelimitforsimulatedvalueinseconds"), Unit("unit_second", "false"), RangeValidator(Min = "0", Max = "3600")]
	public int Timeout
	{ get
       {
		  return _Timeout;
		}

	  set
       {
		  _Timeout = value;
		}
	}

    [ByteSerializer.IncludeInStream]
	public byte[] _IsActive;
     
	public byte[] Isactive
	{ get
       {
		  return _IsActive;
		}

	  // Assigning a new array replaces the reference without checking its length against 32.
	  set
       {
		  _IsActive = value;
		}
	}

    [ByteSerializer.IncludeInStream]
	public float[] _Value;
     
	public float[] Value
	{ get
       {
		  return _Value;
		}

	  set
       {
		  _Value = value;
		}
	}

    [ByteSerializer.IncludeInStream]
	public short _Mode;
     [Description("lbl0Msisnotactivesource1msisactivesource2modbusisactivesource")]
	public short Mode
	{ get
       {
		  return _Mode;
		}

	  set
       {
		  _Mode = value;
		}
	}

    [ByteSerializer.IncludeInStream]
	public short _Reserved;
     [Description("lblReservedforalignment")]
	public short Reserved
	{ get
       {
		  return _Reserved;
		}

	  set
       {
		  _Reserved = value;
		}
	}


  }
}
