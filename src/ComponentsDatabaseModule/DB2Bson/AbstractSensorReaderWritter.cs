/*
 * Adds the sensitivity value that all sensor types share on top of the common component fields.
 * Sensor subclasses call base.Read and base.Write so this key is handled before their own.
 */
using BsonParser;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterfaces.ComponentsDatabase;

namespace ComponentsDatabaseModule.DB2Bson
{
    public abstract class AbstractSensorReaderWritter<T> : AbstractGenericComponentReaderWritter<T>
        where T : SensorComponent, new()
    {
        public const string SENSOR_COMPONENT_SENSITIVITY = @".Sensitivity";

        protected override void Read(BsonDocument bson, string path, T result)
        {
            result.Sensitivity = bson.GetElementValueOrFallback(path + SENSOR_COMPONENT_SENSITIVITY, default(float));
        }

        protected override void Write(BsonDocument bson, string path, T component)
        {
            bson.SetElement(path + SENSOR_COMPONENT_SENSITIVITY, component.Sensitivity);
        }
    }
}
