/*
 * Describes a source of database components. It holds the components themselves and the obsolete
 * component entries that go with them, both as read-only sequences.
 */
using System.Collections.Generic;

using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterfaces.ComponentsDatabase;

namespace CommonDeviceInterface.ComponentsDatabase.UpdateSet
{
    /// <summary>
    /// Defines something, which contains database components
    /// </summary>
    public interface IComponentSet
    {
        IEnumerable<BaseComponent> Components { get; }

        IEnumerable<ObsoleteComponents> Obsolete { get; }
    }
}
