/*
 * Holds the same time and four vibration levels as StatusDataCombVib, plus added peak-to-peak and
 * RMS values, in fields tagged for the byte serializer. Unlike StatusDataCombVib, it derives from
 * Prism's BindableBase rather than AbstractBlock while still carrying a BlockType attribute. Every
 * setter raises PropertyChanged under a hand-written name that has to match its property for
 * bindings to update. initVars is empty, so values start at 0 before the optional InitCustomCode
 * hook runs.
 */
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
    [BlockType(95)]
  public class StatusDataCombVibExt : BindableBase, ByteSerializable

      {
    public StatusDataCombVibExt()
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
		  // Raised after the field is stored, so handlers reading Currtime already see the new
		  // value; it fires even when the value is unchanged.
		  RaisePropertyChanged("Currtime");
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
		  RaisePropertyChanged("Zero2peakvectmax");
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
		  RaisePropertyChanged("Peak2peaksqrtmax");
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
		  RaisePropertyChanged("Peak2peakabsmax");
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
		  RaisePropertyChanged("Zero2peakadd");
		}
	}

    [ByteSerializer.IncludeInStream]
	public float _Peak2PeakAdd;
     
	public float Peak2peakadd
	{ get
       {
		  return _Peak2PeakAdd;
		}

	  set
       {
		  _Peak2PeakAdd = value;
		  RaisePropertyChanged("Peak2peakadd");
		}
	}

    [ByteSerializer.IncludeInStream]
	public float _RMSAdd;
     
	public float Rmsadd
	{ get
       {
		  return _RMSAdd;
		}

	  set
       {
		  _RMSAdd = value;
		  RaisePropertyChanged("Rmsadd");
		}
	}


  }
}
