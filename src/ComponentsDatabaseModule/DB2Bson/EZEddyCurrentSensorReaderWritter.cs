/*
 * Stores EZ1000Sensor components: base calls handle the shared and sensitivity fields, then the
 * two range bounds are read and written as floats.
 */
using System.ComponentModel.Composition;
using BsonParser;
using CommonDeviceInterface.ComponentsDatabase;

namespace ComponentsDatabaseModule.DB2Bson
{
    [Export(typeof(IComponentReaderWritter))]
    public class EZEddyCurrentSensorReaderWritter : AbstractSensorReaderWritter<EZ1000Sensor>
    {
        public const string EDDY_CURRENT_MRANGEMIN = @".MRangeMin";
        public const string EDDY_CURRENT_MRANGEMAX = @".MRangeMax";

        /// <summary>
        /// The range keys are the same as those of the eddy current sensor handler, so only this
        /// name tells the two apart when reading.
        /// </summary>
        protected override string TypeName => "EZ1000Sensor";

        protected override void Read(BsonDocument bson, string path, EZ1000Sensor result)
        {
            base.Read(bson, path, result);

            result.MRangeMin = bson.GetElementValueOrFallback(path + EDDY_CURRENT_MRANGEMIN, default(float));
            result.MRangeMax = bson.GetElementValueOrFallback(path + EDDY_CURRENT_MRANGEMAX, default(float));
        }

        protected override void Write(BsonDocument bson, string path, EZ1000Sensor component)
        {
            base.Write(bson, path, component);
            bson.SetElement(path + EDDY_CURRENT_MRANGEMIN, component.MRangeMin);
            bson.SetElement(path + EDDY_CURRENT_MRANGEMAX, component.MRangeMax);
        }
    }
}
