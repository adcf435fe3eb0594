using CommonServiceLocator;
using Common.Library;
using CommonUIInterface.Logging;
using DryIoc;
using DryIoc.MefAttributedModel;
using Prism.DryIoc;
using Prism.Events;

namespace DeviceUtility.Tests
{
    /// <summary>
    /// The container as App.CreateContainerExtension builds it: DryIoc with the MEF attributed
    /// model, the exports of the program assembly, ServiceLocator.Current on it. It also holds what
    /// PrismApplication registers as required types and runs without WPF (IEventAggregator).
    /// </summary>
    public static class AppContainer
    {
        public static IContainer Create()
        {
            var container = new Container(DryIocContainerExtension.DefaultRules).WithMefAttributedModel();
            container.RegisterInstance(new Log4NetLogger());
            container.RegisterExports(new[] { ReflectionTools.GetAssembly(typeof(MefServiceLocatorAdapter2)) });

            var mefAdapter = new MefServiceLocatorAdapter2(container);
            ServiceLocator.SetLocatorProvider(() => mefAdapter);

            container.RegisterInstance<IEventAggregator>(new EventAggregator());
            return container;
        }
    }
}
