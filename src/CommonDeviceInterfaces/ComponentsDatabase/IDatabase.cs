using System;
using System.Collections.Generic;

using BsonParser;

using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterface.ComponentsDatabase.UpdateSet;

namespace CommonDeviceInterfaces.ComponentsDatabase
{
    /// <summary>
    /// Defines the public interface of the component database.
    /// </summary>
    public interface IDatabase
    {
        /// <summary>
        /// Gets components.
        /// </summary>
        /// <typeparam name="T">The type of the components.</typeparam>
        /// <param name="filter">The predicate to filter components.</param>
        IEnumerable<T> GetComponent<T>(Func<T, bool> filter = null) where T : BaseComponent;

        /// <summary>
        /// Finds one component by its GUID together with its name.
        /// </summary>
        T GetComponent<T>(Guid guid, string name) where T : BaseComponent;

        /// <summary>
        /// Default components served by this database.
        /// </summary>
        IDefaultComponents DefaultComponent { get; }

        /// <summary>
        /// Checks if a component is located within the database.
        /// GUID must match
        /// </summary>
        /// <param name="component">The component to check</param>
        /// <param name="comp">The found component in database</param>
        /// <returns>True if located without differences, otherwise false</returns>
        bool CheckComponent(BaseComponent component, out BaseComponent comp);

        /// <summary>
        /// Updates the database with new components.
        /// </summary>
        /// <param name="newComponents">The new components.</param>
        /// <param name="forceUpdate">if set to <c>true</c> [force update].</param>
        void Update(List<BaseComponent> newComponents, bool forceUpdate = false);


        /// <summary>
        /// Refreshes that database on disk.
        /// 
        /// May be used during the update to update transient generated values.
        /// </summary>
        void Refresh();

        /// <summary>
        /// Deletes the specified components.
        /// </summary>
        /// <param name="componentsToDelete">The components to delete.</param>
        void Delete(List<BaseComponent> componentsToDelete);

        /// <summary>
        /// Commits the current changes in the database.
        /// </summary>
        void Commit();

        /// <summary>
        /// Rolls back all changes in the database.
        /// </summary>
        void Rollback();

        /// <summary>
        /// Writes the specified component to bson.
        /// </summary>
        /// <param name="bson">The bson to write into.</param>
        /// <param name="path">The path inside the bson.</param>
        /// <param name="component">The component.</param>
        void WriteToBson(BsonDocument bson, string path, BaseComponent component);

        /// <summary>
        /// Reads the specified component from bson.
        /// </summary>
        /// <typeparam name="T">The type of the component.</typeparam>
        /// <param name="bson">The bson.</param>
        /// <param name="path">The path inside.</param>
        T ReadFromBson<T>(BsonDocument bson, string path) where T : BaseComponent;

        /// <summary>
        /// Checks, if a component with the specified resource identifier is obsolete.
        /// </summary>
        bool IsObsolete(Guid guid);

        /// <summary>
        /// Gets the replacement component for an obsolete component.
        /// </summary>
        BaseComponent GetReplacementComponent(BaseComponent obsoleteComponent);

        /// <summary>
        /// Gets the obsolete component.
        /// </summary>
        ObsoleteComponents GetObsoleteComponent(Guid guid);

        /// <summary>
        /// Checks if the Components GUID is already known in the component DB.
        /// </summary>
        bool IsUnknown(BaseComponent component);

        /// <summary>
        /// Checks if the Components GUID belongs to the CDB or not.
        /// </summary>
        bool IsCustomComponent(BaseComponent component);

        /// <summary>
        /// Checks if the Components GUID belongs to the CDB or not.
        /// </summary>
        bool IsCustomComponent(Guid guid);

        /// <summary>
        /// Raised when the database contents change, for example after a commit.
        /// </summary>
        event EventHandler<EventArgs> OnDatabaseChanged;
    }
}
