/*
 * Handles VoltageInputComponent in BSON: the base sensor fields, then ranges, supply settings and
 * a unit ID under the same path. It is exported through MEF as an IComponentReaderWritter. Two
 * enums, CoarseVoltageRange and SupplyType, are stored as single bytes and cast back on read.
 * Missing floats read as 0, missing enums as the member with value 0, and a missing unit as a
 * fixed unit string.
 */
using BsonParser;
using CommonDeviceInterface.ComponentsDatabase;
using System.ComponentModel.Composition;

namespace ComponentsDatabaseModule.DB2Bson
{
  [Export(typeof(IComponentReaderWritter))]
  public class VoltageInputReaderWriter : AbstractSensorReaderWritter<VoltageInputComponent>
  {
    public const string VI_MINRANGE = ".MinRange";
    public const string VI_MAXRANGE = ".MaxRange";
    /// <summary>
    /// This exact string, double "e" included, is the stored key for both Read and Write; if it
    /// were changed, values already written under it would no longer be found and would read as 0.
    /// </summary>
    public const string VI_COARSEVOLTAGERANGE = ".CoarseVoltageRangee";
    public const string VI_SUPPLYTYPE = ".SupplyType";
    public const string VI_SUPPLYVOLTAGE = ".SupplyVoltage";
    public const string VI_SUPPLYCURRENT = ".SupplyCurrent";
    public const string VI_MINVOLTAGE = ".MinVoltage";
    public const string VI_MAXVOLTAGE = ".MaxVoltage";
    public const string VI_UNITID = ".UnitId";

    protected override string TypeName => "VoltageInputComponent";

    protected override void Read(BsonDocument bson, string path, VoltageInputComponent result)
    {
      base.Read(bson, path, result);
      result.MinRange = bson.GetElementValueOrFallback(path + VI_MINRANGE, 0f);
      result.MaxRange = bson.GetElementValueOrFallback(path + VI_MAXRANGE, 0f);

      // The stored byte is cast straight to the enum, e.g. byte 2 gives the member with value 2. A
      // missing key gives (byte)0, and out-of-range bytes are not checked.
      result.CoarseVoltageRange = (CoarseVoltageRangeEnum)bson.GetElementValueOrFallback(path + VI_COARSEVOLTAGERANGE, (byte)0);
      result.SupplyType = (SupplyType)bson.GetElementValueOrFallback(path + VI_SUPPLYTYPE, (byte)0);
      result.SupplyVoltage = bson.GetElementValueOrFallback(path + VI_SUPPLYVOLTAGE, 0f);
      result.SupplyCurrent = bson.GetElementValueOrFallback(path + VI_SUPPLYCURRENT, 0f);
      result.MinVoltage = bson.GetElementValueOrFallback(path + VI_MINVOLTAGE, 0f);
      result.MaxVoltage = bson.GetElementValueOrFallback(path + VI_MAXVOLTAGE, 0f);
      // Unlike the numeric fields, a missing unit becomes "unit_mV_per_mBar" rather than an empty
      // or null value.
      result.UnitId = bson.GetElementValueOrFallback(path + VI_UNITID, "unit_mV_per_mBar");
    }

    protected override void Write(BsonDocument bson, string path, VoltageInputComponent component)
    {
      base.Write(bson, path, component);
      bson.SetElement(path + VI_MINRANGE, component.MinRange);
      bson.SetElement(path + VI_MAXRANGE, component.MaxRange);
      // The (byte) cast keeps only the low 8 bits of the enum value, so only values from 0 to 255
      // survive a write and read.
      bson.SetElement(path + VI_COARSEVOLTAGERANGE, (byte)component.CoarseVoltageRange);
      bson.SetElement(path + VI_SUPPLYTYPE, (byte)component.SupplyType);
      bson.SetElement(path + VI_SUPPLYVOLTAGE, component.SupplyVoltage);
      bson.SetElement(path + VI_SUPPLYCURRENT, component.SupplyCurrent);
      bson.SetElement(path + VI_MINVOLTAGE, component.MinVoltage);
      bson.SetElement(path + VI_MAXVOLTAGE, component.MaxVoltage);
      // UnitId is written as it stands; the fallback string is applied only on Read.
      bson.SetElement(path + VI_UNITID, component.UnitId);
    }
  }
}
