/*
 * Describes one snapshot history entry: identifier, group, directory path, description, result
 * code, time and channel counts. Each sits in an IncludeInStream field with a property that raises
 * a Prism change notification by string name on every set. The two string attributes give fixed
 * StringLength values of 56 and 72. Only _Time is created in initVars, so the strings start null
 * and the numbers start at 0.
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
  public class SnapshotHistoryItem: BindableBase,ByteSerializable
  {
    [IncludeInStream]
    public ushort _ID;
    [IncludeInStream]
    public ushort _Group;
    /// <summary>
    /// The setter below accepts a string of any length; the 56 is stated only in the attribute.
    /// </summary>
    [IncludeInStream(StringLength = 56)]
    public string _DirectoryPath;
    [IncludeInStream(StringLength = 72)]
    public string _Description;
    [IncludeInStream]
    public uint _Result;
    [IncludeInStream]
    public Time _Time;
    [IncludeInStream]
    public ushort _NumberChannels;
    [IncludeInStream]
    public ushort _NumberChannelsOK;
            
    public SnapshotHistoryItem()
     {
      initVars();
      MethodInfo method = this.GetType().GetMethod("InitCustomCode",new System.Type[] {});
      if(method != null)
         method.Invoke(this, null);
     }
            
    private void initVars()
     {
      _Time = new Time();
     }
            
    protected void CheckMarks()
     {
     }

    /// <summary>
    /// Each name string passed to RaisePropertyChanged matches its property name exactly, including
    /// case, and bindings rely on that match.
    /// </summary>
    public ushort ID
     {
      get
       {
        return _ID;
       }
      set
       {
        _ID = value;
        RaisePropertyChanged("ID");
       }
     }
    public ushort Group
     {
      get
       {
        return _Group;
       }
      set
       {
        _Group = value;
        RaisePropertyChanged("Group");
       }
     }
    public string Directorypath
     {
      get
       {
        return _DirectoryPath;
       }
      set
       {
        _DirectoryPath = value;
        RaisePropertyChanged("Directorypath");
       }
     }
    public string Description
     {
      get
       {
        return _Description;
       }
      set
       {
        _Description = value;
        RaisePropertyChanged("Description");
       }
     }
    public uint Result
     {
      get
       {
        return _Result;
       }
      set
       {
        _Result = value;
        RaisePropertyChanged("Result");
       }
     }
    public Time Time
     {
      get
       {
        return _Time;
       }
      // Replacing Time raises the event, but edits made to the fields of the existing Time
      // instance do not.
      set
       {
        _Time = value;
        RaisePropertyChanged("Time");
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
        RaisePropertyChanged("Numberchannels");
       }
     }
    public ushort Numberchannelsok
     {
      get
       {
        return _NumberChannelsOK;
       }
      set
       {
        _NumberChannelsOK = value;
        RaisePropertyChanged("Numberchannelsok");
       }
     }
  }
}
