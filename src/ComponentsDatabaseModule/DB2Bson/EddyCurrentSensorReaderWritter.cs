/*
 * Stores EddyCurrentSensor components, adding the two range bounds after the shared and
 * sensitivity fields that the base calls handle.
 */
using System.ComponentModel.Composition;
using BsonParser;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterfaces.ComponentsDatabase;

namespace ComponentsDatabaseModule.DB2Bson
{
    [Export(typeof(IComponentReaderWritter))]
    public class EddyCurrentSensorReaderWritter : AbstractSensorReaderWritter<EddyCurrentSensor>
    {
        public const string EDDY_CURRENT_MRANGEMIN = @".MRangeMin";
        public const string EDDY_CURRENT_MRANGEMAX = @".MRangeMax";

        /// <summary>
        /// CanRead matches this text against the stored ComponentTypeName. The range keys alone are
        /// identical to those of the EZ1000Sensor handler, so this name is what separates the two.
        /// </summary>
        protected override string TypeName => "EddyCurrentSensor";

        protected override void Read(BsonDocument bson, string path, EddyCurrentSensor result)
        {
            base.Read(bson, path, result);

            result.MRangeMin = bson.GetElementValueOrFallback(path + EDDY_CURRENT_MRANGEMIN, default(float));
            result.MRangeMax = bson.GetElementValueOrFallback(path + EDDY_CURRENT_MRANGEMAX, default(float));
        }

        protected override void Write(BsonDocument bson, string path, EddyCurrentSensor component)
        {
            base.Write(bson, path, component);
            bson.SetElement(path + EDDY_CURRENT_MRANGEMIN, component.MRangeMin);
            bson.SetElement(path + EDDY_CURRENT_MRANGEMAX, component.MRangeMax);
        }
    }
}
