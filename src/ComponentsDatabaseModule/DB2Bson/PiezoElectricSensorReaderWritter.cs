/*
 * Handles PiezoElectricSensor in BSON: the base sensor fields, then six values under the same
 * path, namely MRange, an Integration flag, CurrentSupply, Impedance and a valid AC range. It is
 * exported through MEF as an IComponentReaderWritter. Missing keys read as 0 or false.
 */
using System.ComponentModel.Composition;

using BsonParser;

using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterfaces.ComponentsDatabase;

namespace ComponentsDatabaseModule.DB2Bson
{
  [Export(typeof(IComponentReaderWritter))]
  public class PiezoElectricSensorReaderWritter : AbstractSensorReaderWritter<PiezoElectricSensor>
  {
    public const string PIEZO_MRANGE = ".MRange";
    public const string PIEZO_INTEGRATION = ".Integration";
    public const string PIEZO_CURRENTSETTING = ".CurrentSetting";
    public const string PIEZO_CURRENTSUPPLY = ".CurrentSupply";
    public const string PIEZO_IMPEDANCE = ".Impedance";
    /// <summary>
    /// The stored key names drop the "Valid" prefix of ValidACRangeMin and ValidACRangeMax, so the
    /// key and the property name differ.
    /// </summary>
    public const string PIEZO_ACRANGEMIN = ".ACRangeMin";
    public const string PIEZO_ACRANGEMAX = ".ACRangeMax";

    protected override string TypeName => "PiezoElectricSensor";

    protected override void Read(BsonDocument bson, string path, PiezoElectricSensor result)
    {
      base.Read(bson, path, result);
      result.MRange = bson.GetElementValueOrFallback(path + PIEZO_MRANGE, 0f);
      // Integration is a bool that defaults to false; the other values are floats that default to
      // 0f.
      result.Integration = bson.GetElementValueOrFallback(path + PIEZO_INTEGRATION, false);
      result.CurrentSupply = bson.GetElementValueOrFallback(path + PIEZO_CURRENTSUPPLY, 0f);
      result.Impedance = bson.GetElementValueOrFallback(path + PIEZO_IMPEDANCE, 0f);
      result.ValidACRangeMin = bson.GetElementValueOrFallback(path + PIEZO_ACRANGEMIN, 0f);
      result.ValidACRangeMax = bson.GetElementValueOrFallback(path + PIEZO_ACRANGEMAX, 0f);
    }

    protected override void Write(BsonDocument bson, string path, PiezoElectricSensor component)
    {
      base.Write(bson, path, component);
      bson.SetElement(path + PIEZO_MRANGE, component.MRange);
      bson.SetElement(path + PIEZO_INTEGRATION, component.Integration);
      bson.SetElement(path + PIEZO_CURRENTSUPPLY, component.CurrentSupply);
      bson.SetElement(path + PIEZO_IMPEDANCE, component.Impedance);
      bson.SetElement(path + PIEZO_ACRANGEMIN, component.ValidACRangeMin);
      bson.SetElement(path + PIEZO_ACRANGEMAX, component.ValidACRangeMax);
    }
  }
}
