using System;
using System.Linq;
using System.Reflection;
using CommonServiceLocator;
using Common.Library;
using CommonUIInterface.Logging;
using DryIoc;
using DryIoc.MefAttributedModel;
using DravaRia;
using PelraVia;
using Prism.DryIoc;
using Prism.Events;

namespace DeviceUtility.Tests
{
    /// <summary>
    /// The container as App.CreateContainerExtension builds it: DryIoc with the MEF attributed
    /// model, the exports of the program assembly, ServiceLocator.Current on it. It also holds what
    /// PrismApplication registers as required types and runs without WPF (IEventAggregator).
    /// Given export types, it holds only their exports (and the block manager's): a test whose
    /// service imports every export of a contract (device or profile factories, most of which
    /// need WPF here) hands it its own.
    /// </summary>
    public static class AppContainer
    {
        public static IContainer Create(params Type[] exports)
        {
            var container = new Container(DryIocContainerExtension.DefaultRules).WithMefAttributedModel();
            container.RegisterInstance(new Log4NetLogger());
            container.RegisterExports(new[] { exports.Length == 0
                ? ReflectionTools.GetAssembly(typeof(MefServiceLocatorAdapter2))
                : new LoadableTypes(exports.Append(typeof(BlockManager)).ToArray()) });

            var mefAdapter = new MefServiceLocatorAdapter2(container);
            ServiceLocator.SetLocatorProvider(() => mefAdapter);

            container.RegisterInstance<IEventAggregator>(new EventAggregator());
            // At start the PelraVia module registers the program's blocks with the block manager
            // (AbstractBlock keeps the first manager it is given).
            container.Resolve<IBlockManager>().RegisterBlocks(LoadableTypes.Of(typeof(BlockManager).Assembly));
            return container;
        }

        /// <summary>
        /// A service of the container, asked for as the program's MefServiceLocatorAdapter2 asks:
        /// by type, with no key.
        /// </summary>
        public static T Resolve<T>(this IResolver container)
        {
            return (T)container.Resolve(typeof(T), serviceKey: null);
        }
    }

    /// <summary>
    /// An assembly that holds the given types only. The program assembly also holds WPF types,
    /// which do not load here, so only the types that load are handed on.
    /// </summary>
    public class LoadableTypes : Assembly
    {
        private readonly Type[] _types;

        public LoadableTypes(params Type[] types)
        {
            _types = types;
        }

        public static LoadableTypes Of(Assembly assembly)
        {
            try
            {
                return new LoadableTypes(assembly.GetTypes());
            }
            catch (ReflectionTypeLoadException e)
            {
                return new LoadableTypes(e.Types.Where(t => t != null).ToArray());
            }
        }

        public override Type[] GetTypes()
        {
            return _types;
        }
    }
}
