/*
 * Maps the fields every component shares to BSON keys, each formed by appending a suffix to a
 * path, then hands off to the subclass for its own fields. Read and Write each handle the shared
 * keys first and call the protected overload of the same name second, so subclasses only deal with
 * their extra data. The ComponentTypeName key, written from TypeName, is what CanRead later
 * matches, which lets a set of these handlers pick the right one for each stored component.
 */
using System;
using BsonParser;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterfaces.ComponentsDatabase;

namespace ComponentsDatabaseModule.DB2Bson
{
    public abstract class AbstractGenericComponentReaderWritter<T> : AbstractComponentReaderWritter
        where T : BaseComponent, new()
    {
        /// <summary>
        /// Each suffix is appended straight to the caller's path, so the path "Sensors.3" yields
        /// the key "Sensors.3.Name".
        /// </summary>
        public const string BASE_COMPONENT_NAME = @".Name";
        public const string BASE_COMPONENT_VERSION = @".VersionNo";
        public const string BASE_COMPONENT_READONLY = @".IsReadOnly";
        public const string BASE_COMPONENT_COMPTYPENAME = @".ComponentTypeName";
        public const string BASE_COMPONENT_GUID = @".ID";

        protected abstract string TypeName { get; }

        protected abstract void Read(BsonDocument bson, string path, T result);

        protected abstract void Write(BsonDocument bson, string path, T component);

        public override bool CanRead(BsonDocument bson, string path)
        {
            return bson.GetElementValueOrFallback(path + BASE_COMPONENT_COMPTYPENAME, default(string)) == this.TypeName;
        }

        public override BaseComponent Read(BsonDocument bson, string path)
        {
            if (this.CanRead(bson, path))
            {
                var t = new T();
                t.NameNew = bson.GetElementValueOrFallback(path + BASE_COMPONENT_NAME, default(string));
                t.VersionNo = bson.GetElementValueOrFallback(path + BASE_COMPONENT_VERSION, 0);
                t.IsReadOnly = bson.GetElementValueOrFallback(path + BASE_COMPONENT_READONLY, false);
                // If the ID lookup yields null or text that isn't a GUID, Guid.Parse throws.
                t.ID = Guid.Parse(bson.GetElementValueOrFallback(path + BASE_COMPONENT_GUID, default(string)));

                this.Read(bson, path, t);

                return t;
            }
            else
            {
                return null;
            }
        }



        public override bool CanWrite(BaseComponent component)
        {
            return component is T;
        }

        public override void Write(BsonDocument bson, string path, BaseComponent component)
        {
            // The shared fields under the keys Read takes them from, then the subclass adds its own.
            bson.SetElement(path + BASE_COMPONENT_NAME, component.NameNew);
            bson.SetElement(path + BASE_COMPONENT_VERSION, component.VersionNo);
            bson.SetElement(path + BASE_COMPONENT_READONLY, component.IsReadOnly);
            bson.SetElement(path + BASE_COMPONENT_COMPTYPENAME, this.TypeName);
            bson.SetElement(path + BASE_COMPONENT_GUID, component.ID.ToString());

            // Call CanWrite first: a component that isn't T fails this cast after the shared keys
            // are already set.
            this.Write(bson, path, (T)component);
        }
    }
}
