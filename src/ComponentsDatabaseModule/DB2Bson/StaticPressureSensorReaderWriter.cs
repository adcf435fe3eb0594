/*
 * Handles StaticPressureSensor in BSON: the base sensor fields, then six floats under the same
 * path (measuring range, voltage range, supply voltage and voltage offset). It is exported through
 * MEF as an IComponentReaderWritter. Each value reads as 0 when its key is missing.
 */
using BsonParser;
using CommonDeviceInterface.ComponentsDatabase;
using System.ComponentModel.Composition;

namespace ComponentsDatabaseModule.DB2Bson
{
  [Export(typeof(IComponentReaderWritter))]
  public class StaticPressureSensorReaderWriter : AbstractSensorReaderWritter<StaticPressureSensor>
  {
    /// <summary>
    /// These constants are protected rather than public, so only this class and its subclasses can
    /// build these keys.
    /// </summary>
    protected const string MINRANGE = ".MinRange";
    protected const string MAXRANGE = ".MaxRange";

    protected const string MINVOLTAGE = ".MinVoltage";
    protected const string MAXVOLTAGE = ".MaxVoltage";

    protected const string VOLTAGESUPPLY = ".VoltageSupply";
    protected const string VOLTAGEOFFSET = ".VoltageOffset";

    protected override string TypeName => "StaticPressureSensor";

    protected override void Read(BsonDocument bson, string path, StaticPressureSensor result)
    {
      // Base fields first, then the pressure fields; Write follows the same order and uses the
      // same key set.
      base.Read(bson, path, result);
      result.MinRange = bson.GetElementValueOrFallback(path + MINRANGE, 0f);
      result.MaxRange = bson.GetElementValueOrFallback(path + MAXRANGE, 0f);
      result.MinVoltage = bson.GetElementValueOrFallback(path + MINVOLTAGE, 0f);
      result.MaxVoltage = bson.GetElementValueOrFallback(path + MAXVOLTAGE, 0f);
      // With the 0f defaults, a document with none of these keys gives a sensor whose range and
      // voltages are all zero.
      result.VoltageSupply = bson.GetElementValueOrFallback(path + VOLTAGESUPPLY, 0f);
      result.VoltageOffset = bson.GetElementValueOrFallback(path + VOLTAGEOFFSET, 0f);
    }

    protected override void Write(BsonDocument bson, string path, StaticPressureSensor component)
    {
      base.Write(bson, path, component);
      bson.SetElement(path + MINRANGE, component.MinRange);
      bson.SetElement(path + MAXRANGE, component.MaxRange);
      bson.SetElement(path + MINVOLTAGE, component.MinVoltage);
      bson.SetElement(path + MAXVOLTAGE, component.MaxVoltage);
      bson.SetElement(path + VOLTAGESUPPLY, component.VoltageSupply);
      bson.SetElement(path + VOLTAGEOFFSET, component.VoltageOffset);
    }
  }
}
