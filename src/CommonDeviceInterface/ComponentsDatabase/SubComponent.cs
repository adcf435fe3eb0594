using CommonDeviceInterfaces.ComponentsDatabase;

namespace CommonDeviceInterface.ComponentsDatabase
{
    /// <summary>
    /// A component that belongs to another one, e.g. a sensor with its fixed cable. The selection
    /// dialog groups sub-components under their parent.
    /// </summary>
    public abstract class SubComponent : BaseComponent
    {
        protected SubComponent(BaseComponent parentComponent)
        {
            ParentComponent = parentComponent;
        }

        public BaseComponent ParentComponent { get; }
    }

    /// <summary>
    /// A sub-component whose parent is of type <typeparamref name="T"/>.
    /// </summary>
    public abstract class SubComponent<T> : SubComponent where T : BaseComponent
    {
        protected SubComponent(T parentComponent) : base(parentComponent)
        {
        }

        public new T ParentComponent => (T)base.ParentComponent;
    }
}
