/*
 * Handles LowFreqSeismicSensor in BSON: the base sensor fields, then an Integration flag and two
 * floats under the same path. It is exported through MEF as an IComponentReaderWritter. A missing
 * element reads as false or 0.
 */
using System.ComponentModel.Composition;

using BsonParser;

using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterfaces.ComponentsDatabase;

namespace ComponentsDatabaseModule.DB2Bson
{
  [Export(typeof(IComponentReaderWritter))]
  public class LowFreqSeismicSensorReaderWritter : AbstractSensorReaderWritter<LowFreqSeismicSensor>
  {
    public const string LF_SEISMIC_INTEGRATION = ".Integration";
    public const string LF_SEISMIC_IMPEDANCE = ".Impedance";
    public const string LF_SEISMIC_CURRENTOFFSET = ".CurrentOffset";

    protected override string TypeName => "LowFreqSeismicSensor";

    protected override void Read(BsonDocument bson, string path, LowFreqSeismicSensor result)
    {
      base.Read(bson, path, result);
      // Elements are looked up by key, so the order here does not have to match the order of the
      // constants; only the key strings must match between Read and Write.
      result.Integration = bson.GetElementValueOrFallback(path + LF_SEISMIC_INTEGRATION, false);
      result.CurrentOffset = bson.GetElementValueOrFallback(path + LF_SEISMIC_CURRENTOFFSET, 0f);
      // Impedance is read after CurrentOffset; a missing key gives 0f, as for the other floats.
      result.Impedance = bson.GetElementValueOrFallback(path + LF_SEISMIC_IMPEDANCE, 0f);
    }

    protected override void Write(BsonDocument bson, string path, LowFreqSeismicSensor component)
    {
      base.Write(bson, path, component);
      bson.SetElement(path + LF_SEISMIC_INTEGRATION, component.Integration);
      bson.SetElement(path + LF_SEISMIC_CURRENTOFFSET, component.CurrentOffset);
      bson.SetElement(path + LF_SEISMIC_IMPEDANCE, component.Impedance);
    }
  }
}
