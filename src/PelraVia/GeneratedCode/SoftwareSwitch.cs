/*
 * Wraps one BlockAddress as the data source of a software switch block, in a field tagged for the
 * byte serializer. The constructor's order lets a public InitCustomCode see that address once it
 * exists.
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
    [BlockType(1401)]
  public class SoftwareSwitch : AbstractBlock, ByteSerializable

      {
    public SoftwareSwitch()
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

      // Allocated here so Datasource is not null after construction unless the hook or a caller
      // later assigns null.
      _DataSource = new BlockAddress();

	}

	protected void CheckMarks()
    {
    }

    [ByteSerializer.IncludeInStream]
	public BlockAddress _DataSource;
     [Description("lblMeasurementinputdatasource_Pro_Simulationsource")]
	public BlockAddress Datasource
	{ get
       {
		  return _DataSource;
		}

	  set
       {
		  _DataSource = value;
		}
	}


  }
}
