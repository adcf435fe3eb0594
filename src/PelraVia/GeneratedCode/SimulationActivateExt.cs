/*
 * Holds a simulation request like SimulationActivate, but with 50 activity bytes and 50 float
 * values, a ushort reserved field between the arrays and another one after Mode. Timeout,
 * Isactive, Value and Mode raise Prism change notifications from their setters. The two reserved
 * fields have no properties and are reached only as public fields.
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
  [I18N("PelraVia")]
  [BlockType(1433)]
  public class SimulationActivateExt: AbstractBlock,ByteSerializable
  {
    [IncludeInStream]
    public int _Timeout;
    [IncludeInStream]
    public byte[] _IsActive;
    [IncludeInStream]
    public ushort _Reserved1;
    [IncludeInStream]
    public float[] _Value;
    [IncludeInStream]
    public short _Mode;
    [IncludeInStream]
    public ushort _Reserved2;
            
    public SimulationActivateExt()
     {
      initVars();
      MethodInfo method = this.GetType().GetMethod("InitCustomCode",new System.Type[] {});
      if(method != null)
         method.Invoke(this, null);
     }
            
    private void initVars()
     {
      // Both arrays get the same count, 50, and replacing one through its setter does not resize
      // the other.
      _IsActive = ArrayHelper.InitArray<byte>(50);
      _Value = ArrayHelper.InitArray<float>(50);
     }
            
    protected void CheckMarks()
     {
     }

    [Description("lblTimelimitforsimulatedvalueinseconds")]
    [Unit("unit_second", "false")]
    [RangeValidator(Min = "0", Max = "3600")]
    public int Timeout
     {
      get
       {
        return _Timeout;
       }
      set
       {
        _Timeout = value;
        // The lambda overload takes the name from the expression, so it follows a property rename.
        // It fires on every set, and the 0 to 3600 bound in the attribute is not checked here.
        RaisePropertyChanged(() => Timeout);
       }
     }
    public byte[] Isactive
     {
      get
       {
        return _IsActive;
       }
      set
       {
        _IsActive = value;
        RaisePropertyChanged(() => Isactive);
       }
     }
    public float[] Value
     {
      get
       {
        return _Value;
       }
      set
       {
        _Value = value;
        RaisePropertyChanged(() => Value);
       }
     }
    [Description("lbl0Msisnotactivesource1msisactivesource2modbusisactivesource")]
    public short Mode
     {
      get
       {
        return _Mode;
       }
      set
       {
        _Mode = value;
        RaisePropertyChanged(() => Mode);
       }
     }
  }
}
