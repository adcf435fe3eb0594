/*
 * Holds a block of per-channel error counts, an intersection value with its initialized flag, and
 * a build date as public IncludeInStream fields, each mirrored by a plain property. It derives
 * from AbstractBlock, and its setters raise no change notification of their own.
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
  [BlockType(94)]
  public class ServiceExtra: AbstractBlock,ByteSerializable
  {
    [IncludeInStream]
    public int[] _NofErrorsChan;
    [IncludeInStream]
    public int _IsInitialized;
    [IncludeInStream]
    public float _IntersectionPoint;
    [IncludeInStream]
    public byte[] _BuildDate;
            
    public ServiceExtra()
     {
      initVars();
      MethodInfo method = this.GetType().GetMethod("InitCustomCode",new System.Type[] {});
      if(method != null)
         method.Invoke(this, null);
     }
            
    /// <summary>
    /// Only the two arrays are allocated, with the counts 8 and 24; _IsInitialized and
    /// _IntersectionPoint keep their defaults of 0 and 0f until set.
    /// </summary>
    private void initVars()
     {
      _NofErrorsChan = ArrayHelper.InitArray<int>(8);
      _BuildDate = ArrayHelper.InitArray<byte>(24);
     }
            
    protected void CheckMarks()
     {
     }

    [Description("lblNumberoferrorsperchannel")]
    public int[] Noferrorschan
     {
      get
       {
        return _NofErrorsChan;
       }
      // Any array is accepted, including one of another length or null.
      set
       {
        _NofErrorsChan = value;
       }
     }
    [Description("lblIntersectionpointinitialized")]
    public int Isinitialized
     {
      get
       {
        return _IsInitialized;
       }
      set
       {
        _IsInitialized = value;
       }
     }
    [Description("lblIntersectionpointfortandemmeasurement")]
    public float Intersectionpoint
     {
      get
       {
        return _IntersectionPoint;
       }
      set
       {
        _IntersectionPoint = value;
       }
     }
    public byte[] Builddate
     {
      get
       {
        return _BuildDate;
       }
      set
       {
        _BuildDate = value;
       }
     }
  }
}
