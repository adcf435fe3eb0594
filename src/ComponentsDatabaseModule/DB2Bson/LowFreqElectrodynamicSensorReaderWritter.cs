/*
 * Stores low-frequency electrodynamic sensors: after the base fields it keeps a supply voltage, an
 * impedance and the preferred mounting direction. The direction enum is stored as text through a
 * hand-written mapping in each direction, so the stored words do not follow the enum member names.
 */
using System.ComponentModel.Composition;
using BsonParser;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterfaces.ComponentsDatabase;

namespace ComponentsDatabaseModule.DB2Bson
{
    [Export(typeof(IComponentReaderWritter))]
    public class LowFreqElectrodynamicSensorReaderWritter : AbstractSensorReaderWritter<LowFreqElectrodynamicSensor>
    {
        public const string LFED_VOLTAGESUPPLY = @".VoltageSupply";
        public const string LFED_PREFERREDMOUNTINGDIRECTION = @".PreferredMountingDirection";
        public const string LFED_IMPEDANCE = @".Impedance";

        protected override string TypeName => "LowFreqElectrodynamicSensor";

        protected override void Read(BsonDocument bson, string path, LowFreqElectrodynamicSensor result)
        {
            base.Read(bson, path, result);
            result.VoltageSupply = bson.GetElementValueOrFallback(path + LFED_VOLTAGESUPPLY, default(float));
            // Only these four texts are recognised; a missing or other value matches no case and
            // leaves the direction as the newly created object holds it.
            switch (bson.GetElementValueOrFallback(path + LFED_PREFERREDMOUNTINGDIRECTION, default(string)))
            {
                case "Horizontal":
                    result.PreferredMountingDirection = MountingDirection.Horizontal;
                    break;
                case "Vertical":
                    result.PreferredMountingDirection = MountingDirection.Vertical;
                    break;
                // The stored text "Angle45" maps to the enum member Angle45Dec; because the names
                // differ, both switches must be edited together.
                case "Angle45":
                    result.PreferredMountingDirection = MountingDirection.Angle45Dec;
                    break;
                case "Omnidirectional":
                    result.PreferredMountingDirection = MountingDirection.Omnidirectional;
                    break;
            }

            result.Impedance = bson.GetElementValueOrFallback(path + LFED_IMPEDANCE, default(float));
        }

        protected override void Write(BsonDocument bson, string path, LowFreqElectrodynamicSensor component)
        {
            base.Write(bson, path, component);
            bson.SetElement(path + LFED_VOLTAGESUPPLY, component.VoltageSupply);
            // A direction value outside these four cases writes no key at all, so a later read
            // falls through and keeps the new object's direction.
            switch (component.PreferredMountingDirection)
            {
                case MountingDirection.Horizontal:
                    bson.SetElement(path + LFED_PREFERREDMOUNTINGDIRECTION, "Horizontal");
                    break;
                case MountingDirection.Vertical:
                    bson.SetElement(path + LFED_PREFERREDMOUNTINGDIRECTION, "Vertical");
                    break;
                case MountingDirection.Angle45Dec:
                    bson.SetElement(path + LFED_PREFERREDMOUNTINGDIRECTION, "Angle45");
                    break;
                case MountingDirection.Omnidirectional:
                    bson.SetElement(path + LFED_PREFERREDMOUNTINGDIRECTION, "Omnidirectional");
                    break;
            }

            bson.SetElement(path + LFED_IMPEDANCE, component.Impedance);
        }
    }
}
