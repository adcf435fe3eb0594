/*
 * Handles MagneticPickupSensor in BSON: the base sensor fields, then an Impedance float and a
 * CurrentBoost flag under the same path, defaulting to 0 and false. It is exported through MEF as
 * an IComponentReaderWritter.
 */
using BsonParser;
using CommonDeviceInterface.ComponentsDatabase;
using System.ComponentModel.Composition;

namespace ComponentsDatabaseModule.DB2Bson
{
  [Export(typeof(IComponentReaderWritter))]
  public class MagneticPickupReaderWriter : AbstractSensorReaderWritter<MagneticPickupSensor>
  {
    public const string IMPEDANCE = ".Impedance";
    public const string CURRENT_BOOST = ".CurrentBoost";

    /// <summary>
    /// This string differs from the class name MagneticPickupSensor; anything matched on TypeName
    /// sees "MagneticPickupComponent".
    /// </summary>
    protected override string TypeName => "MagneticPickupComponent";

    protected override void Read(BsonDocument bson, string path, MagneticPickupSensor result)
    {
      base.Read(bson, path, result);
      result.Impedance = bson.GetElementValueOrFallback(path + IMPEDANCE, 0f);
      result.CurrentBoost = bson.GetElementValueOrFallback(path + CURRENT_BOOST, false);
    }

    protected override void Write(BsonDocument bson, string path, MagneticPickupSensor component)
    {
      base.Write(bson, path, component);
      bson.SetElement(path + IMPEDANCE, component.Impedance);
      bson.SetElement(path + CURRENT_BOOST, component.CurrentBoost);
    }
  }
}
