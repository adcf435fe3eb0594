/*
 * Holds device runtime counters and three temperatures as a serializable block. The constructor
 * runs initVars and then the optional InitCustomCode hook. Each property wraps one stream field.
 * Counter properties pass values through unchanged. The temperature properties convert between the
 * stored raw shorts and floats scaled by 0.1. No setter here raises a change notification.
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
  /// Block type 93. These are runtime counters and temperatures. Temperatures are stored as raw
  /// shorts and exposed as scaled floats.
  /// </summary>
  [I18N("PelraVia")]
  [BlockType(93)]
  public class ServiceGlobal: AbstractBlock,ByteSerializable
  {
    /// <summary>
    /// The raw field sizes sum to 4 + 4 + 2 + 2 + 2 + 2 + 4 = 20 bytes. Changing any field's type
    /// changes that total.
    /// </summary>
    [IncludeInStream]
    public uint _WorkHours;
    [IncludeInStream]
    public int _NofPowerOn;
    /// <summary>
    /// The three temperature shorts hold raw tenths. Read and write them only through the scaled
    /// properties below, so that values stay consistent.
    /// </summary>
    [IncludeInStream]
    public short _CurrTemperature;
    [IncludeInStream]
    public short _MinTemperature;
    [IncludeInStream]
    public short _MaxTemperature;
    [IncludeInStream]
    public ushort _NofConfigUpdates;
    [IncludeInStream]
    public uint _UpTime;
            
    public ServiceGlobal()
     {
      // Every field is a value type and starts at zero, so initVars has nothing to allocate here.
      initVars();
      MethodInfo method = this.GetType().GetMethod("InitCustomCode",new System.Type[] {});
      // The hook runs after initVars, so it sees all counters at zero.
      if(method != null)
         method.Invoke(this, null);
     }
            
    private void initVars()
     {
     }
            
    protected void CheckMarks()
     {
     }

    [Description("lblWorkhours")]
    public uint Workhours
     {
      get
       {
        return _WorkHours;
       }
      set
       {
        // Stored as given, with no scaling, unlike the temperature properties.
        _WorkHours = value;
       }
     }
    [Description("lblNumberofpoweron")]
    public int Nofpoweron
     {
      get
       {
        return _NofPowerOn;
       }
      set
       {
        _NofPowerOn = value;
       }
     }
    [Description("lblCurrenttemperature")]
    public float Currtemperature
     {
      get
       {
        // The raw value is in tenths of a degree. For example, a raw 235 reads as 23.5.
        return CommonDAVFramework.Helper.StandartConversion.Convert<float>(_CurrTemperature, 0.100000,0.000000,false);
       }
      set
       {
        // Writing goes the other way: 23.5 is stored as 235. The short range bounds the value to
        // about ±3276.7.
        _CurrTemperature = CommonDAVFramework.Helper.StandartConversion.Convert<short>(value,0.100000,0.000000,true);
       }
     }
    [Description("lblMintemperature")]
    public float Mintemperature
     {
      get
       {
        // Min and max use the same 0.1 scale as the current temperature. For example, a raw -50
        // reads as -5.0.
        return CommonDAVFramework.Helper.StandartConversion.Convert<float>(_MinTemperature, 0.100000,0.000000,false);
       }
      set
       {
        _MinTemperature = CommonDAVFramework.Helper.StandartConversion.Convert<short>(value,0.100000,0.000000,true);
       }
     }
    [Description("lblMaxtemperature")]
    public float Maxtemperature
     {
      get
       {
        return CommonDAVFramework.Helper.StandartConversion.Convert<float>(_MaxTemperature, 0.100000,0.000000,false);
       }
      set
       {
        // For example, setting 41.5 stores a raw 415.
        _MaxTemperature = CommonDAVFramework.Helper.StandartConversion.Convert<short>(value,0.100000,0.000000,true);
       }
     }
    [Description("lblNumberofconfigupdates")]
    public ushort Nofconfigupdates
     {
      get
       {
        // As a ushort, this count ranges from 0 to 65535.
        return _NofConfigUpdates;
       }
      set
       {
        _NofConfigUpdates = value;
       }
     }
    [Description("lblUptimesincelastrestart")]
    public uint Uptime
     {
      get
       {
        return _UpTime;
       }
      set
       {
        _UpTime = value;
       }
     }
  }
}
