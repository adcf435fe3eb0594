/*
 * Holds SNTP configuration as public fields tagged for the byte serializer, each behind a property
 * that carries display, grouping, unit or range attributes. Construction runs initVars to set
 * defaults and then invokes a public InitCustomCode method if the runtime type has one, so that
 * hook sees the defaults and can override them. Enabled is kept as a byte in the stream and is
 * converted to and from bool only at the property.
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
    [BlockType(1200)]
  public class SNTPCfg : AbstractBlock, ByteSerializable

      

  {
    public SNTPCfg()
    {
      initVars();
      // GetType returns the runtime type, so a public InitCustomCode on this class or a subclass
      // is found. Invoke passes no arguments, so a matching method must take none.
      MethodInfo i = GetType().GetMethod("InitCustomCode");
      if (i != null)
      {
         i.Invoke(this, null);
      }
    }

	private void initVars()
	{

      // The default of 3600 seconds lies inside the 60 to 86399 range declared on Updateinterval.
      _UpdateInterval = 3600;
      _UpdateTime = new Time();



	}

	protected void CheckMarks()
    {
    }

    [ByteSerializer.IncludeInStream]
	public byte _Enabled;
     [Order(10), Group("SNTPSettings"), DisplayName("lblSntpenabled")]
	public bool Enabled
	{ get
       {
		  return _Enabled.Convert<bool>();
		}

	  set
       {
		  _Enabled = value.Convert<byte>();
		}
	}

    [ByteSerializer.IncludeInStream]
	public byte _Reserved;
     
	public byte Reserved
	{ get
       {
		  return _Reserved;
		}

	  set
       {
		  _Reserved = value;
		}
	}

    [ByteSerializer.IncludeInStream]
	public uint _IPAddress;
     [Order(20), Group("SNTPSettings"), DisplayName("lblIpaddress")]
	public uint Ipaddress
	{ get
       {
		  return _IPAddress;
		}

	  set
       {
		  _IPAddress = value;
		}
	}

    [ByteSerializer.IncludeInStream]
	public ushort _PortNo;
     [Order(30), Group("SNTPSettings"), DisplayName("lblPort")]
	public ushort Portno
	{ get
       {
		  return _PortNo;
		}

	  set
       {
		  _PortNo = value;
		}
	}

    [ByteSerializer.IncludeInStream]
	public uint _UpdateInterval;
     /// <summary>
     /// The RangeValidator only declares the bounds; the setter below stores any uint without
     /// checking them.
     /// </summary>
     [Order(40), Group("SNTPSettings"), DisplayName("lblUpdateinterval"), Unit("unit_second", "false"), RangeValidator(Min = "60", Max = "86399")]
	public uint Updateinterval
	{ get
       {
		  return _UpdateInterval;
		}

	  set
       {
		  _UpdateInterval = value;
		}
	}

    [ByteSerializer.IncludeInStream]
	public Time _UpdateTime;
     [Order(50), Group("SNTPSettings"), DisplayName("lblUpdatetime")]
	public Time Updatetime
	{ get
       {
		  return _UpdateTime;
		}

	  set
       {
		  _UpdateTime = value;
		}
	}


  }
}
