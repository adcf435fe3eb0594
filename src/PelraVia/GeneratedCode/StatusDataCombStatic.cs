/*
 * Holds a static combined status reading: a current time and a displacement with its minimum and
 * maximum, each in a field tagged for the byte serializer behind a pass-through property. initVars
 * sets nothing, so every value starts at 0. A public InitCustomCode on the runtime type, if any,
 * then runs.
 */
using System.Diagnostics.CodeAnalysis;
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
    [BlockType(77)]
  public class StatusDataCombStatic : AbstractBlock, ByteSerializable

      {
    public StatusDataCombStatic()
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
	public int _CurrTime;
     
	public int Currtime
	{ get
       {
		  return _CurrTime;
		}

	  set
       {
		  _CurrTime = value;
		}
	}

    [ByteSerializer.IncludeInStream]
	public float _Displacement;
     
	public float Displacement
	{ get
       {
		  return _Displacement;
		}

	  set
       {
		  _Displacement = value;
		}
	}

    [ByteSerializer.IncludeInStream]
	public float _DisplacementMin;
     
	public float Displacementmin
	{ get
       {
		  return _DisplacementMin;
		}

	  set
       {
		  // Values are stored as given; nothing here keeps Displacementmin at or below
		  // Displacement, or Displacement at or below Displacementmax.
		  _DisplacementMin = value;
		}
	}

    [ByteSerializer.IncludeInStream]
	public float _DisplacementMax;
     
	public float Displacementmax
	{ get
       {
		  return _DisplacementMax;
		}

	  set
       {
		  _DisplacementMax = value;
		}
	}


  }
}
