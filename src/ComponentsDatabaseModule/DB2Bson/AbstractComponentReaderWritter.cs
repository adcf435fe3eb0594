/*
 * Defines the base contract for objects that turn a component into BSON values under a key path
 * and back. CanRead and CanWrite tell whether a given handler fits.
 */
namespace ComponentsDatabaseModule.DB2Bson
{
    using BsonParser;

    using CommonDeviceInterface.ComponentsDatabase;

    using CommonDeviceInterfaces.ComponentsDatabase;

    public abstract class AbstractComponentReaderWritter : IComponentReaderWritter
    {
        public abstract bool CanRead(BsonDocument bson, string path);

        public abstract BaseComponent Read(BsonDocument bson, string path);



        public abstract bool CanWrite(BaseComponent component);

        public abstract void Write(BsonDocument bson, string path, BaseComponent component);
    }
}
