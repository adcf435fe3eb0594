/*
 * Holds 32 integer software input values plus a mode and a reserved word, each in a field tagged
 * for the byte serializer. initVars creates the 32-entry array before any InitCustomCode hook
 * runs, so the hook and later readers find Values already allocated.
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
    [BlockType(1416)]
  public class SoftwareInputActivate : AbstractBlock, ByteSerializable

      {
    public SoftwareInputActivate()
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

      _Values = ArrayHelper.InitArray<int>(32);

	}

	protected void CheckMarks()
    {
    }

    [ByteSerializer.IncludeInStream]
	public int[] _Values;
     [Description("lblArrayforall32softwareinput")]
	public int[] Values
	{ get
       {
		  return _Values;
		}

	  // The setter keeps whatever array it receives, so the length of 32 holds only for the
	  // default; a shorter or longer array, or null, is stored as is.
	  set
       {
		  _Values = value;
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
