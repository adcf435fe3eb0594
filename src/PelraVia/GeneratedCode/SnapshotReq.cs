/*
 * Describes a snapshot request block: a BlockAddress, the snapshot type, mode and resolution
 * enums, and an int duty cycle. All are IncludeInStream fields behind plain properties with no
 * change notification. The constructor sets the defaults first and then runs the optional
 * InitCustomCode hook, so the hook sees these defaults and can replace them.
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
  [I18N("PelraVia")]
  [BlockType(72)]
  public class SnapshotReq: AbstractBlock,ByteSerializable
  {
    [IncludeInStream]
    public BlockAddress _StartFcnSource;
    [IncludeInStream]
    public SnapshotType _Type;
    [IncludeInStream]
    public SnapshotMode _Mode;
    [IncludeInStream]
    public int _DutyCycle;
    [IncludeInStream]
    public SnapshotResolution _Resolution;
            
    public SnapshotReq()
     {
      initVars();
      MethodInfo method = this.GetType().GetMethod("InitCustomCode",new System.Type[] {});
      if(method != null)
         method.Invoke(this, null);
     }
            
    /// <summary>
    /// The defaults are TACH, SINGLE and S8 with a fresh BlockAddress; _DutyCycle is left at 0.
    /// </summary>
    private void initVars()
     {
      _StartFcnSource = new BlockAddress();
      _Type = SnapshotType.TACH;
      _Mode = SnapshotMode.SINGLE;
      _Resolution = SnapshotResolution.S8;
     }
            
    protected void CheckMarks()
     {
     }

    public BlockAddress Startfcnsource
     {
      get
       {
        return _StartFcnSource;
       }
      // The setters store each value as given, including a null BlockAddress, without checks.
      set
       {
        _StartFcnSource = value;
       }
     }
    public SnapshotType Type
     {
      get
       {
        return _Type;
       }
      set
       {
        _Type = value;
       }
     }
    public SnapshotMode Mode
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
    public int Dutycycle
     {
      get
       {
        return _DutyCycle;
       }
      set
       {
        _DutyCycle = value;
       }
     }
    public SnapshotResolution Resolution
     {
      get
       {
        return _Resolution;
       }
      set
       {
        _Resolution = value;
       }
     }
  }
}
