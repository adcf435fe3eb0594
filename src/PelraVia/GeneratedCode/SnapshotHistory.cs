/*
 * Holds a snapshot history block: two ushort counters and an array of SnapshotHistoryItem entries,
 * allocated with a count of 10 before the optional InitCustomCode hook runs. The properties are
 * plain pass-throughs without change notification.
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
  [BlockType(1116)]
  public class SnapshotHistory: AbstractBlock,ByteSerializable
  {
    [IncludeInStream]
    public ushort _TotalItems;
    [IncludeInStream]
    public ushort _UsedItems;
    [IncludeInStream]
    public SnapshotHistoryItem[] _Items;
            
    public SnapshotHistory()
     {
      initVars();
      MethodInfo method = this.GetType().GetMethod("InitCustomCode",new System.Type[] {});
      if(method != null)
         method.Invoke(this, null);
     }
            
    /// <summary>
    /// Totalitems and Useditems are not set here and start at 0. No code here ties them to each
    /// other or to the length of Items.
    /// </summary>
    private void initVars()
     {
      _Items = ArrayHelper.InitArray<SnapshotHistoryItem>(10);
     }
            
    protected void CheckMarks()
     {
     }

    public ushort Totalitems
     {
      get
       {
        return _TotalItems;
       }
      set
       {
        _TotalItems = value;
       }
     }
    public ushort Useditems
     {
      get
       {
        return _UsedItems;
       }
      set
       {
        _UsedItems = value;
       }
     }
    public SnapshotHistoryItem[] Items
     {
      get
       {
        return _Items;
       }
      set
       {
        _Items = value;
       }
     }
  }
}
