/*
 * Holds a combined vibration status reading of a current time and four float levels, in fields
 * tagged for the byte serializer behind properties that only pass values through. initVars is
 * empty, so all five start at 0. The constructor still calls it first and then invokes a public
 * InitCustomCode on the runtime type when one exists. StatusDataCombVibExt repeats these five
 * fields and adds two more, with change notification.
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
    [BlockType(75)]
  public class StatusDataCombVib : AbstractBlock, ByteSerializable

      {
    public StatusDataCombVib()
    {
      initVars();
      // GetMethod with only a name throws AmbiguousMatchException if the runtime type has more
      // than one public InitCustomCode overload.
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
	public float _Zero2PeakVectMax;
     
	public float Zero2peakvectmax
	{ get
       {
		  return _Zero2PeakVectMax;
		}

	  set
       {
		  _Zero2PeakVectMax = value;
		}
	}

    [ByteSerializer.IncludeInStream]
	public float _Peak2PeakSqrtMax;
     
	public float Peak2peaksqrtmax
	{ get
       {
		  return _Peak2PeakSqrtMax;
		}

	  set
       {
		  _Peak2PeakSqrtMax = value;
		}
	}

    [ByteSerializer.IncludeInStream]
	public float _Peak2PeakAbsMax;
     
	public float Peak2peakabsmax
	{ get
       {
		  return _Peak2PeakAbsMax;
		}

	  set
       {
		  _Peak2PeakAbsMax = value;
		}
	}

    [ByteSerializer.IncludeInStream]
	public float _Zero2PeakAdd;
     
	public float Zero2peakadd
	{ get
       {
		  return _Zero2PeakAdd;
		}

	  set
       {
		  _Zero2PeakAdd = value;
		}
	}


  }
}
