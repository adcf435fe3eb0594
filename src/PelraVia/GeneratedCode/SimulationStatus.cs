/*
 * Reports simulation state for 32 channels as a serializable block. There are two uint masks and
 * 32 float values. initVars allocates the value array before the optional hook runs. Setters only
 * store values and raise no change notification, unlike the 50-channel form.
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
  /// Block type 1404. This is the status counterpart of SimulationActivate for 32 channels. Each
  /// uint mask has one bit per channel.
  /// </summary>
  [I18N("PelraVia")]
  [BlockType(1404)]
  public class SimulationStatus: AbstractBlock,ByteSerializable
  {
    /// <summary>
    /// Channel n uses bit n of each mask. For example, channel 5 is bit 5, which has the value 32.
    /// </summary>
    [IncludeInStream]
    public uint _ActiveMaskSoftwareSwitch;
    [IncludeInStream]
    public uint _ActiveMaskSimMode;
    [IncludeInStream]
    public float[] _Value;
            
    public SimulationStatus()
     {
      initVars();
      MethodInfo method = this.GetType().GetMethod("InitCustomCode",new System.Type[] {});
      if(method != null)
         method.Invoke(this, null);
     }
            
    private void initVars()
     {
      // There are 32 values, matching the 32 bits of each mask.
      _Value = ArrayHelper.InitArray<float>(32);
     }
            
    protected void CheckMarks()
     {
     }

    public uint Activemasksoftwareswitch
     {
      get
       {
        return _ActiveMaskSoftwareSwitch;
       }
      set
       {
        _ActiveMaskSoftwareSwitch = value;
       }
     }
    public uint Activemasksimmode
     {
      get
       {
        return _ActiveMaskSimMode;
       }
      set
       {
        _ActiveMaskSimMode = value;
       }
     }
    /// <summary>
    /// Per its label, Value[n] holds the real value or the configured test value, depending on
    /// channel n's state.
    /// </summary>
    [Description("lblContainstherealint32valueifactive0ortheconfiguredtestvalueifactive1")]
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
  }
}
