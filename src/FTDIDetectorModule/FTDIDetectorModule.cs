/*
 * Prism module exported through MEF that registers nothing and, on initialisation, builds the
 * detector, whose constructor starts USB polling.
 */
using Prism.Ioc;
using Prism.Mvvm;
using Prism.Modularity;
using System.ComponentModel.Composition;

namespace FTDIDetectorModule
{
	[ Export( typeof( IModule ) ) ]
	[Export(typeof(FTDIDetectorModule))]
	public class FTDIDetectorModule : BindableBase, IModule
	{
		public const string ModuleKey = "FTDIDetectorModule";

		public void RegisterTypes(IContainerRegistry containerRegistry)
		{
		}

		public void OnInitialized(IContainerProvider containerProvider)
		{
			AbstractFTDIDetector ftdiDetector = new AbstractFTDIDetector();
		}
	}
}
