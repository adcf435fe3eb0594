/*
 * Carries a simulation request made of a timeout, 32 activity bytes, 32 float values, a mode and a
 * reserved short. These are stored in IncludeInStream fields in that declared order and exposed
 * through plain properties without change notification. The constructor allocates both arrays
 * before it runs the optional InitCustomCode hook.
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
  [BlockType(1402)]
  public class SimulationActivate: AbstractBlock,ByteSerializable
  {
    [IncludeInStream]
    public int _Timeout;
    [IncludeInStream]
    public byte[] _IsActive;
    [IncludeInStream]
    public float[] _Value;
    [IncludeInStream]
    public short _Mode;
    [IncludeInStream]
    public short _Reserved;
            
    public SimulationActivate()
     {
      initVars();
      MethodInfo method = this.GetType().GetMethod("InitCustomCode",new System.Type[] {});
      if(method != null)
         method.Invoke(this, null);
     }
            
    /// <summary>
    /// Both arrays are created with the same count, 32, but the setters below replace them
    /// independently, so nothing keeps their lengths equal.
    /// </summary>
    private void initVars()
     {
      _IsActive = ArrayHelper.InitArray<byte>(32);
      _Value = ArrayHelper.InitArray<float>(32);
     }
            
    protected void CheckMarks()
     {
     }

    /// <summary>
    /// The 0 to 3600 second bound is carried by the RangeValidator attribute for whatever reads it;
    /// the setter itself stores any int.
    /// </summary>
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
       }
     }
    /// <summary>
    /// Mode starts at 0, since initVars leaves it unset.
    /// </summary>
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
       }
     }
    [Description("lblReservedforalignment")]
    public short Reserved
     {
      get
       {
        return _Reserved;
       }
      set
       {
        _Reserved = value;
       }
     }
  }
}
