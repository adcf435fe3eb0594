/*
 * Exposes three fixed status values as read-only properties so bindings can read them. The values
 * 1, 2 and 4 are distinct single bits, so one status word can carry any mix of them, for example 1
 * | 4 = 5, and each can be tested with a bitwise AND.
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
public class SNTPStatusConst : BindableBase

      

  {
    public SNTPStatusConst()
    {
      MethodInfo i = GetType().GetMethod("InitCustomCode");
      if (i != null)
      {
         i.Invoke(this, null);
      }
    }


	public readonly ushort _SNTP_ENABLED = 1;
	public ushort SNTP_ENABLED
	{
	  get {
		  return _SNTP_ENABLED;
		}
	}

	public readonly ushort _SNTP_SERVER_CONNECTED = 2;
	public ushort SNTP_SERVER_CONNECTED
	{
	  get {
		  return _SNTP_SERVER_CONNECTED;
		}
	}

	public readonly ushort _SNTP_UPDATE_ERROR = 4;
	public ushort SNTP_UPDATE_ERROR
	{
	  get {
		  return _SNTP_UPDATE_ERROR;
		}
	}


  }
}
