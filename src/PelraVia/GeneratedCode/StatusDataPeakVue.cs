/*
 * Holds a status reading of a current time with peak-to-peak and zero-to-peak levels, in fields
 * tagged for the byte serializer behind pass-through properties without change notification.
 * initVars sets nothing, so all three start at 0, and a public InitCustomCode on the runtime type
 * runs after it if one exists.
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
    [BlockType(69)]
  public class StatusDataPeakVue : AbstractBlock, ByteSerializable

      {
    public StatusDataPeakVue()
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
	public float _Peak2Peak;
     
	public float Peak2peak
	{ get
       {
		  return _Peak2Peak;
		}

	  set
       {
		  // Stored as given; no relation to Zero2peak is checked here.
		  _Peak2Peak = value;
		}
	}

    [ByteSerializer.IncludeInStream]
	public float _Zero2Peak;
     
	public float Zero2peak
	{ get
       {
		  return _Zero2Peak;
		}

	  set
       {
		  _Zero2Peak = value;
		}
	}


  }
}
