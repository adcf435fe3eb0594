/*
 * Handles HallSensor in BSON by first running the shared sensor Read or Write, then three float
 * elements under the same path. It is exported through MEF as an IComponentReaderWritter. Any Hall
 * key that is missing reads as 0.
 */
using BsonParser;
using CommonDeviceInterface.ComponentsDatabase;
using System.ComponentModel.Composition;

namespace ComponentsDatabaseModule.DB2Bson
{
  [Export(typeof(IComponentReaderWritter))]
  public class HallSensorReaderWritter : AbstractSensorReaderWritter<HallSensor>
  {
    public const string HALL_DCEUMIN = ".DCEuMin";
    public const string HALL_DCEUMAX = ".DCEuMax";
    public const string HALL_VOLTAGESUPPLY = ".VoltageSupply";

    protected override string TypeName => "HallSensor";

    protected override void Read(BsonDocument bson, string path, HallSensor result)
    {
      // The base call fills the shared sensor fields first; Write keeps the same order, so both
      // sides see the same key set.
      base.Read(bson, path, result);
      result.DCEuMin = bson.GetElementValueOrFallback(path + HALL_DCEUMIN, 0f);
      result.DCEuMax = bson.GetElementValueOrFallback(path + HALL_DCEUMAX, 0f);
      result.VoltageSupply = bson.GetElementValueOrFallback(path + HALL_VOLTAGESUPPLY, 0f);
    }

    protected override void Write(BsonDocument bson, string path, HallSensor component)
    {
      base.Write(bson, path, component);
      bson.SetElement(path + HALL_DCEUMIN, component.DCEuMin);
      bson.SetElement(path + HALL_DCEUMAX, component.DCEuMax);
      bson.SetElement(path + HALL_VOLTAGESUPPLY, component.VoltageSupply);
    }
  }
}
