/*
 * Holds speed settings: a tacho source address, a default trigger mode, five further trigger modes
 * and a standstill timeout, all in fields tagged for the byte serializer. It derives from Prism's
 * BindableBase. Each setter stores the field and then raises PropertyChanged under a hard-coded
 * name that must match the property name exactly, or bound views stop refreshing. initVars
 * allocates the address, the default mode and the five-entry array before the optional
 * InitCustomCode hook runs.
 */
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
  public class SpeedSetting : BindableBase, ByteSerializable

      {
    public SpeedSetting()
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

      _TachSelect = new BlockAddress();
      _SpeedStartTriggerModeDefault = new TriggerMode();
      _SpeedStartTriggerMode = ArrayHelper.InitArray<TriggerMode>(5);

	}

	protected void CheckMarks()
    {
    }

    [ByteSerializer.IncludeInStream]
	public BlockAddress _TachSelect;
     [Description("lblSelectionoftachoinputsourcetach1ortach2or0notach")]
	public BlockAddress Tachselect
	{ get
       {
		  return _TachSelect;
		}

	  set
       {
		  _TachSelect = value;
		  // Raised on every set, also when the same value is assigned again, since nothing
		  // compares the old and new values.
		  RaisePropertyChanged("Tachselect");
		}
	}

    [ByteSerializer.IncludeInStream]
	public TriggerMode _SpeedStartTriggerModeDefault;
     
	public TriggerMode Speedstarttriggermodedefault
	{ get
       {
		  return _SpeedStartTriggerModeDefault;
		}

	  set
       {
		  _SpeedStartTriggerModeDefault = value;
		  RaisePropertyChanged("Speedstarttriggermodedefault");
		}
	}

    [ByteSerializer.IncludeInStream]
	public TriggerMode[] _SpeedStartTriggerMode;
     
	public TriggerMode[] Speedstarttriggermode
	{ get
       {
		  return _SpeedStartTriggerMode;
		}

	  set
       {
		  _SpeedStartTriggerMode = value;
		  RaisePropertyChanged("Speedstarttriggermode");
		}
	}

    [ByteSerializer.IncludeInStream]
	public uint _Timeout;
     [Description("lblTimeoutvalueinsecondstorecognizestandstill"), Unit("unit_second", "false")]
	public uint Timeout
	{ get
       {
		  return _Timeout;
		}

	  set
       {
		  _Timeout = value;
		  RaisePropertyChanged("Timeout");
		}
	}


  }
}
