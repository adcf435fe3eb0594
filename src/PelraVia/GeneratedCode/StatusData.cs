/*
 * Holds one status snapshot: restart and current times, peak-to-peak, zero-to-peak and RMS levels,
 * tacho frequency, DC voltage and AC peak-to-peak voltage, a speed range and two order results.
 * Every field is tagged for the byte serializer and exposed through a pass-through property. Only
 * Isorderresultvalid changes type on the way: it is a short in the stream and a bool at the
 * property. initVars creates two separate OrderResult objects, so the order result and the
 * reference result do not share an instance after construction, and the optional InitCustomCode
 * hook runs after that.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Text;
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
    [BlockType(24)]
  public class StatusData : AbstractBlock, ByteSerializable

      {
    public StatusData()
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

      _OrderResult = new OrderResult();
      _OrderRefResult = new OrderResult();

	}

	protected void CheckMarks()
    {
    }

    [ByteSerializer.IncludeInStream]
	public uint _RestartTime;
     [Description("lblGuidelaytime")]
	public uint Restarttime
	{ get
       {
		  return _RestartTime;
		}

	  set
       {
		  _RestartTime = value;
		}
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

    [ByteSerializer.IncludeInStream]
	public float _RMS;
     
	public float RMS
	{ get
       {
		  return _RMS;
		}

	  set
       {
		  _RMS = value;
		}
	}

    [ByteSerializer.IncludeInStream]
	public float _TachoFrequency;
     
	public float Tachofrequency
	{ get
       {
		  return _TachoFrequency;
		}

	  set
       {
		  _TachoFrequency = value;
		}
	}

    [ByteSerializer.IncludeInStream]
	public float _VoltageDC;
     
	public float Voltagedc
	{ get
       {
		  return _VoltageDC;
		}

	  set
       {
		  _VoltageDC = value;
		}
	}

    [ByteSerializer.IncludeInStream]
	public float _VoltagePeakPeakAC;
     
	public float Voltagepeakpeakac
	{ get
       {
		  return _VoltagePeakPeakAC;
		}

	  set
       {
		  _VoltagePeakPeakAC = value;
		}
	}

    /// <summary>
    /// The stream holds 16 bits for this flag. The property converts through the Convert extension
    /// both ways, so callers see a bool while the serializer sees the short.
    /// </summary>
    [ByteSerializer.IncludeInStream]
	public short _IsOrderResultValid;
     
	public bool Isorderresultvalid
	{ get
       {
		  return _IsOrderResultValid.Convert<bool>();
		}

	  set
       {
		  _IsOrderResultValid = value.Convert<short>();
		}
	}

    [ByteSerializer.IncludeInStream]
	public short _CurrentSpeedRange;
     
	public short Currentspeedrange
	{ get
       {
		  return _CurrentSpeedRange;
		}

	  set
       {
		  _CurrentSpeedRange = value;
		}
	}

    [ByteSerializer.IncludeInStream]
	public OrderResult _OrderResult;
     
	public OrderResult Orderresult
	{ get
       {
		  return _OrderResult;
		}

	  set
       {
		  _OrderResult = value;
		}
	}

    [ByteSerializer.IncludeInStream]
	public OrderResult _OrderRefResult;
     
	public OrderResult Orderrefresult
	{ get
       {
		  return _OrderRefResult;
		}

	  set
       {
		  // The setter stores the given reference, so assigning the same object to both order
		  // result properties makes them share it.
		  _OrderRefResult = value;
		}
	}


  }
}
