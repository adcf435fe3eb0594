/*
 * Carries status data for analysis bands: a current time stamp and eight peak values, in fields
 * tagged for the byte serializer. initVars allocates the eight-entry float array before the
 * optional InitCustomCode hook runs. The Peakvalues getter returns that array itself, so element
 * writes go straight into the block.
 */
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using System.Reflection;
using ByteSerializer;
using CommonDAVFramework.Attributes;
using System.ComponentModel.DataAnnotations;
using DravaRia.AtgCommunication;
using CommonDAVFramework.Helper;
using Prism.Mvvm;
using Prism.Commands;
using Prism.Logging;

namespace PelraVia.GeneratedCode
{
[I18N("PelraVia")]
    [BlockType(55)]
  public class StatusAnalysis : AbstractBlock, ByteSerializable

      {
    /// <summary>
    /// The ids run from 1 to 8, while Peakvalues is indexed 0 to 7; this class holds no mapping
    /// between the two.
    /// </summary>
    public enum ValueIds : short
      {
      [Description("ANALYSISBANDNR1")]
      ANALYSISBANDNR1 = 1,
      [Description("ANALYSISBANDNR2")]
      ANALYSISBANDNR2 = 2,
      [Description("ANALYSISBANDNR3")]
      ANALYSISBANDNR3 = 3,
      [Description("ANALYSISBANDNR4")]
      ANALYSISBANDNR4 = 4,
      [Description("ANALYSISBANDNR5")]
      ANALYSISBANDNR5 = 5,
      [Description("ANALYSISBANDNR6")]
      ANALYSISBANDNR6 = 6,
      [Description("ANALYSISBANDNR7")]
      ANALYSISBANDNR7 = 7,
      [Description("ANALYSISBANDNR8")]
      ANALYSISBANDNR8 = 8
      }
    

    public StatusAnalysis()
    {
      initVars();
      MethodInfo i = GetType().GetMethod("InitCustomCode");
      if (i != null)
      {
         i.Invoke(this, null);
      }
    }


	private void initVars()
	{

      _PeakValues = ArrayHelper.InitArray<float>(8);

	}

	protected void CheckMarks()
    {
    }

    [ByteSerializer.IncludeInStream]
	public int _CurrTime;
     
	public int Currtime
	{ get
       {
		  return _CurrTime;
		}

	  set
       {
		  _CurrTime = value;
		}
	}

    [ByteSerializer.IncludeInStream]
	public float[] _PeakValues;
     
	public float[] Peakvalues
	{ get
       {
		  return _PeakValues;
		}

	  // A replacement array is stored whatever its length.
	  set
       {
		  _PeakValues = value;
		}
	}


  }
}
