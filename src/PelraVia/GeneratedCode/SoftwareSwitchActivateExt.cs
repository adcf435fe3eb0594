/*
 * Extends the switch activation layout to 50 entries per array and raises a property-changed
 * notification from each property setter. Two reserved shorts have no properties and can only be
 * reached as public fields. Notifications fire on every assignment, even when the value is
 * unchanged, and only when a whole array is replaced. Writing one element through Isactive or
 * Value goes straight into the stored array without a notification.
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
    [BlockType(1434)]
  public class SoftwareSwitchActivateExt : AbstractBlock, ByteSerializable

      {
    public SoftwareSwitchActivateExt()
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

      // Both arrays get 50 entries here, against 32 in SoftwareSwitchActivate.
      _IsActive = ArrayHelper.InitArray<byte>(50);
      _Value = ArrayHelper.InitArray<float>(50);

	}

	protected void CheckMarks()
    {
    }

    [ByteSerializer.IncludeInStream]
	public int _Timeout;
     [Description("lblTimelimitforsimulatedvalueinseconds"), Unit("unit_second", "false"), RangeValidator(Min = "0", Max = "3600")]
	public int Timeout
	{ get
       {
		  return _Timeout;
		}

	  set
       {
		  _Timeout = value;
          RaisePropertyChanged(() => Timeout);
        }
	}

    [ByteSerializer.IncludeInStream]
	public byte[] _IsActive;
     
	public byte[] Isactive
	{ get
       {
		  return _IsActive;
		}

	  set
       {
		  _IsActive = value;
          RaisePropertyChanged(() => Isactive);
        }
	}

    /// <summary>
    /// Sits between _IsActive and _Value in declaration order and has no property.
    /// </summary>
    [ByteSerializer.IncludeInStream]
    public short _Reserved1;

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
          RaisePropertyChanged(() => Value);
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
          RaisePropertyChanged(() => Mode);
        }
	}

    [ByteSerializer.IncludeInStream]
    public short _Reserved2;


  }
}
