/*
 * Handles InductiveSensor in BSON: the shared sensor fields through the base class, then MRangeMin
 * and MRangeMax as floats that default to 0 when absent. It is exported through MEF as an
 * IComponentReaderWritter.
 */
using System.ComponentModel.Composition;

using BsonParser;

using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterfaces.ComponentsDatabase;

namespace ComponentsDatabaseModule.DB2Bson
{
  [Export(typeof(IComponentReaderWritter))]
  public class InductiveSensorReaderWritter : AbstractSensorReaderWritter<InductiveSensor>
  {
    /// <summary>
    /// LVDT uses the same suffix strings; keys only meet if two components are stored under the
    /// same path.
    /// </summary>
    public const string INDUCTIVE_MRANGEMIN = ".MRangeMin";
    public const string INDUCTIVE_MRANGEMAX = ".MRangeMax";

    protected override string TypeName => "InductiveSensor";

    protected override void Read(BsonDocument bson, string path, InductiveSensor result)
    {
      base.Read(bson, path, result);
      result.MRangeMin = bson.GetElementValueOrFallback(path + INDUCTIVE_MRANGEMIN, 0f);
      result.MRangeMax = bson.GetElementValueOrFallback(path + INDUCTIVE_MRANGEMAX, 0f);
    }

    protected override void Write(BsonDocument bson, string path, InductiveSensor component)
    {
      base.Write(bson, path, component);
      bson.SetElement(path + INDUCTIVE_MRANGEMIN, component.MRangeMin);
      bson.SetElement(path + INDUCTIVE_MRANGEMAX, component.MRangeMax);
    }
  }
}
