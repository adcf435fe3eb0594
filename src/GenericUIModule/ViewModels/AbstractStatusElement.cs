using System.Collections.Generic;
using CommonServiceLocator;
using Prism.Events;
using Prism.Mvvm;

namespace GenericUIModule.ViewModels
{
    /// <summary>
    /// Node of the status tree that StatusParser builds from a device's status metadata: a named
    /// group (StatusNodeElement) or a value fed by data sources.
    /// </summary>
    public abstract class AbstractStatusElement : BindableBase
    {
        private readonly string _name;
        private readonly ushort? _uid;

        protected AbstractStatusElement(string name, ushort? uid)
        {
            _name = name;
            _uid = uid;
        }

        /// <summary>
        /// The key of the element in its parent; paths of the tree are built from it.
        /// </summary>
        public string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// The optional UID of the metadata entry.
        /// </summary>
        public ushort? Uid
        {
            get { return _uid; }
        }

        public virtual string DisplayName
        {
            get { return Name; }
        }

        protected static IEventAggregator EventAggregator
        {
            get { return ServiceLocator.Current.GetInstance<IEventAggregator>(); }
        }

        /// <summary>
        /// Hands a changed status object (e.g. a block of the device) to the element, which takes
        /// out what its data sources need.
        /// </summary>
        public abstract void HandleChange(object newStatusObject);

        /// <summary>
        /// The data sources to be read while the element is not shown.
        /// </summary>
        public abstract IEnumerable<IDataSource> NeededDataSourcesInactive { get; }

        /// <summary>
        /// The data sources to be read while the element is shown.
        /// </summary>
        public abstract IEnumerable<IDataSource> NeededDataSourcesActive { get; }
    }
}
