/*
 * Holds one captured sample buffer and its timing fields as a serializable block. initVars
 * allocates the 32768-entry capture array before the optional hook runs, so the hook can fill it.
 * Properties store and return values unchanged and raise no change notification.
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
  /// Block type 71. A captured sample buffer plus its timing metadata.
  /// </summary>
  [I18N("PelraVia")]
  [BlockType(71)]
  public class Snapshot: AbstractBlock,ByteSerializable
  {
    /// <summary>
    /// The six header fields take 4 + 2 + 2 + 4 + 4 + 4 = 20 raw bytes ahead of the 131072-byte
    /// capture buffer.
    /// </summary>
    [IncludeInStream]
    public uint _CurrTime;
    [IncludeInStream]
    public ushort _SampleCycle;
    [IncludeInStream]
    public ushort _BlkCounter;
    [IncludeInStream]
    public uint _SampleIndex;
    [IncludeInStream]
    public float _SampleFreq;
    /// <summary>
    /// No property here applies Scale. Datacapture returns the raw ints unscaled.
    /// </summary>
    [IncludeInStream]
    public float _Scale;
    [IncludeInStream]
    public int[] _DataCapture;
            
    public Snapshot()
     {
      initVars();
      MethodInfo method = this.GetType().GetMethod("InitCustomCode",new System.Type[] {});
      if(method != null)
         method.Invoke(this, null);
     }
            
    private void initVars()
     {
      // There are 32768 int samples, 128 KiB in total. The block's stream size is dominated by
      // this buffer.
      _DataCapture = CommonDAVFramework.Helper.ArrayHelper.InitArray<int>(32768);
     }
            
    protected void CheckMarks()
     {
     }

    /// <summary>
    /// The property name and its label do not match. The label text is what the UI shows.
    /// </summary>
    [Description("lblGuidelaytime")]
    public uint Currtime
     {
      get
       {
        return _CurrTime;
       }
      set
       {
        _CurrTime = value;
       }
     }
    public ushort Samplecycle
     {
      get
       {
        return _SampleCycle;
       }
      set
       {
        _SampleCycle = value;
       }
     }
    public ushort Blkcounter
     {
      get
       {
        return _BlkCounter;
       }
      set
       {
        _BlkCounter = value;
       }
     }
    public uint Sampleindex
     {
      get
       {
        return _SampleIndex;
       }
      set
       {
        _SampleIndex = value;
       }
     }
    public float Samplefreq
     {
      get
       {
        return _SampleFreq;
       }
      set
       {
        _SampleFreq = value;
       }
     }
    public float Scale
     {
      get
       {
        return _Scale;
       }
      set
       {
        _Scale = value;
       }
     }
    public int[] Datacapture
     {
      get
       {
        // The getter returns the block's own array, not a copy, so callers that write into it
        // change the data this block holds.
        return _DataCapture;
       }
      set
       {
        // Assigning an array of a different length changes the block's serialized size.
        _DataCapture = value;
       }
     }
  }
}
