/*
 * Carries one service's status flags and connection count as a serializable, bindable object. Each
 * setter stores its value and raises a change notification under the property's own name.
 */
using System;
using System.ComponentModel;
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
  /// <summary>
  /// Per-service status. Service_Flags is a bit field whose bit values are defined in
  /// ServiceInfoConst.
  /// </summary>
  [I18N("PelraVia")]
  public class ServiceInfo: BindableBase,ByteSerializable
  {
    [IncludeInStream]
    public ushort _Service_Flags;
    [IncludeInStream]
    public ushort _ConnectionCount;
            
    public ServiceInfo()
     {
      initVars();
      MethodInfo method = this.GetType().GetMethod("InitCustomCode",new System.Type[] {});
      if(method != null)
         method.Invoke(this, null);
     }
            
    private void initVars()
     {
     }
            
    protected void CheckMarks()
     {
     }

    [Description("lblServiceflags")]
    public ushort Service_Flags
     {
      get
       {
        return _Service_Flags;
       }
      set
       {
        // Test bits with the ServiceInfoConst masks. For example, a flags value of 1 has Active
        // set, and value & 2 is zero, so Connected is clear.
        _Service_Flags = value;
        RaisePropertyChanged("Service_Flags");
       }
     }
    [Description("lblNumberofconenctions")]
    public ushort Connectioncount
     {
      get
       {
        return _ConnectionCount;
       }
      set
       {
        _ConnectionCount = value;
        // The string has to match the property name exactly, or bound views miss the update.
        RaisePropertyChanged("Connectioncount");
       }
     }
  }

}
