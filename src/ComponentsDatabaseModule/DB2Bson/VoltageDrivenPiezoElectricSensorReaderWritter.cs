/*
 * Handles VoltageDrivenPiezoElectricSensor in BSON: the base sensor fields, then an MRange float
 * and an Integration flag under the same path, defaulting to 0 and false. It is exported through
 * MEF as an IComponentReaderWritter.
 */
using System.ComponentModel.Composition;

using BsonParser;

using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterfaces.ComponentsDatabase;

namespace ComponentsDatabaseModule.DB2Bson
{
  [Export(typeof(IComponentReaderWritter))]
  public class VoltageDrivenPiezoElectricSensorReaderWritter : AbstractSensorReaderWritter<VoltageDrivenPiezoElectricSensor>
  {
    public const string PIEZO_MRANGE = ".MRange";
    public const string PIEZO_INTEGRATION = ".Integration";

    protected override string TypeName => "VoltageDrivenPiezoElectricSensor";

    protected override void Read(BsonDocument bson, string path, VoltageDrivenPiezoElectricSensor result)
    {
      base.Read(bson, path, result);
      // Read and Write use the same two keys, so a written sensor reads back with the same MRange
      // and Integration values.
      result.MRange = bson.GetElementValueOrFallback(path + PIEZO_MRANGE, 0f);
      result.Integration = bson.GetElementValueOrFallback(path + PIEZO_INTEGRATION, false);
    }

    protected override void Write(BsonDocument bson, string path, VoltageDrivenPiezoElectricSensor component)
    {
      base.Write(bson, path, component);
      bson.SetElement(path + PIEZO_MRANGE, component.MRange);
      bson.SetElement(path + PIEZO_INTEGRATION, component.Integration);
    }
  }
}
