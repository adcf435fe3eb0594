using System.ComponentModel.Composition;
using System.Reflection;
using DravaRia;
using DravaRia.AtgCommunication;
using Prism.Ioc;
using Prism.Modularity;

namespace PelraVia
{
    /// <summary>
    /// Module that registers the block types with the block manager.
    /// </summary>
    [Export(typeof(IModule))]
    [Export(typeof(PelraVia))]
    public class PelraVia : IModule
    {
        /// <summary>
        /// Key under which this module is known to the module catalog.
        /// </summary>
        public const string ModuleKey = "PelraVia";

        #region Members

        [Import]
        private IBlockManager _blockManager;

        #endregion

        #region IModule Members

        /// <summary>
        /// Notifies the module that it has been initialized.
        /// </summary>
        public void OnInitialized(IContainerProvider containerProvider)
        {
            // Both this assembly and the one holding BasisInfo are scanned; a type id used in both
            // makes the second call throw. Where both are one assembly it is scanned once.
            _blockManager.RegisterBlocks(typeof(PelraVia).Assembly);
            if (typeof(BasisInfo).Assembly != typeof(PelraVia).Assembly)
                _blockManager.RegisterBlocks(typeof(BasisInfo).Assembly);
        }

        /// <summary>
        /// Nothing is registered in the container; the block manager comes in through MEF import
        /// instead.
        /// </summary>
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
        }

        #endregion
    }
}
