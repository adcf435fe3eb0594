/*
 * Reports simulation state for 50 channels as a serializable block. Each mask is a two-word uint
 * array, and there are 50 float values. initVars sizes all three arrays before the optional hook
 * runs. Each setter replaces a whole array and raises a change notification through the lambda
 * form.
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
  /// Block type 1435. The masks are two uints each, giving 64 bits for 50 channels. Bits 50–63 are
  /// unused.
  /// </summary>
  [I18N("PelraVia")]
  [BlockType(1435)]
  public class SimulationStatusExt: AbstractBlock,ByteSerializable
  {
    /// <summary>
    /// The raw sizes are 8 bytes for each mask array and 200 bytes for the values, 216 bytes in
    /// total.
    /// </summary>
    [IncludeInStream]
    public uint[] _ActiveMaskSoftwareSwitch;
    [IncludeInStream]
    public uint[] _ActiveMaskSimMode;
    [IncludeInStream]
    public float[] _Value;
            
    public SimulationStatusExt()
     {
      initVars();
      MethodInfo method = this.GetType().GetMethod("InitCustomCode",new System.Type[] {});
      if(method != null)
         method.Invoke(this, null);
     }
            
    private void initVars()
     {
      // Two words per mask. Channel n maps to word n / 32 and bit n % 32; for example, channel 40
      // is word 1, bit 8.
      _ActiveMaskSoftwareSwitch = ArrayHelper.InitArray<uint>(2);
      // The sim-mode mask uses the same word and bit split as the software-switch mask.
      _ActiveMaskSimMode = ArrayHelper.InitArray<uint>(2);
      // Value[n] lines up with bit n of the masks for n from 0 to 49.
      _Value = ArrayHelper.InitArray<float>(50);
     }
            
    protected void CheckMarks()
     {
     }

    [Description("lblNoticethatonlythefirst50bitsareused")]
    public uint[] Activemasksoftwareswitch
     {
      get
       {
        return _ActiveMaskSoftwareSwitch;
       }
      set
       {
        // Only a whole-array assignment notifies. Writing elements through the getter changes the
        // shared array silently.
        _ActiveMaskSoftwareSwitch = value;
        RaisePropertyChanged(() => Activemasksoftwareswitch);
       }
     }
    [Description("lblNoticethatonlythefirst50bitsareused")]
    public uint[] Activemasksimmode
     {
      get
       {
        return _ActiveMaskSimMode;
       }
      set
       {
        _ActiveMaskSimMode = value;
        RaisePropertyChanged(() => Activemasksimmode);
       }
     }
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
        RaisePropertyChanged(() => Value);
       }
     }
  }
}
