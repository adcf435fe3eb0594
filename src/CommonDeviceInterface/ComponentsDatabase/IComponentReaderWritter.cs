using BsonParser;
using CommonDeviceInterfaces.ComponentsDatabase;

namespace CommonDeviceInterface.ComponentsDatabase
{
    /// <summary>
    /// Defines a <see cref="BaseComponent"/> reader and writter.
    /// </summary>
    public interface IComponentReaderWritter
    {
        /// <summary>
        /// Determines whether this instance can read the specifiied type from the BSON document.
        /// </summary>
        /// <param name="bson">The bson document.</param>
        /// <param name="path">The path to it.</param>
        bool CanRead(BsonDocument bson, string path);

        /// <summary>
        /// Determines whether this instance can write the specified component.
        /// </summary>
        /// <param name="component">The component.</param>
        bool CanWrite(BaseComponent component);

        /// <summary>
        /// Reads the specified BSON document.
        /// </summary>
        /// <param name="bson">The BSON document.</param>
        /// <param name="path">The path to it.</param>
        /// <returns>
        /// a <see cref="BaseComponent"/> or null
        /// </returns>
        BaseComponent Read(BsonDocument bson, string path);

        /// <summary>
        /// Writes the specified component.
        /// </summary>
        /// <param name="bson">The BSON document to write into.</param>
        /// <param name="path">The path in the bson document.</param>
        /// <param name="component">The component.</param>
        void Write(BsonDocument bson, string path, BaseComponent component);
    }
}
