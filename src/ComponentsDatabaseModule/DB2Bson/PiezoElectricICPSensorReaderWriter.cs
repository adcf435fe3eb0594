/*
 * Handles PiezoElectricICPSensor in BSON: the shared sensor fields through the base class, then
 * MRange and CurrentSupply as floats under the same path. It is exported through MEF as an
 * IComponentReaderWritter.
 */
using BsonParser;
using CommonDeviceInterface.ComponentsDatabase;
using System.ComponentModel.Composition;

namespace ComponentsDatabaseModule.DB2Bson
{
  [Export(typeof(IComponentReaderWritter))]
  public class PiezoElectricICPSensorReaderWriter : AbstractSensorReaderWritter<PiezoElectricICPSensor>
  {
    public const string PIEZO_MRANGE = ".MRange";
    public const string PIEZO_CURRENTSETTING = ".CurrentSetting";
    public const string PIEZO_CURRENTSUPPLY = ".CurrentSupply";

    protected override string TypeName => "PiezoElectricICPSensor";

    protected override void Read(BsonDocument bson, string path, PiezoElectricICPSensor result)
    {
      base.Read(bson, path, result);
      // Each of these floats reads as 0 when its key is missing, e.g. path "S" with no "S.MRange"
      // gives MRange 0.
      result.MRange = bson.GetElementValueOrFallback(path + PIEZO_MRANGE, 0f);
      result.CurrentSupply = bson.GetElementValueOrFallback(path + PIEZO_CURRENTSUPPLY, 0f);
    }

    protected override void Write(BsonDocument bson, string path, PiezoElectricICPSensor component)
    {
      base.Write(bson, path, component);
      bson.SetElement(path + PIEZO_MRANGE, component.MRange);
      bson.SetElement(path + PIEZO_CURRENTSUPPLY, component.CurrentSupply);
    }
  }
}
