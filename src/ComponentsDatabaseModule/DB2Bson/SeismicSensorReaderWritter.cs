/*
 * Handles SeismicSensor in BSON: the base sensor fields, then a mounting direction and four floats
 * under the same path. The direction is stored as one of four fixed strings, not as a number. Read
 * maps each string to a MountingDirection and Write maps it back, so the stored data does not
 * depend on the enum's numeric values. It is exported through MEF as an IComponentReaderWritter.
 */
using System.ComponentModel.Composition;

using BsonParser;

using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterfaces.ComponentsDatabase;

namespace ComponentsDatabaseModule.DB2Bson
{
  [Export(typeof(IComponentReaderWritter))]
  public class SeismicSensorReaderWritter : AbstractSensorReaderWritter<SeismicSensor>
  {
    public const string SEISMIC_PREFERREDMOUNTINGDIRECTION = ".PreferredMountingDirection";
    public const string SEISMIC_MOUNTINGANGLEMIN = ".MountingAngleMin";
    public const string SEISMIC_MOUNTINGANGLEMAX = ".MountingAngleMax";
    public const string SEISMIC_CURRENTOFFSET = ".CurrentOffset";
    public const string SEISMIC_IMPEDANCE = ".Impedance";

    protected override string TypeName => "SeismicSensor";

    protected override void Read(BsonDocument bson, string path, SeismicSensor result)
    {
      base.Read(bson, path, result);
      // Null is the fallback, so a missing element goes to the default branch below.
      var storedDirection = bson.GetElementValueOrFallback<string>(path + SEISMIC_PREFERREDMOUNTINGDIRECTION, null);
      // Matching is exact and case-sensitive. A null, unknown or differently cased string sets
      // nothing, so PreferredMountingDirection keeps the value it had before Read.
      switch (storedDirection)
      {
        case "Horizontal":
          result.PreferredMountingDirection = MountingDirection.Horizontal;
          break;
        case "Vertical":
          result.PreferredMountingDirection = MountingDirection.Vertical;
          break;
        // The stored text "Angle45" maps to the enum member Angle45Dec; Write uses the same
        // pairing, so the value round-trips.
        case "Angle45":
          result.PreferredMountingDirection = MountingDirection.Angle45Dec;
          break;
        case "Omnidirectional":
          result.PreferredMountingDirection = MountingDirection.Omnidirectional;
          break;
        default:
          break;
      }
      // All four floats default to 0f when their keys are missing.
      result.MountingAngleMin = bson.GetElementValueOrFallback(path + SEISMIC_MOUNTINGANGLEMIN, 0f);
      result.MountingAngleMax = bson.GetElementValueOrFallback(path + SEISMIC_MOUNTINGANGLEMAX, 0f);
      result.CurrentOffset = bson.GetElementValueOrFallback(path + SEISMIC_CURRENTOFFSET, 0f);
      result.Impedance = bson.GetElementValueOrFallback(path + SEISMIC_IMPEDANCE, 0f);
    }

    protected override void Write(BsonDocument bson, string path, SeismicSensor component)
    {
      base.Write(bson, path, component);
      // Must mirror the string table in Read, or a written direction would not read back.
      switch (component.PreferredMountingDirection)
      {
        case MountingDirection.Horizontal:
          bson.SetElement(path + SEISMIC_PREFERREDMOUNTINGDIRECTION, "Horizontal");
          break;
        case MountingDirection.Vertical:
          bson.SetElement(path + SEISMIC_PREFERREDMOUNTINGDIRECTION, "Vertical");
          break;
        case MountingDirection.Angle45Dec:
          bson.SetElement(path + SEISMIC_PREFERREDMOUNTINGDIRECTION, "Angle45");
          break;
        case MountingDirection.Omnidirectional:
          bson.SetElement(path + SEISMIC_PREFERREDMOUNTINGDIRECTION, "Omnidirectional");
          break;
        // For a value outside the four named members, no direction element is written, so any
        // element already at that key stays as it was.
        default:
          break;
      }
      bson.SetElement(path + SEISMIC_MOUNTINGANGLEMIN, component.MountingAngleMin);
      bson.SetElement(path + SEISMIC_MOUNTINGANGLEMAX, component.MountingAngleMax);
      bson.SetElement(path + SEISMIC_CURRENTOFFSET, component.CurrentOffset);
      bson.SetElement(path + SEISMIC_IMPEDANCE, component.Impedance);
    }
  }
}
