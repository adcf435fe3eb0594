/*
 * Exposes two fixed ushort values, 1 and 2, as read-only properties over readonly fields. There
 * are no setters, so no change notification is ever raised. The constructor only runs the optional
 * parameterless InitCustomCode hook if the runtime type has one.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using ByteSerializer;
using Prism.Mvvm;
using CommonDAVFramework.Attributes;
using DravaRia.AtgCommunication;
using CommonDAVFramework.Helper;
using System.Windows;
namespace PelraVia.GeneratedCode
{
  public class ServiceInfoConst: BindableBase
  {
    public readonly ushort _Service_Active = 1;
    public readonly ushort _Service_Connected = 2;
            
    public ServiceInfoConst()
     {
      MethodInfo method = this.GetType().GetMethod("InitCustomCode",new System.Type[] {});
      if(method != null)
         method.Invoke(this, null);
     }

    public ushort Service_Active
     {
      get
       {
        return _Service_Active;
       }
     }
    public ushort Service_Connected
     {
      get
       {
        return _Service_Connected;
       }
     }
  }
}
