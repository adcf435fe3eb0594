// Stand-in for Prism.Ioc (Prism library, not served here): the container abstraction that Prism's
// application, modules and module manager use.
using System;

namespace Prism.Ioc
{
    public interface IContainerRegistry
    {
        IContainerRegistry RegisterInstance(Type type, object instance);

        IContainerRegistry RegisterSingleton(Type from, Type to);

    }

    public interface IContainerProvider
    {
        object Resolve(Type type);
    }

    public interface IContainerExtension : IContainerProvider, IContainerRegistry
    {
        /// <summary>Called once all the start's registrations are made.</summary>
        void FinalizeExtension();
    }

    public static class IoCExtensions
    {
        public static T Resolve<T>(this IContainerProvider provider)
        {
            return (T)provider.Resolve(typeof(T));
        }

        public static IContainerRegistry RegisterInstance<TInterface>(this IContainerRegistry registry, TInterface instance)
        {
            return registry.RegisterInstance(typeof(TInterface), instance);
        }

        public static IContainerRegistry RegisterSingleton<TFrom, TTo>(this IContainerRegistry registry) where TTo : TFrom
        {
            return registry.RegisterSingleton(typeof(TFrom), typeof(TTo));
        }

    }
}
