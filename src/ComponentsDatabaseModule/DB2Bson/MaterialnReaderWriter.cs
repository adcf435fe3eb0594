/*
 * Loads material settings from BSON, where path points to an element holding a GUID string.
 * CanRead accepts a path only if that string parses as a GUID. Read then builds a
 * MaterialComponent from fixed settings keys plus three path-relative values. Write stores only
 * those three values; name and ID are not written back.
 */
using System;
using System.ComponentModel.Composition;
using BsonParser;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterfaces.ComponentsDatabase;

namespace ComponentsDatabaseModule.DB2Bson
{
  
  [Export(typeof(IComponentReaderWritter))]
  public class MaterialnReaderWriter : AbstractGenericComponentReaderWritter<MaterialComponent>
  {
    public const string MATERIAL_SENSITIVITY = ".Sensitivity";
    public const string MATERIAL_GAIN = ".Gain";
    public const string MATERIAL_OFFSET = ".Offset";

    protected override string TypeName => "MaterialEZComponent";

    public override bool CanRead(BsonDocument bson, string path)
    {
      // The parsed GUID is thrown away; only whether parsing succeeds matters. A missing element
      // yields "", which fails to parse, so CanRead returns false.
      var compId = Guid.Empty;
      if (Guid.TryParse(bson.GetElementValueOrFallback<string>(path, ""), out compId))
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Returns null when CanRead fails. Name and ID come from fixed "Settings..." keys rather than
    /// from the given path; ID falls back to the GUID at path when its key is missing.
    /// </summary>
    public override BaseComponent Read(BsonDocument bson, string path)
    {
      if (CanRead(bson, path))
      {
        var result = new MaterialComponent();
        result.NameNew = bson.GetElementValueOrFallback<string>("Settings.UI.TargetMat", null);
        result.VersionNo = int.MaxValue;
        result.IsReadOnly = false;
        // If the TargetMatGUID key is absent, the path value already checked by CanRead is used.
        // If the key is present but is not a GUID, Guid.Parse throws a FormatException.
        result.ID = Guid.Parse(bson.GetElementValueOrFallback<string>("Settings.ConfigRestore.TargetMatGUID", bson.GetElementValueOrFallback<string>(path, "")));

        // Calls the protected overload to fill Sensitivity, Gain and Offset under the same path.
        Read(bson, path, result);

        return result;
      }
      return null;
    }

    protected override void Read(BsonDocument bson, string path, MaterialComponent result)
    {
      // Sensitivity and Gain default to 1 and Offset to 0, so a material with no stored values
      // acts as an identity scaling.
      result.Sensitivity = bson.GetElementValueOrFallback(path + MATERIAL_SENSITIVITY, 1f);
      result.Gain = bson.GetElementValueOrFallback(path + MATERIAL_GAIN, 1f);
      result.Offset = bson.GetElementValueOrFallback(path + MATERIAL_OFFSET, 0f);
    }

    protected override void Write(BsonDocument bson, string path, MaterialComponent component)
    {
      bson.SetElement(path + MATERIAL_SENSITIVITY, component.Sensitivity);
      bson.SetElement(path + MATERIAL_GAIN, component.Gain);
      bson.SetElement(path + MATERIAL_OFFSET, component.Offset);
    }
  }
}
