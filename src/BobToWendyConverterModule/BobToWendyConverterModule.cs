/*
 * Declares a Prism module and exports it through MEF as both IModule and its own type; its type
 * registration and initialization hooks are empty.
 */
using Prism.Modularity;
using System.ComponentModel.Composition;

namespace BobToWendyConverterModule
{
    [Export(typeof(IModule))]
    [Export(typeof(BobToWendyConverterModule))]
    public class BobToWendyConverterModule : IModule
    {
        public void OnInitialized(Prism.Ioc.IContainerProvider containerProvider)
        {

        }

        public void RegisterTypes(Prism.Ioc.IContainerRegistry containerRegistry)
        {

        }
    }
}
