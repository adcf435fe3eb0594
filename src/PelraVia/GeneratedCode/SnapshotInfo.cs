/*
 * Holds the current snapshot state, last-run result, timing and channel counts, and the directory
 * path as a serializable block. The constructor sets the enum defaults and allocates the last-run
 * time, then lets the optional hook override them. Properties store and return the raw stream
 * values with no conversion or change notification. Single-byte flags are kept as bytes, not
 * bools.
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
  /// <summary>
  /// Block type 1114. Current snapshot state and progress. Several single-byte fields act as flags.
  /// </summary>
  [I18N("PelraVia")]
  [BlockType(1114)]
  public class SnapshotInfo: AbstractBlock,ByteSerializable
  {
    /// <summary>
    /// This is a byte, not a bool. The property passes any value from 0 to 255 through unchanged.
    /// </summary>
    [IncludeInStream]
    public byte _Enabled;
    /// <summary>
    /// Enum fields are written at the width of their underlying type, so changing an enum's base
    /// type changes the layout.
    /// </summary>
    [IncludeInStream]
    public SnapshotState _State;
    [IncludeInStream]
    public SnapshotResult _LastRunResult;
    [IncludeInStream]
    public byte _Option1;
    /// <summary>
    /// The sample rate is a plain uint with no scaling applied here.
    /// </summary>
    [IncludeInStream]
    public uint _SampleRate;
    /// <summary>
    /// The last-run time is a nested member that is serialized in place, between SampleRate and
    /// AvailablePreTime.
    /// </summary>
    [IncludeInStream]
    public Time _LastRun;
    [IncludeInStream]
    public uint _AvailablePreTime;
    [IncludeInStream]
    public ushort _TriggerID;
    [IncludeInStream]
    public ushort _NumberChannels;
    [IncludeInStream]
    public ushort _NumberFinishedChannels;
    /// <summary>
    /// CaptureDone and TransferDone are byte flags. Their meaning comes from the device, not from
    /// this class.
    /// </summary>
    [IncludeInStream]
    public byte _CaptureDone;
    [IncludeInStream]
    public byte _TransferDone;
    /// <summary>
    /// Fixed at 56 bytes, the same width as SnapshotHistoryItem.DirectoryPath.
    /// </summary>
    [IncludeInStream(StringLength = 56)]
    public string _DirectoryPath;
            
    public SnapshotInfo()
     {
      initVars();
      MethodInfo method = this.GetType().GetMethod("InitCustomCode",new System.Type[] {});
      // The hook runs after the defaults, so it can replace WAITING, SUCCESS or the Time instance.
      if(method != null)
         method.Invoke(this, null);
     }
            
    private void initVars()
     {
      // Defaults are WAITING and SUCCESS until the device overwrites them.
      _State = SnapshotState.WAITING;
      // A fresh block therefore reports SUCCESS before any run has happened. Read State or LastRun
      // before relying on it.
      _LastRunResult = SnapshotResult.SUCCESS;
      // LastRun is allocated here in the same way as the Time in SnapshotHistoryItem.
      _LastRun = new Time();
     }
            
    protected void CheckMarks()
     {
     }

    public byte Enabled
     {
      get
       {
        return _Enabled;
       }
      set
       {
        // No clamping happens here, so a value such as 2 is stored as given.
        _Enabled = value;
       }
     }
    public SnapshotState State
     {
      get
       {
        return _State;
       }
      set
       {
        _State = value;
       }
     }
    public SnapshotResult Lastrunresult
     {
      get
       {
        return _LastRunResult;
       }
      set
       {
        _LastRunResult = value;
       }
     }
    public byte Option1
     {
      get
       {
        return _Option1;
       }
      set
       {
        _Option1 = value;
       }
     }
    public uint Samplerate
     {
      get
       {
        return _SampleRate;
       }
      set
       {
        _SampleRate = value;
       }
     }
    public Time Lastrun
     {
      get
       {
        return _LastRun;
       }
      set
       {
        _LastRun = value;
       }
     }
    public uint Availablepretime
     {
      get
       {
        return _AvailablePreTime;
       }
      set
       {
        _AvailablePreTime = value;
       }
     }
    public ushort Triggerid
     {
      get
       {
        return _TriggerID;
       }
      set
       {
        _TriggerID = value;
       }
     }
    public ushort Numberchannels
     {
      get
       {
        return _NumberChannels;
       }
      set
       {
        _NumberChannels = value;
       }
     }
    public ushort Numberfinishedchannels
     {
      get
       {
        return _NumberFinishedChannels;
       }
      set
       {
        _NumberFinishedChannels = value;
       }
     }
    public byte Capturedone
     {
      get
       {
        return _CaptureDone;
       }
      set
       {
        _CaptureDone = value;
       }
     }
    public byte Transferdone
     {
      get
       {
        return _TransferDone;
       }
      set
       {
        _TransferDone = value;
       }
     }
    public string Directorypath
     {
      get
       {
        // The constructor never sets this string, so it stays null until a setter, the hook or
        // deserialization assigns it.
        return _DirectoryPath;
       }
      set
       {
        _DirectoryPath = value;
       }
     }
  }
}
