/*
 * Handles LVDTSensor in BSON: the base sensor fields, then MRangeMin and MRangeMax floats under
 * the same path, each 0 when absent. It is exported through MEF as an IComponentReaderWritter.
 */
using BsonParser;
using CommonDeviceInterface.ComponentsDatabase;
using System.ComponentModel.Composition;

namespace ComponentsDatabaseModule.DB2Bson
{
  [Export(typeof(IComponentReaderWritter))]
  public class LVDTSensorReaderWritter : AbstractSensorReaderWritter<LVDTSensor>
  {

    public const string LVDT_MRANGEMIN = ".MRangeMin";
    public const string LVDT_MRANGEMAX = ".MRangeMax";

    protected override string TypeName => "LVDTSensor";

    protected override void Read(BsonDocument bson, string path, LVDTSensor result)
    {
      // Run the base before the LVDT fields so that Read and Write cover the same keys in the same
      // order.
      base.Read(bson, path, result);
      result.MRangeMin = bson.GetElementValueOrFallback(path + LVDT_MRANGEMIN, 0f);
      result.MRangeMax = bson.GetElementValueOrFallback(path + LVDT_MRANGEMAX, 0f);
    }

    protected override void Write(BsonDocument bson, string path, LVDTSensor component)
    {
      base.Write(bson, path, component);
      bson.SetElement(path + LVDT_MRANGEMIN, component.MRangeMin);
      bson.SetElement(path + LVDT_MRANGEMAX, component.MRangeMax);
    }
  }
}
