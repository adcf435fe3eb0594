/*
 * Extended speed settings that add a tooth count and a tacho mode to the tacho source, trigger
 * modes and standstill timeout of SpeedSetting, using TriggerModeExt in place of TriggerMode. Each
 * field is tagged for the byte serializer. Each setter raises Prism's PropertyChanged under a
 * string name typed by hand, so renaming a property also requires changing that string. initVars
 * fills every reference-type field and the tacho mode before the optional InitCustomCode hook
 * runs.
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
  public class SpeedSettingsExt : BindableBase, ByteSerializable

      {
    public SpeedSettingsExt()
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
      // TachMode starts at TACH_MODE_MULTI_EVENT_WHEEL, while _NumberOfTeeth stays at 0 because
      // initVars does not set it.
      _TachMode = TachModeEnum.TACH_MODE_MULTI_EVENT_WHEEL;
      _SpeedStartTriggerModeDefault = new TriggerModeExt();
      _SpeedStartTriggerMode = ArrayHelper.InitArray<TriggerModeExt>(5);

	}

	protected void CheckMarks()
    {
    }

    [ByteSerializer.IncludeInStream]
	public BlockAddress _TachSelect;
     
	public BlockAddress Tachselect
	{ get
       {
		  return _TachSelect;
		}

	  set
       {
		  _TachSelect = value;
		  RaisePropertyChanged("Tachselect");
		}
	}

    [ByteSerializer.IncludeInStream]
	public uint _NumberOfTeeth;
     
	public uint Numberofteeth
	{ get
       {
		  return _NumberOfTeeth;
		}

	  set
       {
		  _NumberOfTeeth = value;
		  RaisePropertyChanged("Numberofteeth");
		}
	}

    [ByteSerializer.IncludeInStream]
	public TachModeEnum _TachMode;
     
	public TachModeEnum Tachmode
	{ get
       {
		  return _TachMode;
		}

	  set
       {
		  _TachMode = value;
		  RaisePropertyChanged("Tachmode");
		}
	}

    [ByteSerializer.IncludeInStream]
	public TriggerModeExt _SpeedStartTriggerModeDefault;
     
	public TriggerModeExt Speedstarttriggermodedefault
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
	public TriggerModeExt[] _SpeedStartTriggerMode;
     
	public TriggerModeExt[] Speedstarttriggermode
	{ get
       {
		  return _SpeedStartTriggerMode;
		}

	  // Replacing the array raises one notification; changing an element of it raises none.
	  set
       {
		  _SpeedStartTriggerMode = value;
		  RaisePropertyChanged("Speedstarttriggermode");
		}
	}

    [ByteSerializer.IncludeInStream]
	public uint _Timeout;
     /// <summary>
     /// Timeout carries a unit of seconds but no range attribute, so any uint is accepted.
     /// </summary>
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
