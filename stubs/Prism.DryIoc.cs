// Stand-in for Prism.DryIoc (Prism library, not served here): the DryIoc container behind Prism's
// container abstraction, and the rules Prism gives a new DryIoc container.
using System;
using DryIoc;
using Prism.Ioc;

namespace Prism.DryIoc
{
    public class DryIocContainerExtension : IContainerExtension
    {
        /// <summary>Prism's rules: unregistered concrete classes are created on request, and of several registrations the last wins.</summary>
        public static Rules DefaultRules => Rules.Default.WithConcreteTypeDynamicRegistrations().WithSelectLastRegisteredFactory();

        public DryIocContainerExtension(IContainer container)
        {
            _container = container ?? throw new ArgumentNullException(nameof(container));
            _container.RegisterInstance(typeof(IContainerExtension), this);
            _container.RegisterInstance(typeof(IContainerProvider), this);
            _container.RegisterInstance(typeof(IContainerRegistry), this);
        }

        private readonly IContainer _container;

        public void FinalizeExtension()
        {
        }

        public object Resolve(Type type)
        {
            return _container.Resolve(type);
        }


        public IContainerRegistry RegisterInstance(Type type, object instance)
        {
            _container.RegisterInstance(type, instance);
            return this;
        }

        public IContainerRegistry RegisterSingleton(Type from, Type to)
        {
            _container.Register(from, to, true);
            return this;
        }

    }
}
