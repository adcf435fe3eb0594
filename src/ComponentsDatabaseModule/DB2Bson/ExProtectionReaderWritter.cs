/*
 * Reads and writes the four ExProtectionComponent settings as BSON elements whose keys are the
 * caller's path plus a fixed suffix. It is exported through MEF as an IComponentReaderWritter. It
 * derives from the generic component reader-writer, not the sensor one, and has no base Read or
 * Write call.
 */
using System.ComponentModel.Composition;

using BsonParser;

using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterfaces.ComponentsDatabase;

namespace ComponentsDatabaseModule.DB2Bson
{
  [Export(typeof(IComponentReaderWritter))]
  public class ExProtectionReaderWritter : AbstractGenericComponentReaderWritter<ExProtectionComponent>
  {
    /// <summary>
    /// Keys are built by plain concatenation, e.g. path "Comp" gives "Comp.Resistor"; Read and
    /// Write use the same constants, so values round-trip.
    /// </summary>
    public const string EX_PROTECTION_RESISTOR = ".Resistor";
    public const string EX_PROTECTION_USEDEFAULTDC = ".UseDefaultDC";
    public const string EX_PROTECTION_DCRANGEMIN = ".DCRangeMin";
    public const string EX_PROTECTION_DCRANGEMAX = ".DCRangeMax";

    protected override string TypeName => "ExProtectionComponent";

    protected override void Read(BsonDocument bson, string path, ExProtectionComponent result)
    {
      // A missing element reads as 0f or false, so after reading, an absent key and a stored zero
      // look the same.
      result.Resistor = bson.GetElementValueOrFallback(path + EX_PROTECTION_RESISTOR, 0f);
      result.UseDefaultDCRange = bson.GetElementValueOrFallback(path + EX_PROTECTION_USEDEFAULTDC, false);
      result.DCRangeMin = bson.GetElementValueOrFallback(path + EX_PROTECTION_DCRANGEMIN, 0f);
      result.DCRangeMax = bson.GetElementValueOrFallback(path + EX_PROTECTION_DCRANGEMAX, 0f);
    }

    protected override void Write(BsonDocument bson, string path, ExProtectionComponent component)
    {
      bson.SetElement(path + EX_PROTECTION_RESISTOR, component.Resistor);
      bson.SetElement(path + EX_PROTECTION_USEDEFAULTDC, component.UseDefaultDCRange);
      bson.SetElement(path + EX_PROTECTION_DCRANGEMIN, component.DCRangeMin);
      bson.SetElement(path + EX_PROTECTION_DCRANGEMAX, component.DCRangeMax);
    }
  }
}
