/*
 * Describes a software input block with an identifier and an integer range, held in fields tagged
 * for the byte serializer behind plain pass-through properties. initVars sets nothing, so all
 * three values start at 0. After that, a public InitCustomCode on the runtime type runs if one
 * exists.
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
    [BlockType(1415)]
  public class SoftwareInput : AbstractBlock, ByteSerializable

      {
    /// <summary>
    /// Backed by short, so the two ids are 16-bit values starting at 1 rather than 0.
    /// </summary>
    public enum ValueIds : short
      {
      [Description("DIGITAL_VALUE")]
      DIGITAL_VALUE = 1,
      [Description("INTERGER_VALUE")]
      INTERGER_VALUE = 2
      }
    

    public SoftwareInput()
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

	}

	protected void CheckMarks()
    {
    }

    [ByteSerializer.IncludeInStream]
	public int _Identifier;
     [Description("lblReserved")]
	public int Identifier
	{ get
       {
		  return _Identifier;
		}

	  set
       {
		  _Identifier = value;
		}
	}

    [ByteSerializer.IncludeInStream]
	public int _RangeMin;
     
	public int Rangemin
	{ get
       {
		  return _RangeMin;
		}

	  // Values are stored as given; nothing here checks that Rangemin does not exceed Rangemax.
	  set
       {
		  _RangeMin = value;
		}
	}

    [ByteSerializer.IncludeInStream]
	public int _RangeMax;
     
	public int Rangemax
	{ get
       {
		  return _RangeMax;
		}

	  set
       {
		  _RangeMax = value;
		}
	}


  }
}
